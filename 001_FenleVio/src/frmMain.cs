/*
 * Starts the application and hosts its main floating window. Static initialisation builds data
 * paths under the parent of the common application data folder, picks the exchange and sets up
 * networking. Main then checks for the WebView2 runtime, chooses a profile from the number of
 * running copies, hooks error logging, carries settings forward from older folders, and runs the
 * update and login dialogs; if login succeeded it runs frmMain. The form registers itself as
 * AppInstance, opens grids and ladders when MarketManager raises its show events, keeps its info
 * panel height tied to header and toolbar sizes, and on closing logs out and saves options in a
 * fixed order.
 */
using System;
using System.IO;
using System.Net;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Specialized;

using BetfairAPI.TaskBase;
using BetfairAPI.ApiNg_Proxy;

using FenleVio.Controls;
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Forms;
using FenleVio.CoreDataTypes.Managers;
using FenleVioUpdate;

namespace FenleVio
{
    public class frmMain : FloatingForm
    {

        /// <summary>
        /// The static constructor appends the exchange name to this value, and Main may change
        /// USER_DATA_PROFILE, so read both only after startup has run.
        /// </summary>
        public static string USER_DATA_FOLDER = "DalleVel_WV_";
        public static string USER_DATA_PROFILE = "Profile1";

        /// <summary>
        /// Static field initialisers run in textual order before the static constructor body, so
        /// these folder paths exist as strings before SettingsDirectory is assigned there. A true
        /// suffix gives each folder path a trailing backslash.
        /// </summary>
        public static readonly string SilksDir = ApplicationAllVersionsDataDirectory("Silks", true);
        /// <summary>
        /// Assigned only in the static constructor, because its name depends on the exchange
        /// selected there.
        /// </summary>
        private static readonly string SettingsDirectory;
        private static readonly string SupportSettingsDirectory = ApplicationAllVersionsDataDirectory("Support Settings 1.1", true);
        public static readonly string ColourSchemeDir = ApplicationAllVersionsDataDirectory("Colour Schemes -- Custom", true);
        public static readonly string ChartsDir = ApplicationAllVersionsDataDirectory("Charts -- Custom", true);
        public static readonly string ResourceDir = Application.StartupPath + @"\Resources\";
        public static readonly string SoundsDir = Application.StartupPath + @"\Sounds\Default\";
        public static readonly string IconsDir = Application.StartupPath + @"\Resources\Icons\";
        public static readonly string ImageDir = Application.StartupPath + @"\Resources\Images\";
        /// <summary>
        /// OLE DB connection string for the .mdb file kept in the same parent folder as the
        /// settings directories.
        /// </summary>
        public static readonly string DatabaseConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ApplicationAllVersionsDataDirectory("BetfairLive.mdb", false) + ";Persist Security Info=True";
        /// <summary>
        /// An empty name with no suffix yields the parent folder itself, which ends in a backslash.
        /// </summary>
        public static readonly string DatabaseDir = ApplicationAllVersionsDataDirectory("", false);
        public static readonly string UserManualDir = ApplicationAllVersionsDataDirectory("UM", true);
        public static readonly string CursorsDir = Application.StartupPath + @"\Resources\Cursors\";
        public static readonly string SettingsDir_1_0 = ApplicationAllVersionsDataDirectory("Settings", true);
        public static readonly string SettingsDir_1_1 = ApplicationAllVersionsDataDirectory("Settings 1.1", true);
        public static readonly string SettingsDir_1_2_Beta_4 = ApplicationAllVersionsDataDirectory("Settings 1.2", true);

        /// <summary>
        /// Null when the local folder could not be resolved or created, so users of this path must
        /// allow for null.
        /// </summary>
        public static readonly string LocalApplicationData = createLocalApplicationData();

        public static bool AdminUser = false;

        public static bool IsMinimized = false;
        public static int BetfairCompatabiliityLevel = 0;
        public static int BetdaqCompatabiliityLevel = 0;
        public static int MatchbookCompatabiliityLevel = 0;

        /// <summary>
        /// Shared flag objects: the references are readonly but their Value can change, and
        /// LoggedIn decides whether Main goes on to show the main form.
        /// </summary>
        public static readonly BOOL LoggedIn = new BOOL(false);

        public static readonly BOOL AutomationEnabled = new BOOL(true);

