/*
 * Hosts a single AccountControl as a panel inside the main info panel. The constructor builds the
 * inner control with this panel's display options and adds it to its children. DoLayout then lays
 * the inner control out and copies its width. The colour and data hooks are empty, so everything
 * shown comes from AccountControl.
 */
using DevComponents.DotNetBar;
using FenleVio.CoreDataTypes;
using System.Windows.Forms;
using FenleVio.Forms.Floating_Controls;
using BetfairAPI;
using System.Xml.Serialization;
using FenleVio.Forms;

namespace FenleVio.Controls.AccountInfo
{
    public class AccountInfoControl : MainInfoPanel.InfoControl
    {
        #region The DisplayOptions class stores user preferences
        /// <summary>
        /// Adds no settings of its own. It gives NewOptions and NewObjectOptions a concrete type to
        /// create, so the cast in DisplayOptions can succeed.
        /// </summary>
        public class AccountInfoControlDisplayOptions : InfoControlDisplayOptions
        {
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }

            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new AccountInfoControlDisplayOptions();
            }
        }
        #endregion

        /// <summary>
        /// Created once in the constructor and never replaced. DoLayout reads its width after
        /// laying it out.
        /// </summary>
        private AccountControl accountControl;

        /// <summary>
        /// The Name is taken from HeaderMainText, so it is always the fixed text "Account Info".
        /// </summary>
        public AccountInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            this.AutoSize = true;
            this.Name = this.HeaderMainText;
            
            Header.ItemCount = -1;

            FloatingForm.canClose = false;
            // DisplayOptions is read here, after the base constructor has run, and that same
            // options object is handed to the inner control.
            accountControl = new AccountControl(layout_manager, DisplayOptions);
            this.Controls.Add(accountControl);
            accountControl.SizeChanged += new System.EventHandler(this.AccountControl_SizeChanged);
        }
       
        #region Display Options
        /// <summary>
        /// Uses an as-cast, so it returns null rather than throwing if the base holds options of
        /// another type.
        /// </summary>
        public AccountInfoControlDisplayOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as AccountInfoControlDisplayOptions;
            }
        }

        protected override InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new AccountInfoControlDisplayOptions();
            }
        }
        #endregion

        #region Header Utils

         public override string HeaderMainText
        {
            get
            {
                return "Account Info";
            }
        }
        #endregion

        #region FloatingControl Properties

        public override bool IsSelectionControl
        {
            get
            {
                return false;
            }
        }

        public override bool IsGeneralControl
        {
            get
            {
                return true;
            }
        }

        public override string HelpFile
        {
            get
            {
                return "Account Info";
            }
        }

        /// <summary>
        /// Always true: unlike the live scores panel, this panel does not depend on market state.
        /// </summary>
        public override bool ShowMe
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Populate Control with Data

        protected override void SetColors()
        {
            
        }

        #region Repopulate Control with Data
        protected override void SetData()
        {

        }

        /// <summary>
        /// The inner control must be laid out first, so that the Width copied on the next line
        /// reflects the new layout.
        /// </summary>
        protected override void DoLayout()
        {
            this.accountControl.DoLayout();
            this.Width = this.accountControl.Width;
        }

        #endregion

        #endregion

        /// <summary>
        /// Subscribed in the constructor but empty, so a size change in the inner control is not
        /// copied to this panel until DoLayout runs again.
        /// </summary>
        private void AccountControl_SizeChanged(object sender, System.EventArgs e)
        {
        }


    }
}
