/*
 * Runs a registration dialog that links the user to a support forum account. The constructor posts
 * the user's id to a login endpoint and reads the text answer: it either parses a session id and
 * forum name at once, or shows itself modally so the user can submit country, email and first
 * name. Both network calls go through the nested web client, which POSTs form values with a
 * per-request timeout and retries by recursion, returning an empty string once the retries run
 * out. Results land in static fields shared across instances and in
 * MainInfoPanel.ForumNameDisplay. The country list is a name-to-code sorted list that fills the
 * combo box and maps the choice back to a three-letter code for the post.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Web;

using FenleVio.CoreDataTypes;
using FenleVio;
using FenleVio.Controls;
using FenleVio.Options;
using BetfairAPI.SportsGolbalTasks;
using BetfairAPI.Constants;


namespace FenleVio.Forms
{
  /// <summary>
  /// A modal form whose constructor does network work and may block in ShowDialog before returning,
  /// so the caller only gets the instance after any dialog has closed.
  /// </summary>
  public class ForumLinker : System.Windows.Forms.Form
  {
    /// <summary>
    /// Email taken from the current profile, if one exists; the submit handler compares it with the
    /// typed email to choose the usergroupid value.
    /// </summary>
    public string BetFairEmail;
    /// <summary>
    /// Static, so it holds the username from the most recent constructor call for every instance;
    /// it is sent as the "id" parameter on both posts.
    /// </summary>
    public static string BetFairMd5;
    /// <summary>
    /// Static session id parsed from either server answer; it keeps its last value if parsing
    /// fails.
    /// </summary>
    public static long SessionID;
    /// <summary>
    /// Set from the first character of the login answer; the successful submit path always resets
    /// it to false.
    /// </summary>
    public static bool SupportContentAvailable;
    /// <summary>
    /// Sent as "exchangeid" on the login post and again on the link post.
    /// </summary>
    private int Exchangeid;
    /// <summary>
    /// Set to true before the dialog is shown and when the link answer says the user is
    /// unconfirmed; only a fully successful submit sets it back to false before closing.
    /// </summary>
    public bool Terminate;

    /// <summary>
    /// WebClient subclass that POSTs one fixed set of form values to one URL and applies its own
    /// timeout to each request.
    /// </summary>
    public class ExtendedWebClient : WebClient
    {
      /// <summary>
      /// Stored in milliseconds; the constructor takes seconds and multiplies by 1000.
      /// </summary>
      private int Timeout; //in milliseconds
      private string URL;
      private NameValueCollection PARAMS;

      /// <summary>
      /// Private, so instances come only from the static GetWebString helper below. A timeout of 5
      /// becomes 5000 ms.
      /// </summary>
      private ExtendedWebClient(int timeout, string url, NameValueCollection parameters)
      {
        this.URL = url;
        this.Timeout = 1000 * timeout;
        this.PARAMS = parameters;
      }

      /// <summary>
      /// WebClient builds a request for each upload through this hook, so setting the timeout here
      /// covers every attempt, including retries.
      /// </summary>
      protected override WebRequest GetWebRequest(Uri address)
      {
          WebRequest request = base.GetWebRequest(address);
          request.Timeout = Timeout;
          return request;
      }

      /// <summary>
      /// Tries the POST and, on any exception, logs it and calls itself with one fewer retry. With
      /// retries 4, at most four POSTs are made: 4, 3, 2 and 1 each try once, and 0 returns ""
      /// without a request. An empty result therefore means every attempt failed.
      /// </summary>
      private string GetWebString(int retries)
      {
        // Base case of the recursion; callers treat "" as a connection failure.
        if (retries == 0)
          return "";

        try
        {
          byte[] resp = this.UploadValues(this.URL, "POST", this.PARAMS);
          // Decodes the whole response body as UTF-8.
          return System.Text.Encoding.UTF8.GetString(resp, 0, resp.Length);
        }
        catch (Exception ex)
        {
          ErrorManager.LogException(this, "GetWebString() - " + URL, ex);
          // Recursive retry with no delay between attempts.
          return this.GetWebString(retries - 1);
        }
      }

      /// <summary>
      /// Builds a single-use client and runs the retry loop. timeout is in seconds and retries is
      /// the number of POST attempts.
      /// </summary>
      public static string GetWebString(int timeout, int retries, string url, NameValueCollection coll)
      {
        ExtendedWebClient client = new ExtendedWebClient(timeout, url, coll);
        return client.GetWebString(retries);
      }
    }

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox emailTextBox;
    private System.Windows.Forms.Label UserNameLabel;
    private System.Windows.Forms.RichTextBox Text1;
    private System.Windows.Forms.RichTextBox ErrorMessageBox;
    private System.Windows.Forms.Button SubmitButton;
    private ComboBox CountryCombo;
    private Label CountryLabel;
    private Label firstNameLabel;
    private TextBox firstNameTextBox;
    private Label lastNameLabel;
    private TextBox lastNameTextBox;
    private Panel panel1;
    private CheckBox checkBox1;
    private LinkLabel linkLabel1;
    /// <summary>
    /// Maps display name to three-letter code. SortedList orders by key, so the combo box shows the
    /// names alphabetically, and adding a name a second time throws ArgumentException.
    /// </summary>
    private readonly SortedList<String, String> Countries = new SortedList<string, string>();

    /// <summary>
    /// Order matters: InitializeComponent must create the controls before BuildCountries fills the
    /// combo box and before the profile email is written into the text box.
    /// </summary>
    public ForumLinker(string username, int exchangeid)
    {
      ForumLinker.BetFairMd5 = username;
      Exchangeid = exchangeid;

      InitializeComponent();
      BuildCountries();

      //Get the current profile
      if (BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response != null)
      {
        BetFairEmail = BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.emailAddress;
        this.emailTextBox.Text = BetFairEmail;
      }

      //Send to the server and handle answer
      NameValueCollection parameters = new NameValueCollection();
      parameters.Add("id", ForumLinker.BetFairMd5);
      parameters.Add("version", VersionConstant.Version);
      parameters.Add("exchangeid", exchangeid.ToString());

      string LoginResult = "";
      try
      {
        // 5-second timeout per request and up to 4 attempts.
        LoginResult = ExtendedWebClient.GetWebString(5, 4, "https://www.toolsupport.example/app/LoginNg.php", parameters);
      }
      catch (Exception)
      {
        LoginResult = "";
      }

      // Three outcomes follow: two sentinel strings open this form as a dialog, and anything else
      // is parsed as a session answer.
      if (LoginResult != "")
      {
        if (LoginResult == "USER_NOT_CONFIRMED")
        {
          // Translate supplies the text, and Portuguese is then overridden with a fixed string.
          this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please confirm your email before proceding.  Should you have not recieved a confirmation email within 30 minutes, please email support@toolsupport.example");
          if (TranslationManager.LanguageCode == "pt")
          { this.ErrorMessageBox.Text = "Confirme seu e-mail antes de prosseguir"; }
          // Set before ShowDialog because ShowDialog blocks until the form closes; the flag stays
          // true unless SubmitButton_Click succeeds.
          this.Terminate = true;
          this.ShowDialog();
        }
        else if (LoginResult == "ACCOUNT_NOT_ASSIGNED")
        {
          this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please enter your country and email below.");

          if (TranslationManager.LanguageCode == "pt")
          { this.ErrorMessageBox.Text = "Insira seu país e e-mail abaixo."; }
          this.Terminate = true;
          this.ShowDialog();
        }
        else
        {
          // Expected shape is a flag digit, then the session id, a pipe, then the forum name. For
          // "1123|Name", pos is 4, so the flag "1" gives true, Substring(1, 3) gives 123, and the
          // name is "Name".
          try
          {
            int pos = LoginResult.IndexOf("|");
            // Only "0" or another integer is accepted; Convert.ToInt32 gives 0 for false and any
            // nonzero value for true.
            ForumLinker.SupportContentAvailable = Convert.ToBoolean(Convert.ToInt32(LoginResult.Substring(0, 1)));
            // If there is no pipe, pos is -1 and Substring throws, which lands in the catch below.
            ForumLinker.SessionID = Convert.ToInt64(LoginResult.Substring(1, pos - 1));
            MainInfoPanel.ForumNameDisplay = LoginResult.Substring(pos + 1);
          }
          catch (Exception ex)
          {
            LastChanceErrors(ex);
          }
        }
      }
      else
      {
        // Reached when every attempt failed or the answer was empty. No dialog is shown here and
        // Terminate keeps its default of false.
        LastChanceErrors(new Exception("LoginResult was empty from login.php"));
      }
    }

    private void LastChanceErrors(Exception ex)
    {
    }

    /// <summary>
    /// Fills the name-to-code list, copies the names into the combo box, then picks a default
    /// selection: the profile's country if its code is known, otherwise the placeholder entry.
    /// </summary>
    private void BuildCountries()
    {
      this.Countries.Add("Aruba", "ABW");
      this.Countries.Add("Afghanistan", "AFG");
      this.Countries.Add("Angola", "AGO");
      this.Countries.Add("Anguilla", "AIA");
      this.Countries.Add("Åland Islands", "ALA");
      this.Countries.Add("Albania", "ALB");
      this.Countries.Add("Andorra", "AND");
      this.Countries.Add("United Arab Emirates", "ARE");
      this.Countries.Add("Argentina", "ARG");
      this.Countries.Add("Armenia", "ARM");
      this.Countries.Add("American Samoa", "ASM");
      this.Countries.Add("Antarctica", "ATA");
      this.Countries.Add("French Southern Territories", "ATF");
      this.Countries.Add("Antigua and Barbuda", "ATG");
      this.Countries.Add("Australia", "AUS");
      this.Countries.Add("Austria", "AUT");
      this.Countries.Add("Azerbaijan", "AZE");
      this.Countries.Add("Burundi", "BDI");
      this.Countries.Add("Belgium", "BEL");
      this.Countries.Add("Benin", "BEN");
      this.Countries.Add("Bonaire, Saint Eustatius and Saba", "BES");
      this.Countries.Add("Burkina Faso", "BFA");
      this.Countries.Add("Bangladesh", "BGD");
      this.Countries.Add("Bulgaria", "BGR");
      this.Countries.Add("Bahrain", "BHR");
      this.Countries.Add("Bahamas", "BHS");
      this.Countries.Add("Bosnia and Herzegovina", "BIH");
      this.Countries.Add("Saint Barthélemy", "BLM");
      this.Countries.Add("Belarus", "BLR");
      this.Countries.Add("Belize", "BLZ");
      this.Countries.Add("Bermuda", "BMU");
      this.Countries.Add("Bolivia, Plurinational State of", "BOL");
      this.Countries.Add("Brazil", "BRA");
      this.Countries.Add("Barbados", "BRB");
      this.Countries.Add("Brunei Darussalam", "BRN");
      this.Countries.Add("Bhutan", "BTN");
      this.Countries.Add("Bouvet Island", "BVT");
      this.Countries.Add("Botswana", "BWA");
      this.Countries.Add("Central African Republic", "CAF");
      this.Countries.Add("Canada", "CAN");
      this.Countries.Add("Cocos (Keeling) Islands", "CCK");
      this.Countries.Add("Switzerland", "CHE");
      this.Countries.Add("Chile", "CHL");
      this.Countries.Add("China", "CHN");
      this.Countries.Add("Côte d'Ivoire", "CIV");
      this.Countries.Add("Cameroon", "CMR");
      this.Countries.Add("Congo, the Democratic Republic of the", "COD");
      this.Countries.Add("Congo", "COG");
      this.Countries.Add("Cook Islands", "COK");
      this.Countries.Add("Colombia", "COL");
      this.Countries.Add("Comoros", "COM");
      this.Countries.Add("Cape Verde", "CPV");
      this.Countries.Add("Costa Rica", "CRI");
      this.Countries.Add("Cuba", "CUB");
      this.Countries.Add("Curaçao", "CUW");
      this.Countries.Add("Christmas Island", "CXR");
      this.Countries.Add("Cayman Islands", "CYM");
      this.Countries.Add("Cyprus", "CYP");
      this.Countries.Add("Czech Republic", "CZE");
      this.Countries.Add("Germany", "DEU");
      this.Countries.Add("Djibouti", "DJI");
      this.Countries.Add("Dominica", "DMA");
      this.Countries.Add("Denmark", "DNK");
      this.Countries.Add("Dominican Republic", "DOM");
      this.Countries.Add("Algeria", "DZA");
      this.Countries.Add("Ecuador", "ECU");
      this.Countries.Add("Egypt", "EGY");
      this.Countries.Add("Eritrea", "ERI");
      this.Countries.Add("Western Sahara", "ESH");
      this.Countries.Add("Spain", "ESP");
      this.Countries.Add("Estonia", "EST");
      this.Countries.Add("Ethiopia", "ETH");
      this.Countries.Add("Finland", "FIN");
      this.Countries.Add("Fiji", "FJI");
      this.Countries.Add("Falkland Islands (Malvinas)", "FLK");
      this.Countries.Add("France", "FRA");
      this.Countries.Add("Faroe Islands", "FRO");
      this.Countries.Add("Micronesia, Federated States of", "FSM");
      this.Countries.Add("Gabon", "GAB");
      this.Countries.Add("United Kingdom", "GBR");
      this.Countries.Add("Georgia", "GEO");
      this.Countries.Add("Guernsey", "GGY");
      this.Countries.Add("Ghana", "GHA");
      this.Countries.Add("Gibraltar", "GIB");
      this.Countries.Add("Guinea", "GIN");
      this.Countries.Add("Guadeloupe", "GLP");
      this.Countries.Add("Gambia", "GMB");
      this.Countries.Add("Guinea-Bissau", "GNB");
      this.Countries.Add("Equatorial Guinea", "GNQ");
      this.Countries.Add("Greece", "GRC");
      this.Countries.Add("Grenada", "GRD");
      this.Countries.Add("Greenland", "GRL");
      this.Countries.Add("Guatemala", "GTM");
      this.Countries.Add("French Guiana", "GUF");
      this.Countries.Add("Guam", "GUM");
      this.Countries.Add("Guyana", "GUY");
      this.Countries.Add("Hong Kong", "HKG");
      this.Countries.Add("Heard Island and McDonald Islands", "HMD");
      this.Countries.Add("Honduras", "HND");
      this.Countries.Add("Croatia", "HRV");
      this.Countries.Add("Haiti", "HTI");
      this.Countries.Add("Hungary", "HUN");
      this.Countries.Add("Indonesia", "IDN");
      this.Countries.Add("Isle of Man", "IMN");
      this.Countries.Add("India", "IND");
      this.Countries.Add("British Indian Ocean Territory", "IOT");
      this.Countries.Add("Ireland", "IRL");
      this.Countries.Add("Iran, Islamic Republic of", "IRN");
      this.Countries.Add("Iraq", "IRQ");
      this.Countries.Add("Iceland", "ISL");
      this.Countries.Add("Israel", "ISR");
      this.Countries.Add("Italy", "ITA");
      this.Countries.Add("Jamaica", "JAM");
      this.Countries.Add("Jersey", "JEY");
      this.Countries.Add("Jordan", "JOR");
      this.Countries.Add("Japan", "JPN");
      this.Countries.Add("Kazakhstan", "KAZ");
      this.Countries.Add("Kenya", "KEN");
      this.Countries.Add("Kyrgyzstan", "KGZ");
      this.Countries.Add("Cambodia", "KHM");
      this.Countries.Add("Kiribati", "KIR");
      this.Countries.Add("Saint Kitts and Nevis", "KNA");
      this.Countries.Add("Korea, Republic of", "KOR");
      this.Countries.Add("Kuwait", "KWT");
      this.Countries.Add("Lao People's Democratic Republic", "LAO");
      this.Countries.Add("Lebanon", "LBN");
      this.Countries.Add("Liberia", "LBR");
      this.Countries.Add("Libyan Arab Jamahiriya", "LBY");
      this.Countries.Add("Saint Lucia", "LCA");
      this.Countries.Add("Liechtenstein", "LIE");
      this.Countries.Add("Sri Lanka", "LKA");
      this.Countries.Add("Lesotho", "LSO");
      this.Countries.Add("Lithuania", "LTU");
      this.Countries.Add("Luxembourg", "LUX");
      this.Countries.Add("Latvia", "LVA");
      this.Countries.Add("Macao", "MAC");
      this.Countries.Add("Saint Martin (French part)", "MAF");
      this.Countries.Add("Morocco", "MAR");
      this.Countries.Add("Monaco", "MCO");
      this.Countries.Add("Moldova, Republic of", "MDA");
      this.Countries.Add("Madagascar", "MDG");
      this.Countries.Add("Maldives", "MDV");
      this.Countries.Add("Mexico", "MEX");
      this.Countries.Add("Marshall Islands", "MHL");
      this.Countries.Add("Macedonia, the former Yugoslav Republic of", "MKD");
      this.Countries.Add("Mali", "MLI");
      this.Countries.Add("Malta", "MLT");
      this.Countries.Add("Myanmar", "MMR");
      this.Countries.Add("Montenegro", "MNE");
      this.Countries.Add("Mongolia", "MNG");
      this.Countries.Add("Northern Mariana Islands", "MNP");
      this.Countries.Add("Mozambique", "MOZ");
      this.Countries.Add("Mauritania", "MRT");
      this.Countries.Add("Montserrat", "MSR");
      this.Countries.Add("Martinique", "MTQ");
      this.Countries.Add("Mauritius", "MUS");
      this.Countries.Add("Malawi", "MWI");
      this.Countries.Add("Malaysia", "MYS");
      this.Countries.Add("Mayotte", "MYT");
      this.Countries.Add("Namibia", "NAM");
      this.Countries.Add("New Caledonia", "NCL");
      this.Countries.Add("Niger", "NER");
      this.Countries.Add("Norfolk Island", "NFK");
      this.Countries.Add("Nigeria", "NGA");
      this.Countries.Add("Nicaragua", "NIC");
      this.Countries.Add("Niue", "NIU");
      this.Countries.Add("Netherlands", "NLD");
      this.Countries.Add("Norway", "NOR");
      this.Countries.Add("Nepal", "NPL");
      this.Countries.Add("Nauru", "NRU");
      this.Countries.Add("New Zealand", "NZL");
      this.Countries.Add("Oman", "OMN");
      this.Countries.Add("Pakistan", "PAK");
      this.Countries.Add("Panama", "PAN");
      this.Countries.Add("Pitcairn", "PCN");
      this.Countries.Add("Peru", "PER");
      this.Countries.Add("Philippines", "PHL");
      this.Countries.Add("Palau", "PLW");
      this.Countries.Add("Papua New Guinea", "PNG");
      this.Countries.Add("Poland", "POL");
      this.Countries.Add("Puerto Rico", "PRI");
      this.Countries.Add("Korea, Democratic People's Republic of", "PRK");
      this.Countries.Add("Portugal", "PRT");
      this.Countries.Add("Paraguay", "PRY");
      this.Countries.Add("Palestinian Territory, Occupied", "PSE");
      this.Countries.Add("French Polynesia", "PYF");
      this.Countries.Add("Qatar", "QAT");
      this.Countries.Add("Réunion", "REU");
      this.Countries.Add("Romania", "ROU");
      this.Countries.Add("Russian Federation", "RUS");
      this.Countries.Add("Rwanda", "RWA");
      this.Countries.Add("Saudi Arabia", "SAU");
      this.Countries.Add("Sudan", "SDN");
      this.Countries.Add("Senegal", "SEN");
      this.Countries.Add("Singapore", "SGP");
      this.Countries.Add("South Georgia and the South Sandwich Islands", "SGS");
      this.Countries.Add("Saint Helena, Ascension and Tristan da Cunha", "SHN");
      this.Countries.Add("Svalbard and Jan Mayen", "SJM");
      this.Countries.Add("Solomon Islands", "SLB");
      this.Countries.Add("Sierra Leone", "SLE");
      this.Countries.Add("El Salvador", "SLV");
      this.Countries.Add("San Marino", "SMR");
      this.Countries.Add("Somalia", "SOM");
      this.Countries.Add("Saint Pierre and Miquelon", "SPM");
      this.Countries.Add("Serbia", "SRB");
      this.Countries.Add("Sao Tome and Principe", "STP");
      this.Countries.Add("Suriname", "SUR");
      this.Countries.Add("Slovakia", "SVK");
      this.Countries.Add("Slovenia", "SVN");
      this.Countries.Add("Sweden", "SWE");
      this.Countries.Add("Swaziland", "SWZ");
      this.Countries.Add("Sint Maarten (Dutch part)", "SXM");
      this.Countries.Add("Seychelles", "SYC");
      this.Countries.Add("Syrian Arab Republic", "SYR");
      this.Countries.Add("Turks and Caicos Islands", "TCA");
      this.Countries.Add("Chad", "TCD");
      this.Countries.Add("Togo", "TGO");
      this.Countries.Add("Thailand", "THA");
      this.Countries.Add("Tajikistan", "TJK");
      this.Countries.Add("Tokelau", "TKL");
      this.Countries.Add("Turkmenistan", "TKM");
      this.Countries.Add("Timor-Leste", "TLS");
      this.Countries.Add("Tonga", "TON");
      this.Countries.Add("Trinidad and Tobago", "TTO");
      this.Countries.Add("Tunisia", "TUN");
      this.Countries.Add("Turkey", "TUR");
      this.Countries.Add("Tuvalu", "TUV");
      this.Countries.Add("Taiwan, Province of China", "TWN");
      this.Countries.Add("Tanzania, United Republic of", "TZA");
      this.Countries.Add("Uganda", "UGA");
      this.Countries.Add("Ukraine", "UKR");
      this.Countries.Add("United States Minor Outlying Islands", "UMI");
      this.Countries.Add("Uruguay", "URY");
      this.Countries.Add("United States", "USA");
      this.Countries.Add("Uzbekistan", "UZB");
      this.Countries.Add("Holy See (Vatican City State)", "VAT");
      this.Countries.Add("Saint Vincent and the Grenadines", "VCT");
      this.Countries.Add("Venezuela, Bolivarian Republic of", "VEN");
      this.Countries.Add("Virgin Islands, British", "VGB");
      this.Countries.Add("Virgin Islands, U.S.", "VIR");
      this.Countries.Add("Viet Nam", "VNM");
      this.Countries.Add("Vanuatu", "VUT");
      this.Countries.Add("Wallis and Futuna", "WLF");
      this.Countries.Add("Samoa", "WSM");
      this.Countries.Add("Yemen", "YEM");
      this.Countries.Add("South Africa", "ZAF");
      this.Countries.Add("Zambia", "ZMB");
      this.Countries.Add("Zimbabwe", "ZWE");
      // Placeholder entry whose code "XXX" SubmitButton_Click rejects. It is sorted among the P
      // names like any other key.
      this.Countries.Add("Please choose a country", "XXX");

      // Keys enumerate in sorted order, so the combo box order matches the list order.
      foreach (string country in this.Countries.Keys)
      {
        this.CountryCombo.Items.Add(country);
      }

      //Try and default it
      if (BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response == null)
      {
        this.CountryCombo.SelectedItem = "Please choose a country";
      }
      else
      {
        // The profile stores a code, so the lookup is by value. For "GBR", IndexOfValue finds its
        // index and Keys at that index gives "United Kingdom".
        if (Countries.Values.Contains(BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.countryOfResidence))
        {
          this.CountryCombo.SelectedItem = Countries.Keys[Countries.IndexOfValue(BetfairAPI.SportsGolbalTasks.ViewProfileTask.Instance.Response.countryOfResidence)];
        }
        else
        {
          this.CountryCombo.SelectedItem = "Please choose a country";
        }
      }

      try
      {
        // Runs after the profile default, so a Brasil nationality setting overrides it with
        // "Brazil". Any exception reading the option is swallowed and the earlier selection
        // stands.
        if (ApplicationOptionsManager.ApplicationOptions.Nationality.Value == FenleVio.Options.ApplicationOptions.NationalityEnum.Brasil)
        {
          this.CountryCombo.SelectedItem = "Brazil";
        }
      }
      catch (Exception)
      {
      }
    }

    private void RegisterLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Opens the registration page through the shell's default handler.
        System.Diagnostics.Process.Start("https://www.toolsupport.example/forum/register.php");
    }

    /// <summary>
    /// Applies HttpUtility.HtmlEncode, then turns every character above 127 into a decimal
    /// reference, so "é" (233) becomes "&amp;#233;". The builder starts at the input length plus 10
    /// percent, e.g. 22 for a 20-character input, and grows as needed.
    /// </summary>
    private string HtmlEncode(string text)
    {
        char[] chars = HttpUtility.HtmlEncode(text).ToCharArray();
        StringBuilder result = new StringBuilder(text.Length + (int)(text.Length * 0.1));

        foreach (char c in chars)
        {
            int value = Convert.ToInt32(c);
            if (value > 127)
                result.AppendFormat("&#{0};", value);
            else
                result.Append(c);
        }

        return result.ToString();
    }

    /// <summary>
    /// Validates country, then email, then first name, stopping at the first failure with a
    /// message. It then posts to the link endpoint and, only if the answer parses, stores the
    /// session and closes the form.
    /// </summary>
    private void SubmitButton_Click(object sender, System.EventArgs e)
    {
      //SELECT COUNTRY
      if (this.Countries[CountryCombo.SelectedItem as string] == "XXX")
      {
        this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please choose a country.");
        if (TranslationManager.LanguageCode == "pt")
        { this.ErrorMessageBox.Text = "Por favor, escolha um país"; }
        return;
      }

      //VALIDATE EMAIL
      if (!this.IsValidEmail(this.emailTextBox.Text)) 
      {
        this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please provide a valid email address.");
        if (TranslationManager.LanguageCode == "pt")
        { this.ErrorMessageBox.Text = "Por favor, forneça um endereço de e-mail válido."; }
        return;
      }

      // NAME
      if (!this.IsValidName(this.firstNameTextBox.Text))
      {
        this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please provide a valid first name.");
        if (TranslationManager.LanguageCode == "pt")
        { this.ErrorMessageBox.Text = "Por favor, forneça um primeiro nome válido."; }
        return;
      }

      //Hide the submit button so that the user cannot enter another submission while processing the current one
      this.SubmitButton.Visible = false;

      //USER REGISTRATION POST
      NameValueCollection parameters = new NameValueCollection();

      parameters.Add("id", ForumLinker.BetFairMd5);
      // Sends "2" only when a non-blank profile email equals the typed one, ignoring case; in
      // every other case, including no profile, it sends "3".
      if (this.BetFairEmail != null &&
          this.BetFairEmail.Trim().Length > 0 &&
          this.BetFairEmail.ToUpper() == this.emailTextBox.Text.ToUpper())
        parameters.Add("usergroupid", "2");
      else
        parameters.Add("usergroupid", "3");

      parameters.Add("email", this.emailTextBox.Text);
      // Sends the three-letter code, not the display name.
      parameters.Add("cc", Countries[CountryCombo.SelectedItem as string]);
      parameters.Add("version", VersionConstant.Version);
      // Current culture name, e.g. "pt-BR".
      parameters.Add("lcid", System.Globalization.CultureInfo.CurrentCulture.ToString());
      parameters.Add("exchangeid", Exchangeid.ToString());

        // Only the trimmed first name is posted.
        parameters.Add("firstname", this.firstNameTextBox.Text.Trim());

        string LinkResult = "";
      try
      {
        LinkResult = ExtendedWebClient.GetWebString(5, 4, "https://www.toolsupport.example/app/LinkNg.php", parameters);
      }
      catch (Exception)
      {
        LinkResult = "";
      }

      // Empty means all four attempts failed; the user can simply press Submit again.
      if (LinkResult == "")
      {
        this.ErrorMessageBox.Text = "Connection Error - Please try again.";
        this.SubmitButton.Visible = true;
        return;
      }


      // The form stays open with Submit hidden and Terminate true, so closing it now leaves the
      // flag set.
      if (LinkResult == "USER_NOT_CONFIRMED")
      {
        this.ErrorMessageBox.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Please confirm your email account before proceding.  Should you have not received a confirmation email within 30 minutes, please email support@toolsupport.example");
        if (TranslationManager.LanguageCode == "pt")
        { this.ErrorMessageBox.Text = "Confirme seu e-mail antes de prosseguir"; }
        this.SubmitButton.Visible = false;
        this.Terminate = true;
        return;
      }

      try
      {
        ForumLinker.SupportContentAvailable = false;
        // The link answer has no leading flag digit: for "456|Bob", pos is 3, the session id is
        // 456 and the forum name is "Bob".
        int pos = LinkResult.IndexOf("|");
        ForumLinker.SessionID = Convert.ToInt64(LinkResult.Substring(0, pos));
        MainInfoPanel.ForumNameDisplay = LinkResult.Substring(pos + 1);
      }
      catch (Exception ex)
      {
        // A malformed answer leaves the form open and Submit visible for another try.
        this.LastChanceErrors(ex);
        this.SubmitButton.Visible = true;
        return;
      }

      // Cleared only here, after the session id and forum name have both been stored.
      this.Terminate = false;
      this.Close();
    }

    /// <summary>
    /// Submit appears only when the email box is non-empty and the checkbox is ticked; it does not
    /// check the email format, which SubmitButton_Click does.
    /// </summary>
    private void TextBoxes_TextChanged(object sender, System.EventArgs e)
    {
      this.SubmitButton.Visible = (this.emailTextBox.Text != "" && checkBox1.Checked);
    }

    private void TextBoxes_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        // Enter (char 13) submits only while the button is visible, so it follows the same gate as
        // a click.
        if (this.SubmitButton.Visible && e.KeyChar == (char)13)  //ENTER PRESSED
          this.SubmitButton_Click(null, null);
    }

    private void ForumLinker_VisibleChanged(object sender, System.EventArgs e)
    {
      // Puts keyboard focus in the email box whenever visibility changes.
      this.emailTextBox.Select();
    }

    /// <summary>
    /// Runs on every activation, so these texts are reset each time the form regains focus.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated (e);
        Text1.Text = TranslationManager.Translate("User Registartion / Forum Linking", "Before using the application, you must register a valid email address.");
        linkLabel1.Text = TranslationManager.Translate("User Registartion / Forum Linking", "I have read and agree to the privacy policy found here");

        try
        {
            // Portuguese overrides also relabel the country and name fields, which get no
            // translated text otherwise.
            if (TranslationManager.LanguageCode == "pt")
            {
                Text1.Text = "Antes de usar o aplicativo, você deve registrar um endereço de e-mail válido.";
                linkLabel1.Text = "Li e concordo com a política de privacidade encontrada aqui";
                CountryLabel.Text = "País";
                firstNameLabel.Text = "Nome";
                lastNameLabel.Text = "Sobrenome";
            }
        }
        catch (Exception){}
    }

      private bool IsValidEmail(string strIn)
      {
        return Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
      }

      /// <summary>
      /// Rejects null, blank or whitespace-only names and any name containing a semicolon; for
      /// example "Ana;" fails and " Ana " passes.
      /// </summary>
      private bool IsValidName(string name)
      {
        //Name cannot be empty
        if (name == null || name.Trim().Length == 0)
        return false;
                
        //Cannot contain semicolons
        if (name.Contains(";"))
          return false;

        return true;
      }

      /// <summary>
      /// Opens the Portuguese or default privacy page through the shell; any failure to launch is
      /// swallowed.
      /// </summary>
      private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
          try
          {
              if (TranslationManager.LanguageCode == "pt")
              {
                  System.Diagnostics.Process.Start("https://www.toolsupport.example/privacyPolicyPT.html");
              }
              else
              {
                  System.Diagnostics.Process.Start("https://www.toolsupport.example/privacyPolicy.html");
              }
          }
          catch (Exception) { }
      }

      /// <summary>
      /// Unticking always hides Submit. Ticking shows it only when the email box has text, matching
      /// the rule in TextBoxes_TextChanged.
      /// </summary>
      private void checkBox1_CheckedChanged(object sender, EventArgs e)
      {
          if (!this.checkBox1.Checked)
          {
              this.SubmitButton.Visible = false;
              return;
          }

          if (this.emailTextBox.Text != "")
              this.SubmitButton.Visible = true;

      }

      

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Standard pattern: managed components are released only when called from Dispose rather
      // than a finalizer.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.emailTextBox = new System.Windows.Forms.TextBox();
      this.UserNameLabel = new System.Windows.Forms.Label();
      this.Text1 = new System.Windows.Forms.RichTextBox();
      this.ErrorMessageBox = new System.Windows.Forms.RichTextBox();
      this.SubmitButton = new System.Windows.Forms.Button();
      this.CountryCombo = new System.Windows.Forms.ComboBox();
      this.CountryLabel = new System.Windows.Forms.Label();
      this.firstNameLabel = new System.Windows.Forms.Label();
      this.firstNameTextBox = new System.Windows.Forms.TextBox();
      this.lastNameLabel = new System.Windows.Forms.Label();
      this.lastNameTextBox = new System.Windows.Forms.TextBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.checkBox1 = new System.Windows.Forms.CheckBox();
      this.linkLabel1 = new System.Windows.Forms.LinkLabel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // emailTextBox
      // 
      this.emailTextBox.AcceptsReturn = true;
      this.emailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.emailTextBox.Location = new System.Drawing.Point(80, 279);
      this.emailTextBox.Name = "emailTextBox";
      this.emailTextBox.Size = new System.Drawing.Size(283, 20);
      this.emailTextBox.TabIndex = 1;
      this.emailTextBox.TextChanged += new System.EventHandler(this.TextBoxes_TextChanged);
      this.emailTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxes_KeyPress);
      // 
      // UserNameLabel
      // 
      this.UserNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.UserNameLabel.AutoSize = true;
      this.UserNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.UserNameLabel.Location = new System.Drawing.Point(1, 280);
      this.UserNameLabel.Name = "UserNameLabel";
      this.UserNameLabel.Size = new System.Drawing.Size(44, 15);
      this.UserNameLabel.TabIndex = 3;
      this.UserNameLabel.Text = "Email";
      // 
      // Text1
      // 
      this.Text1.BackColor = System.Drawing.Color.Gainsboro;
      this.Text1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.Text1.Dock = System.Windows.Forms.DockStyle.Top;
      this.Text1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Text1.Location = new System.Drawing.Point(0, 0);
      this.Text1.Name = "Text1";
      this.Text1.Size = new System.Drawing.Size(580, 56);
      this.Text1.TabIndex = 5;
      this.Text1.TabStop = false;
      this.Text1.Text = "Before using the application, you must register a valid email address.";
      // 
      // ErrorMessageBox
      // 
      this.ErrorMessageBox.BackColor = System.Drawing.Color.Gainsboro;
      this.ErrorMessageBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.ErrorMessageBox.Dock = System.Windows.Forms.DockStyle.Top;
      this.ErrorMessageBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ErrorMessageBox.ForeColor = System.Drawing.Color.Red;
      this.ErrorMessageBox.Location = new System.Drawing.Point(0, 103);
      this.ErrorMessageBox.Name = "ErrorMessageBox";
      this.ErrorMessageBox.Size = new System.Drawing.Size(580, 58);
      this.ErrorMessageBox.TabIndex = 9;
      this.ErrorMessageBox.TabStop = false;
      this.ErrorMessageBox.Text = "This Is An Error Message";
      // 
      // SubmitButton
      // 
      this.SubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.SubmitButton.Location = new System.Drawing.Point(491, 277);
      this.SubmitButton.Name = "SubmitButton";
      this.SubmitButton.Size = new System.Drawing.Size(75, 23);
      this.SubmitButton.TabIndex = 3;
      this.SubmitButton.Text = "Submit";
      this.SubmitButton.UseVisualStyleBackColor = true;
      this.SubmitButton.Visible = false;
      this.SubmitButton.Click += new System.EventHandler(this.SubmitButton_Click);
      // 
      // CountryCombo
      // 
      this.CountryCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.CountryCombo.DropDownHeight = 400;
      this.CountryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.CountryCombo.FormattingEnabled = true;
      this.CountryCombo.IntegralHeight = false;
      this.CountryCombo.Location = new System.Drawing.Point(80, 224);
      this.CountryCombo.Name = "CountryCombo";
      this.CountryCombo.Size = new System.Drawing.Size(435, 21);
      this.CountryCombo.TabIndex = 10;
      // 
      // CountryLabel
      // 
      this.CountryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.CountryLabel.AutoSize = true;
      this.CountryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.CountryLabel.Location = new System.Drawing.Point(1, 224);
      this.CountryLabel.Name = "CountryLabel";
      this.CountryLabel.Size = new System.Drawing.Size(55, 15);
      this.CountryLabel.TabIndex = 11;
      this.CountryLabel.Text = "Country";
      // 
      // firstNameLabel
      // 
      this.firstNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.firstNameLabel.AutoSize = true;
      this.firstNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.firstNameLabel.Location = new System.Drawing.Point(1, 254);
      this.firstNameLabel.Name = "firstNameLabel";
      this.firstNameLabel.Size = new System.Drawing.Size(77, 15);
      this.firstNameLabel.TabIndex = 13;
      this.firstNameLabel.Text = "First Name";
      // 
      // firstNameTextBox
      // 
      this.firstNameTextBox.AcceptsReturn = true;
      this.firstNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.firstNameTextBox.Location = new System.Drawing.Point(80, 253);
      this.firstNameTextBox.Name = "firstNameTextBox";
      this.firstNameTextBox.Size = new System.Drawing.Size(175, 20);
      this.firstNameTextBox.TabIndex = 12;
      // 
      // lastNameLabel
      // 
      this.lastNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lastNameLabel.AutoSize = true;
      this.lastNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lastNameLabel.Location = new System.Drawing.Point(266, 255);
      this.lastNameLabel.Name = "lastNameLabel";
      this.lastNameLabel.Size = new System.Drawing.Size(76, 15);
      this.lastNameLabel.TabIndex = 15;
      this.lastNameLabel.Text = "Last Name";
      // 
      // lastNameTextBox
      // 
      this.lastNameTextBox.AcceptsReturn = true;
      this.lastNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lastNameTextBox.Location = new System.Drawing.Point(348, 254);
      this.lastNameTextBox.Name = "lastNameTextBox";
      this.lastNameTextBox.Size = new System.Drawing.Size(167, 20);
      this.lastNameTextBox.TabIndex = 14;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.checkBox1);
      this.panel1.Controls.Add(this.linkLabel1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 56);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(580, 47);
      this.panel1.TabIndex = 16;
      // 
      // checkBox1
      // 
      this.checkBox1.Dock = System.Windows.Forms.DockStyle.Top;
      this.checkBox1.Location = new System.Drawing.Point(455, 0);
      this.checkBox1.Name = "checkBox1";
      this.checkBox1.Size = new System.Drawing.Size(125, 25);
      this.checkBox1.TabIndex = 1;
      this.checkBox1.UseVisualStyleBackColor = true;
      this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // linkLabel1
      // 
      this.linkLabel1.AutoSize = true;
      this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Left;
      this.linkLabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
      this.linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(50, 4);
      this.linkLabel1.Location = new System.Drawing.Point(0, 0);
      this.linkLabel1.Name = "linkLabel1";
      this.linkLabel1.Size = new System.Drawing.Size(455, 25);
      this.linkLabel1.TabIndex = 0;
      this.linkLabel1.TabStop = true;
      this.linkLabel1.Text = "I have read and agree to the privacy policy found here";
      this.linkLabel1.UseCompatibleTextRendering = true;
      this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
      // 
      // ForumLinker
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Gainsboro;
      this.ClientSize = new System.Drawing.Size(580, 305);
      this.Controls.Add(this.ErrorMessageBox);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.lastNameLabel);
      this.Controls.Add(this.lastNameTextBox);
      this.Controls.Add(this.firstNameLabel);
      this.Controls.Add(this.firstNameTextBox);
      this.Controls.Add(this.CountryLabel);
      this.Controls.Add(this.CountryCombo);
      this.Controls.Add(this.SubmitButton);
      this.Controls.Add(this.UserNameLabel);
      this.Controls.Add(this.emailTextBox);
      this.Controls.Add(this.Text1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "ForumLinker";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "User Registration";
      this.VisibleChanged += new System.EventHandler(this.ForumLinker_VisibleChanged);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