        public static string LastLoginDate = null;

        private static frmMain appInstance;

        public static frmLogin loginForm;

        public static readonly VoidEvent RefreshGridLadderToolbars = new VoidEvent();

        /// <summary>
        /// BetdaqFlag must be set before SettingsDirectory and USER_DATA_FOLDER are built, since
        /// both append its name. For Betfair these become "...\Settings - Betfair\" and
        /// "DalleVel_WV_Betfair".
        /// </summary>
        static frmMain()
        {
            // The exchange is set here and stored in BetdaqFlag, which every exchange-specific
            // branch in this class reads afterwards.
            BetfairAPITask.ProductExchange Exchange = BetfairAPITask.ProductExchange.Betfair;
            
            BetfairAPITask.BetdaqFlag.Value = Exchange;
            SettingsDirectory = ApplicationAllVersionsDataDirectory(@"Settings - " + BetfairAPITask.BetdaqFlag.Value.ToString(), true);

            // Change the Network connection usage
            ServicePointManager.DefaultConnectionLimit = 40;
            // Limits outgoing HTTPS to TLS 1.2 and 1.3. The connection limit above lets more
            // requests to one host run at once than the framework default.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            USER_DATA_FOLDER += BetfairAPITask.BetdaqFlag.Value.ToString();
        }

