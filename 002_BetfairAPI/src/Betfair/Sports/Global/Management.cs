using BetfairAPI.Betfair.Sports.Global;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BetfairAPI.Betfair.Sports.Global
{
    [GeneratedCode("System.Xml", "2.0.50727.3082"), DebuggerStepThrough, DesignerCategory("code"), Serializable, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/")]
    public class CreateAccountReq : APIRequest
    {

        private int acceptedPrivicyPolicyVersionField;

        private int acceptedTermsAndConditionsVersionField;

        private AccountTypeEnum accountTypeField;

        private string address1Field;

        private string address2Field;

        private string address3Field;

        private string answer1Field;

        private string answer2Field;

        private string browserField;

        private string countryOfResidenceField;

        private string countyStateField;

        private string currencyField;

        private DateTime dateOfBirthField;

        private double depositLimitField;

        private GamcareLimitFreqEnum depositLimitFrequencyField;

        private string emailAddressField;

        private string firstNameField;

        private GenderEnum genderField;

        private string homeTelephoneField;

        private bool informProductsServicesField;

        private bool informSpecialOffersField;

        private string ipAddressField;

        private string localeField;

        private double lossLimitField;

        private GamcareLimitFreqEnum lossLimitFrequencyField;

        private bool manualAddressField;

        private string mobileTelephoneField;

        private int partnerIdField;

        private string passwordField;

        private string postCodeField;

        private string preferredNameField;

        private int productIdField;

        private SecurityQuestion1Enum question1Field;

        private SecurityQuestion2Enum question2Field;

        private string referrerCodeField;

        private RegionEnum regionField;

        private int subPartnerIdField;

        private int superPartnerIdField;

        private string surnameField;

        private string timeZoneField;

        private TitleEnum titleField;

        private string townCityField;

        private string usernameField;

        private string workTelephoneField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int acceptedPrivicyPolicyVersion
        {
            get
            {
                return this.acceptedPrivicyPolicyVersionField;
            }
            set
            {
                this.acceptedPrivicyPolicyVersionField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int acceptedTermsAndConditionsVersion
        {
            get
            {
                return this.acceptedTermsAndConditionsVersionField;
            }
            set
            {
                this.acceptedTermsAndConditionsVersionField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AccountTypeEnum accountType
        {
            get
            {
                return this.accountTypeField;
            }
            set
            {
                this.accountTypeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string address1
        {
            get
            {
                return this.address1Field;
            }
            set
            {
                this.address1Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address2
        {
            get
            {
                return this.address2Field;
            }
            set
            {
                this.address2Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address3
        {
            get
            {
                return this.address3Field;
            }
            set
            {
                this.address3Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string answer1
        {
            get
            {
                return this.answer1Field;
            }
            set
            {
                this.answer1Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string answer2
        {
            get
            {
                return this.answer2Field;
            }
            set
            {
                this.answer2Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string browser
        {
            get
            {
                return this.browserField;
            }
            set
            {
                this.browserField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string countryOfResidence
        {
            get
            {
                return this.countryOfResidenceField;
            }
            set
            {
                this.countryOfResidenceField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string countyState
        {
            get
            {
                return this.countyStateField;
            }
            set
            {
                this.countyStateField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string currency
        {
            get
            {
                return this.currencyField;
            }
            set
            {
                this.currencyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DateTime dateOfBirth
        {
            get
            {
                return this.dateOfBirthField;
            }
            set
            {
                this.dateOfBirthField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double depositLimit
        {
            get
            {
                return this.depositLimitField;
            }
            set
            {
                this.depositLimitField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GamcareLimitFreqEnum depositLimitFrequency
        {
            get
            {
                return this.depositLimitFrequencyField;
            }
            set
            {
                this.depositLimitFrequencyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string emailAddress
        {
            get
            {
                return this.emailAddressField;
            }
            set
            {
                this.emailAddressField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string firstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GenderEnum gender
        {
            get
            {
                return this.genderField;
            }
            set
            {
                this.genderField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string homeTelephone
        {
            get
            {
                return this.homeTelephoneField;
            }
            set
            {
                this.homeTelephoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool informProductsServices
        {
            get
            {
                return this.informProductsServicesField;
            }
            set
            {
                this.informProductsServicesField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool informSpecialOffers
        {
            get
            {
                return this.informSpecialOffersField;
            }
            set
            {
                this.informSpecialOffersField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ipAddress
        {
            get
            {
                return this.ipAddressField;
            }
            set
            {
                this.ipAddressField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string locale
        {
            get
            {
                return this.localeField;
            }
            set
            {
                this.localeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double lossLimit
        {
            get
            {
                return this.lossLimitField;
            }
            set
            {
                this.lossLimitField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GamcareLimitFreqEnum lossLimitFrequency
        {
            get
            {
                return this.lossLimitFrequencyField;
            }
            set
            {
                this.lossLimitFrequencyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool manualAddress
        {
            get
            {
                return this.manualAddressField;
            }
            set
            {
                this.manualAddressField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mobileTelephone
        {
            get
            {
                return this.mobileTelephoneField;
            }
            set
            {
                this.mobileTelephoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int partnerId
        {
            get
            {
                return this.partnerIdField;
            }
            set
            {
                this.partnerIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string postCode
        {
            get
            {
                return this.postCodeField;
            }
            set
            {
                this.postCodeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string preferredName
        {
            get
            {
                return this.preferredNameField;
            }
            set
            {
                this.preferredNameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int productId
        {
            get
            {
                return this.productIdField;
            }
            set
            {
                this.productIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityQuestion1Enum question1
        {
            get
            {
                return this.question1Field;
            }
            set
            {
                this.question1Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SecurityQuestion2Enum question2
        {
            get
            {
                return this.question2Field;
            }
            set
            {
                this.question2Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string referrerCode
        {
            get
            {
                return this.referrerCodeField;
            }
            set
            {
                this.referrerCodeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RegionEnum region
        {
            get
            {
                return this.regionField;
            }
            set
            {
                this.regionField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int subPartnerId
        {
            get
            {
                return this.subPartnerIdField;
            }
            set
            {
                this.subPartnerIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int superPartnerId
        {
            get
            {
                return this.superPartnerIdField;
            }
            set
            {
                this.superPartnerIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string surname
        {
            get
            {
                return this.surnameField;
            }
            set
            {
                this.surnameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string timeZone
        {
            get
            {
                return this.timeZoneField;
            }
            set
            {
                this.timeZoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TitleEnum title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string townCity
        {
            get
            {
                return this.townCityField;
            }
            set
            {
                this.townCityField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string workTelephone
        {
            get
            {
                return this.workTelephoneField;
            }
            set
            {
                this.workTelephoneField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class ModifyProfileReq : APIRequest
    {

        private string passwordField;

        private string address1Field;

        private string address2Field;

        private string address3Field;

        private string townCityField;

        private string countyStateField;

        private string postCodeField;

        private string countryOfResidenceField;

        private string homeTelephoneField;

        private string workTelephoneField;

        private string mobileTelephoneField;

        private string emailAddressField;

        private string timeZoneField;

        private int? depositLimitField;

        private GamcareLimitFreqEnum depositLimitFrequencyField;

        private int? lossLimitField;

        private GamcareLimitFreqEnum lossLimitFrequencyField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address1
        {
            get
            {
                return this.address1Field;
            }
            set
            {
                this.address1Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address2
        {
            get
            {
                return this.address2Field;
            }
            set
            {
                this.address2Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address3
        {
            get
            {
                return this.address3Field;
            }
            set
            {
                this.address3Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string townCity
        {
            get
            {
                return this.townCityField;
            }
            set
            {
                this.townCityField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string countyState
        {
            get
            {
                return this.countyStateField;
            }
            set
            {
                this.countyStateField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string postCode
        {
            get
            {
                return this.postCodeField;
            }
            set
            {
                this.postCodeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string countryOfResidence
        {
            get
            {
                return this.countryOfResidenceField;
            }
            set
            {
                this.countryOfResidenceField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string homeTelephone
        {
            get
            {
                return this.homeTelephoneField;
            }
            set
            {
                this.homeTelephoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string workTelephone
        {
            get
            {
                return this.workTelephoneField;
            }
            set
            {
                this.workTelephoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string mobileTelephone
        {
            get
            {
                return this.mobileTelephoneField;
            }
            set
            {
                this.mobileTelephoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string emailAddress
        {
            get
            {
                return this.emailAddressField;
            }
            set
            {
                this.emailAddressField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string timeZone
        {
            get
            {
                return this.timeZoneField;
            }
            set
            {
                this.timeZoneField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public int? depositLimit
        {
            get
            {
                return this.depositLimitField;
            }
            set
            {
                this.depositLimitField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GamcareLimitFreqEnum depositLimitFrequency
        {
            get
            {
                return this.depositLimitFrequencyField;
            }
            set
            {
                this.depositLimitFrequencyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public int? lossLimit
        {
            get
            {
                return this.lossLimitField;
            }
            set
            {
                this.lossLimitField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public GamcareLimitFreqEnum lossLimitFrequency
        {
            get
            {
                return this.lossLimitFrequencyField;
            }
            set
            {
                this.lossLimitFrequencyField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class ConvertCurrencyReq : APIRequest
    {
        private double amountField;

        private string fromCurrencyField;

        private string toCurrencyField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string fromCurrency
        {
            get
            {
                return this.fromCurrencyField;
            }
            set
            {
                this.fromCurrencyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string toCurrency
        {
            get
            {
                return this.toCurrencyField;
            }
            set
            {
                this.toCurrencyField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class SelfExcludeReq : APIRequest
    {
        private bool selfExcludeField;

        private string passwordField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool selfExclude
        {
            get
            {
                return this.selfExcludeField;
            }
            set
            {
                this.selfExcludeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class TransferFundsReq : APIRequest
    {

        private int sourceWalletIdField;

        private int targetWalletIdField;

        private double amountField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int sourceWalletId
        {
            get
            {
                return this.sourceWalletIdField;
            }
            set
            {
                this.sourceWalletIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int targetWalletId
        {
            get
            {
                return this.targetWalletIdField;
            }
            set
            {
                this.targetWalletIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class WithdrawToPaymentCardReq : APIRequest
    {

        private double amountField;

        private string cardIdentifierField;

        private string passwordField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string cardIdentifier
        {
            get
            {
                return this.cardIdentifierField;
            }
            set
            {
                this.cardIdentifierField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class UpdatePaymentCardReq : APIRequest
    {

        private string nickNameField;

        private string passwordField;

        private string expiryDateField;

        private string startDateField;

        private string issueNumberField;

        private string address1Field;

        private string address2Field;

        private string address3Field;

        private string address4Field;

        private string townField;

        private string countyField;

        private string zipCodeField;

        private string countryField;

        private PaymentCardStatusEnum cardStatusField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nickName
        {
            get
            {
                return this.nickNameField;
            }
            set
            {
                this.nickNameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string expiryDate
        {
            get
            {
                return this.expiryDateField;
            }
            set
            {
                this.expiryDateField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string startDate
        {
            get
            {
                return this.startDateField;
            }
            set
            {
                this.startDateField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string issueNumber
        {
            get
            {
                return this.issueNumberField;
            }
            set
            {
                this.issueNumberField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address1
        {
            get
            {
                return this.address1Field;
            }
            set
            {
                this.address1Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address2
        {
            get
            {
                return this.address2Field;
            }
            set
            {
                this.address2Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address3
        {
            get
            {
                return this.address3Field;
            }
            set
            {
                this.address3Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string address4
        {
            get
            {
                return this.address4Field;
            }
            set
            {
                this.address4Field = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string town
        {
            get
            {
                return this.townField;
            }
            set
            {
                this.townField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string county
        {
            get
            {
                return this.countyField;
            }
            set
            {
                this.countyField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string zipCode
        {
            get
            {
                return this.zipCodeField;
            }
            set
            {
                this.zipCodeField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PaymentCardStatusEnum cardStatus
        {
            get
            {
                return this.cardStatusField;
            }
            set
            {
                this.cardStatusField = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "2.0.50727.3082"), DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace = "http://www.betfair.com/publicapi/types/global/v3/"), Serializable]
    public class DeletePaymentCardReq : APIRequest
    {

        private string nickNameField;

        private string passwordField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nickName
        {
            get
            {
                return this.nickNameField;
            }
            set
            {
                this.nickNameField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }
    }
}