        [STAThread]
        public static void Main()
        {
            // Server and stream addresses come from the app configuration file and are set before
            // anything else talks to the API.
            BetfairAPI.DataTypes.ServerAddress.Use(System.Configuration.ConfigurationManager.AppSettings["ServerAddress"]);
            BetfairAPI.Esa.Client.Client.Use(System.Configuration.ConfigurationManager.AppSettings["StreamAddress"]);
            // Check for Webview2 runtime
            if (WebView2Version() == null)
            {
                // Main returns here before any logging starts, so a missing runtime leaves no log
                // file behind.
                _ = MessageBox.Show("This software requires the Microsoft Webview2 runtime to function.", "Webview2 runtime missing");
                return;
            }


            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            try
            {
                // Raising priority can be refused by the OS; the failure is ignored and startup
                // continues at normal priority.
                process.PriorityClass = System.Diagnostics.ProcessPriorityClass.AboveNormal;
            }
            catch (Exception)
            {
            }

            // The list includes this process, so a lone copy gives length 1. A second copy gives
            // length 2 and uses "Profile2", which keeps browser profile data apart.
            System.Diagnostics.Process[] processesByName = System.Diagnostics.Process.GetProcessesByName(process.ProcessName);
            if (processesByName.Length != 1)
            {
                USER_DATA_PROFILE = "Profile" + processesByName.Length;
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
                {
                    _ = MessageBox.Show("You can not start more than one instance of the Betdaq version of DalleVel", "Application Already Running");
                    return;
                }
            }


            // Both UI-thread and AppDomain exceptions are routed to ErrorManager. Only the
            // AppDomain hook is wrapped, and a failure there is logged rather than stopping
            // startup.
            Application.ThreadException += new ThreadExceptionEventHandler(ErrorManager.OnThreadException);
            try
            {
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ErrorManager.OnCurrentDomainException);
            }
            catch (Exception e)
            {
                ErrorManager.LogException("frmMain", "Main() -- AppDomain.CurrentDomain.UnhandledException += ErrorManager.OnCurrentDomainException);", e);
            }
            // The second argument is true whenever the exchange flag is not its zero value.
            ErrorManager.StartLog(Application.CommonAppDataPath + @"\", BetfairAPITask.BetdaqFlag.Value != 0);
            if (BetfairAPITask.BetdaqFlag.Value == 0)
            {
                // Extra logging is opt-in by passing "BetLogger" or "ApiLogger" anywhere on the
                // command line. "ApiLogger" also turns on response logging in BetLogger.
                foreach (string Argument in Environment.GetCommandLineArgs())
                {
                    if (Argument == "BetLogger")
                    {
                        BetLogger.StartLog(Application.CommonAppDataPath + @"\");
                    }
                    if (Argument == "ApiLogger")
                    {
                        BetLogger.LogResponse = true;
                        ApiLogger.StartLog(Application.CommonAppDataPath + @"\");
                    }
                }
            }

            // Runs before the default files are seeded. UpgradeFromPreviousVersions creates
            // SettingsDir if it is absent, so the copies below have a target, and carried-over
            // user files are not replaced by defaults.
            UpgradeFromPreviousVersions();

            // Each default is copied only when missing, so an edited copy in the settings folder
            // is kept across restarts.
            if (!File.Exists(SettingsDir + @"\Bulk.xml"))
            {
                File.Copy(Application.StartupPath + @"\Bulk.xml", SettingsDir + @"\Bulk.xml");
            }
            if (!File.Exists(SettingsDir + @"\Icon.xml"))
            {
                File.Copy(Application.StartupPath + @"\Icon.xml", SettingsDir + @"\Icon.xml");
            }
            if (!File.Exists(SettingsDir + @"\xl.dat"))
            {
                File.Copy(Application.StartupPath + @"\xl.dat", SettingsDir + @"\xl.dat");
            }
            if (!File.Exists(SettingsDir + @"\Versions.xml"))
            {
                File.Copy(Application.StartupPath + @"\Versions.xml", SettingsDir + @"\Versions.xml");
            }

            // The compatibility levels are checked only after this dialog closes; if one is above
            // its fixed limit, the user is told and Main returns without logging in.
            _ = new UpdatingData().ShowDialog();
            if (BetfairAPITask.BetdaqFlag.Value == 0 && BetfairCompatabiliityLevel > 309)
            {
                _ = MessageBox.Show("Your current version of the application has expired.  Please download the latest version from our website.", "Expired Release");
                _ = System.Diagnostics.Process.Start("https://www.downloads.example/en/download");
                return;
            }
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && BetdaqCompatabiliityLevel > 264)
            {
                _ = MessageBox.Show("Your current version of the application has expired.  Please download the latest version from our website.", "Expired Release");
                _ = System.Diagnostics.Process.Start("https://www.downloads.example/en/download");
                return;
            }
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && MatchbookCompatabiliityLevel > 264)
            {
                _ = MessageBox.Show("Your current version of the application has expired.  Please download the latest version from our website.", "Expired Release");
                _ = System.Diagnostics.Process.Start("https://www.downloads.example/en/download");
                return;
            }


            // Args[0] is the executable path, so more than three entries means user name, password
            // and application key are at positions 1 to 3. The login form is then built with them
            // instead of being left empty.
            if (Environment.GetCommandLineArgs().Length > 3)
            {
                // login details supplied on the command line
                string userName = Environment.GetCommandLineArgs()[1];
                string passWord = Environment.GetCommandLineArgs()[2];
                string xAppKey = Environment.GetCommandLineArgs()[3];
                loginForm = new frmLogin(userName, passWord, xAppKey);
            }
            else
            {
                loginForm = new frmLogin();
            }
            // Modal. When the dialog closes, LoggedIn tells whether to continue.
            _ = loginForm.ShowDialog();

            // Layout and colour schemes are loaded whether or not login succeeded.
            ProfileSchemeManager.PopulateLayoutSchemes();
            ColourSchemeManager.PopulateCustomSchemes();

            if (LoggedIn == true)
            {
                try
                {
                    _ = MultiMarketOptions.MarketOptions;         // For populating personal betting defaults
                    CheckUserSettings();
                    // Blocks until the main form closes. An exception escaping the message loop is
                    // logged and shown, and Main then falls through to close the logs.
                    Application.Run(new frmMain());                         // Show the main form and wait while its open.
                }
                catch (Exception e)
                {
                    ErrorManager.LogException("frmMain", "Main() -- Application.Run(new frmMain());", e);
                    _ = MessageBox.Show("The following unhandled error caused the application to close.\r\nPlease take a screenshot of this message & post it on the bugs section of our forum.\r\n\r\n" + e.ToString(), "Crash Bug");
                }
            }
            // Reached on every path after the login dialog, so logs are closed both after a normal
            // exit and after a failed login.
            ErrorManager.EndLog();
            if (BetfairAPITask.BetdaqFlag.Value == 0)
            { 
                BetLogger.EndLog();
                ApiLogger.EndLog();
            }
        }

        /// <summary>
        /// Switches off the global automation flag and the tick offset, stop loss and fill-or-kill
        /// tools, and sets bet confirmation to On.
        /// </summary>
        public static void TurnOffAutomation()
        {
            AutomationEnabled.Value = false;
            ApplicationOptionsManager.BetToolsOptions.TickOffsetOptions.Active.Value = false;
            ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Active.Value = false;
            ApplicationOptionsManager.BetToolsOptions.FillOrKillOptions.Active.Value = false;
            ApplicationOptionsManager.ApplicationOptions.Confirm_Bets.Value = ApplicationOptions.ConfirmBetsEnum.On;
        }

        /// <summary>
        /// Returns the installed runtime version string, or null when the query throws, which Main
        /// treats as the runtime being missing.
        /// </summary>
        private static string WebView2Version()
        {
            // Check for the webview2 runtime
            try
            {
                string version = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString();
                if (version != null)
                {
                    _ = Microsoft.Web.WebView2.Core.CoreWebView2Environment.CompareBrowserVersions(version, "100.0.0.0");
                }
                return version;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The support profile is keyed by a double MD5 hash of the user name. Yes applies it, No
        /// deletes it, and Cancel leaves it to be offered again on the next start. Any failure is
        /// logged and startup continues.
        /// </summary>
        private static void CheckUserSettings()
        {
            try
            {
                string doubleMD5 = frmLogin.GetDoubleMD5Hash(SportsGlobalTask<object>.UserName);
                if (SupportSettings.CheckSupportSettings(doubleMD5))
                {
                    DialogResult ans = MessageBox.Show(TranslationManager.Translate("Misc Controls", "There is a support profile available. Would you like to use it?"),
                                                        TranslationManager.Translate("Misc Controls", "Support"),
                                                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                    if (ans == DialogResult.Yes)
                    {
                        SupportSettings.UseSupportSettings(doubleMD5);
                    }
                    else if (ans == DialogResult.No)
                    {
                        SupportSettings.RemoveSupportSettings(doubleMD5);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("frmMain", "CheckUserSettings()", e);
            }
        }

        /// <summary>
        /// Evaluated on each read. A fifth command-line entry of "support" switches to the support
        /// settings folder; otherwise the exchange-specific folder from the static constructor is
        /// used.
        /// </summary>
        public static string SettingsDir
        {
            get {
                if (Environment.GetCommandLineArgs().Length > 4 && Environment.GetCommandLineArgs()[4] == "support")
                {
                    return SupportSettingsDirectory;
                }
                return SettingsDirectory;
            }
        }

        /// <summary>
        /// Returns null if the folder cannot be resolved or created, so callers must allow for
        /// null. Otherwise it returns "&lt;LocalApplicationData&gt;\FenleVio\", created during type
        /// initialisation.
        /// </summary>
        private static string createLocalApplicationData()
        {
            string localApplicationData;

            try
            {
                var localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                localApplicationData = $"{localApplicationDataPath}{Path.DirectorySeparatorChar}FenleVio{Path.DirectorySeparatorChar}";

                if (!Directory.Exists(localApplicationData))
                {
                    Directory.CreateDirectory(localApplicationData);
                }
            }
            catch (Exception)
            {
                // Any failure to resolve or create the folder ends here.
                localApplicationData = null;
            }

            return localApplicationData;
        }

        private static string ApplicationAllVersionsDataDirectory(string name, bool suffix)
        {
            // Normalises separators to backslashes so the trimming loop below can find them.
            String path = Application.CommonAppDataPath.Replace(Path.DirectorySeparatorChar, '\\');
            _ = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _ = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            while (path[path.Length - 1] != '\\')
            {
                path = path.Substring(0, path.Length - 1);
            }
            path += name;
            if (suffix)
            {
                path += @"\";
            }
            return path;
        }

        public static frmMain AppInstance
        {
            get
            {
                return appInstance;
            }
        }

        protected override bool UseAutoScroll
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The panel handed to the base constructor, stored by the base in bm and cast back here.
        /// </summary>
        protected FenleVio.Controls.MainInfoPanel MyControl
        {
            get
            {
                return bm as MainInfoPanel;
            }
        }

        public FenleVio.Options.ApplicationOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as ApplicationOptions;
            }
        }

        #region Constructor for creating the form      
        /// <summary>
        /// appInstance is set first so AppInstance is available while the rest of the constructor
        /// runs. MyControl is the shared MainInfoPanel.Instance, made here, passed to the base class.
        /// </summary>
        public frmMain()
            : base(ApplicationOptionsManager.ApplicationOptions, FenleVio.Controls.MainInfoPanel.Instance ?? new FenleVio.Controls.MainInfoPanel(), false)
        {
            appInstance = this;
            Text = MainInfoPanel.DefaultCaptionText();
            // A first height before layout. OnLoad recalculates it once the header and toolbar
            // heights are known.
            MyControl.Height = DisplayOptions.FloatingMaxHeight;
            this.InitializeComponent();

            // Closing this form really closes it, which ends Application.Run in Main.
            JustHideOnClose = false;
            // From here on, MarketManager grid and ladder show requests are handled by this
            // instance.
            MarketManager.GridShow.EventHandlers += OpenGrid;
            MarketManager.LadderShow.EventHandlers += OpenLadder;

            // Shows the login form again and opens the link marked StartupDefault. If several are
            // marked, the last one in the table wins; if none is, nothing opens.
            if (ApplicationOptionsManager.ApplicationOptions.ShowHelpOnStartup.Value)
            {
                loginForm.Show();

                DB_To_XML_Converter.HelpAndUsefulLinksData forumTable = null;

                foreach(DB_To_XML_Converter.XMLROW R in frmLogin.Links.Rows)
                {
                    DB_To_XML_Converter.HelpAndUsefulLinksData Link = (DB_To_XML_Converter.HelpAndUsefulLinksData)R;
                    if (Link.StartupDefault) forumTable = Link;
                }

                if (forumTable != null)
                {
                    frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater(forumTable.Category, forumTable.Name)); // click forum on login screen
                }
            }

            ProfileSchemeManager.SchemeLoaded1.EventHandlers += new VoidEvent.VoidDelegate(this.OnSchemeLoaded);

            // The main window is forced into the taskbar whatever the saved option was.
            ApplicationOptionsManager.ApplicationOptions.ShowInTaskbar.Value = true;
            DisplayOptions.ToolBarOptions.ToolbarSettings.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(OnToolbarChange);

            // Lets other code refresh this form's toolbar through the shared
            // RefreshGridLadderToolbars event.
            RefreshGridLadderToolbars.EventHandlers += Toolbar.RefreshToolBar;
            Toolbar.DrawBottomBorder = true;
        }
        #endregion

        /// <summary>
        /// Returns the text after the last backslash; for example "a\b\c.xml" gives "c.xml" and a
        /// path ending in a backslash gives an empty string. The path must contain a backslash for
        /// the backward scan to stop.
        /// </summary>
        public static string FileNameFromPath(String full_path)
        {
            int Pointer = full_path.Length - 1;
            while (full_path[Pointer] != '\\')
            {
                Pointer--;
            }
            return full_path.Substring(Pointer + 1, full_path.Length - Pointer - 1);
        }

        /// <summary>
        /// Each step copies into a folder only if that folder does not exist yet, so the chain runs
        /// once per folder. Built-in resources seed the oldest settings folder, which seeds the
        /// next one, and the newest existing older folder seeds the current SettingsDir.
        /// </summary>
        public static void UpgradeFromPreviousVersions()
        {
            CopyFilesAndDirectories(ResourceDir + @"Settings\", SettingsDir_1_0);
            CopyFilesAndDirectories(ResourceDir + @"Colour Schemes -- Custom\", ColourSchemeDir);
            CopyFilesAndDirectories(ImageDir + @"Silks\", SilksDir);


            CopyFilesAndDirectories(SettingsDir_1_0 ?? "", SettingsDir_1_1 ?? "");

            if (!Directory.Exists(ChartsDir))
            {
                _ = Directory.CreateDirectory(ChartsDir);
            }

            // Prefers the 1.2 folder when present, so its newer settings are the ones carried into
            // the current folder.
            if (Directory.Exists(SettingsDir_1_2_Beta_4))
            {
                CopyFilesAndDirectories(SettingsDir_1_2_Beta_4 ?? "", SettingsDir ?? "");
            }
            else
            {
                CopyFilesAndDirectories(SettingsDir_1_1 ?? "", SettingsDir ?? "");
            }

        }

        /// <summary>
        /// Copies files and subfolders recursively, but only when the destination is absent. An
        /// existing destination is left as it is, and a missing source still leaves an empty
        /// destination folder.
        /// </summary>
        public static void CopyFilesAndDirectories(string from, string to)
        {
            if (from.Substring(0, from.Length - 1) == @"\") { from = from.Substring(0, from.Length - 1); }
            if (to.Substring(0, to.Length - 1) == @"\") { to = to.Substring(0, to.Length - 1); }

            if (!Directory.Exists(to))
            {
                _ = Directory.CreateDirectory(to);
                if (Directory.Exists(from))
                {
                    foreach (string FullName in Directory.GetFiles(from))
                    {
                        // File.Copy without overwrite is safe here because the destination folder
                        // was created just above and starts empty.
                        File.Copy(FullName, to + @"\" + FileNameFromPath(FullName));
                    }
                    foreach (string FullName in Directory.GetDirectories(from, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        CopyFilesAndDirectories(FullName, to + @"\" + FileNameFromPath(FullName));
                    }
                }
            }
        }

        #region Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // myControl
            // 
            this.MyControl.AutoScroll = false;
            this.MyControl.Location = new System.Drawing.Point(0, 0);
            this.MyControl.Name = "MainInfoPanel";
            this.MyControl.Padding = new System.Windows.Forms.Padding(1);
            this.MyControl.TabIndex = 0;
            this.MyControl.TabStop = false;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.MyControl);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// LoggedIn.OnChanged is triggered first so listeners update for the logged-in state, and
        /// then the panel is refreshed and sized before the base load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            LoggedIn.OnChanged.TriggerEvent();
            MainInfoPanel.Instance.Refresh();

            // The panel fills what remains of the maximum height; for example 600 minus a 24
            // header, 30 toolbar and 2 border leaves 544.
            MyControl.Height = DisplayOptions.FloatingMaxHeight - this.Header.Height - this.ToolbarHolder.Height - DisplayOptions.BorderSize.Value;
            base.OnLoad(e);

            // Toolbars are refreshed after the base load so they see the final layout.
            Toolbar.RefreshAllToolbars.TriggerEvent();
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            // While rolled up the panel height is left alone, so a resize does not undo the
            // roll-up.
            if (!DisplayOptions.RolledUp.Value)
            {
                MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - this.ToolbarHolder.Height - DisplayOptions.BorderSize.Value;
            }
            base.OnResizeEnd(e);
        }

        /// <summary>
        /// Runs when toolbar settings change and after a restore from minimised, because the
        /// toolbar height feeds the panel height.
        /// </summary>
        protected void OnToolbarChange()
        {
            if (!DisplayOptions.RolledUp.Value)
            {
                MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - this.ToolbarHolder.Height - DisplayOptions.BorderSize.Value;
                MyControl.Refresh();
                DoLayout();
            }
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // Shutdown steps run in order. The user may cancel at the prompt, and any market that
            // refuses to close also cancels, before anything is stopped or logged out.
            if (ApplicationOptionsManager.ApplicationOptions.ConfirmShutdown.Value == true && OnTopMessageBox.Show(TranslationManager.Translate("Misc Controls", "Are you sure you want to exit the application?"),
                TranslationManager.Translate("Misc Controls", "Confirm Shutdown"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
                return;
            }
            if (!MarketManager.CloseAllMarkets())
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Any exception from clearing browser data is swallowed so shutdown goes on.
                loginForm.ClearBrowserDataAsync();
            }
            catch (Exception)
            {
            }

            Graphs.MarketGraph.GraphRefresher.Stop();

            // The API timer and graph refresher are stopped, and a 200 ms pause follows, before
            // logout.
            BetfairAPITask.API_Thread_Manager.KillTimer();
            System.Threading.Thread.Sleep(200);

            // Logout is chosen by the exchange flag; other values do no logout here.
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
            {
                LogoutTask logout = new LogoutTask();
                logout.execute();
            }

            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                // Logout from Matchbook
                MatchbookAPI.MatchbookApiClient.Logout();
            }

            // Other components save their options when this event fires; a second pause follows
            // before events are switched off.
            SaveCoreOptions.TriggerEvent();

            System.Threading.Thread.Sleep(200);


            // Events are suppressed so resetting RolledUp and saving do not fire change handlers
            // during teardown.
            VoidEvent.SuppressEvents = true;    // Turn Events off

            // Saved as not rolled up, so the next start opens with the panel shown.
            DisplayOptions.RolledUp.Value = false;
            ApplicationOptionsManager.Save();           // Save Options

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("id", FenleVio.Forms.ForumLinker.BetFairMd5);
            nvc.Add("sessionID", FenleVio.Forms.ForumLinker.SessionID.ToString());

            // The forum logout notice carries the MD5 identifier and session id and is sent only
            // when UrlManager does not report the database as down.
            if (!UrlManager.Instance.databaseDown())
            {
                _ = ForumLinker.ExtendedWebClient.GetWebString(5, 1, "https://www.forum.example/app/LogoutNg.php", nvc);
            }

            base.OnFormClosing(e);
        }

        protected override void OnResize(EventArgs e)
        {
            Toolbar.RefreshToolBar();
            base.OnResize(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Header.DescriptionLabel.Text = this.Text;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// showForm1 is read before the control's mode is overwritten. Only when the control was
        /// already in the global grid mode is it unhidden and told it was opened; otherwise the
        /// call just moves it to the new mode. The matching tabbed or stacked host form is then
        /// made visible.
        /// </summary>
        public void OpenGrid(Market Market)
        {
            try
            {
                MarketControl marketControl = MarketControlManager.GetGridControl(Market);
                int showForm1 = (ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == (marketControl.FloatingForm.DisplayOptions as FloatingMarketControlForm.FloatingMarketControlOptions).OperationMode.Value) ? 1 : 0;
                (marketControl.FloatingForm.DisplayOptions as FloatingMarketControlForm.FloatingMarketControlOptions).OperationMode.Value = ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value;
                if (showForm1 != 0)
                {
                    marketControl.DisplayOptions.HideMe.Value = false;
                    marketControl.FloatingForm.OnGridOpened();
                }

                // A mode whose numeric value is 0 is handled the same as Tabbed.
                if (ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == ApplicationOptions.GridOperationModeEnum.Tabbed || (int)ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == 0)
                {
                    MainInfoPanel.Instance.TabbedGridForm.Visible = true;
                }
                if (ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == ApplicationOptions.GridOperationModeEnum.Stacked)
                {
                    MainInfoPanel.Instance.StackedGridForm.Visible = true;
                }
                RefreshGridLadderToolbars.TriggerEvent();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "OpenGrid(Market Market)", ex);
            }
        }

        /// <summary>
        /// Works like OpenGrid for ladders: the global ladder mode is compared with the ladder
        /// form's mode before being copied to it, and OnLadderOpened runs only when they already
        /// matched.
        /// </summary>
        public void OpenLadder(Market Market)
        {
            try
            {
                Ladders marketControl = MarketControlManager.GetLadderControl(Market);
                int showForm = (ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value == marketControl.MyLadderForm.LadderFormOptions.OperationMode.Value) ? 1 : 0;
                marketControl.MyLadderForm.LadderFormOptions.OperationMode.Value = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value;
                if (showForm != 0)
                {
                    marketControl.MyLadderForm.OnLadderOpened();
                }
                RefreshGridLadderToolbars.TriggerEvent();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "OpenLadder(Market Market)", ex);
            }
        }

        /// <summary>
        /// Checked on every window message. Because IsMinimized is static, each change into or out
        /// of the minimised state fires MinRestoreAll once, and a restore also recalculates the
        /// panel height.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {

            if (IsMinimized && WindowState != FormWindowState.Minimized)
            {
                IsMinimized = false;
                FloatingForm.MinRestoreAll.TriggerEvent(false);
                OnToolbarChange();
            }
            else if (!IsMinimized && WindowState == FormWindowState.Minimized)
            {
                IsMinimized = true;
                FloatingForm.MinRestoreAll.TriggerEvent(true);
            }

            base.WndProc(ref msg);
        }

        /// <summary>
        /// After a layout scheme loads, the form moves to the scheme's saved location, resizes the
        /// panel with the same height formula, and rebuilds the panel's control list.
        /// </summary>
        public void OnSchemeLoaded()
        {
            Location = DisplayOptions.FloatingLocation;
            MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - this.ToolbarHolder.Height - DisplayOptions.BorderSize.Value;

            MyControl.SetControlList();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

    }
}
