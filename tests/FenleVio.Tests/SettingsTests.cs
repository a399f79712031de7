/*
 * Drives the tool windows and settings through the same controls, menus and events the program
 * uses. Sounds are played through a loopback HTTP server that records which file each event
 * requested. Shortcut keys are set in the key manager and checked with the comparison the odds
 * control and ladder make. Profiles, colours, API polling, cloud sharing, help links and
 * admin-only icons are also covered. Many tests change process-wide state such as
 * ApplicationOptionsManager, SoundManager, Palette or frmMain.AdminUser and then put the old value
 * back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BetfairAPI.TaskBase;
using FenleVio.Controls;
using FenleVio.Controls.Cloud;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Shortcuts;
using FenleVio.Options;
using FenleVio.Sounds;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The tool windows and settings: sounds, colours, shortcuts, API settings, layouts, race
    /// timer, cloud profiles, help links and the admin icons.
    /// </summary>
    public class SettingsTests : IClassFixture<StandInFixture>
    {
        /// <summary>Serves a placeholder wav on loopback and notes each path asked for.</summary>
        private sealed class SoundServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Holds the requested paths in arrival order; the serving thread writes it and the
            /// test thread reads it, so it is a concurrent queue.
            /// </summary>
            public readonly ConcurrentQueue<string> Played = new ConcurrentQueue<string>();
            public readonly string Url;

            public SoundServer()
            {
                // no sound card: the sounds go to ALSA's null device (stubs/alsa), as start.sh and .ci/run set it
                if (!Directory.Exists("/dev/snd") && Environment.GetEnvironmentVariable("ALSA_CONFIG_PATH") == null)
                    Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", "/usr/share/alsa/alsa.conf:" + Path.GetFullPath(Path.Combine(StandInFixture.TestFolder, "../../../../../stubs/alsa/null.conf")));
                // A free port is taken each time so that every server gets its own address;
                // HttpListener requires a prefix that ends in a slash.
                Url = "http://127.0.0.1:" + StandInFixture.FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // Every request gets the same wav bytes whatever path it asks for, so the recorded
                // path alone tells which sound played.
                byte[] wav = File.ReadAllBytes(Path.Combine(StandInFixture.TestFolder, "Sounds", "Default", "Match.wav"));
                // Serves on a background thread, which cannot keep the test process alive.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // GetContext blocks until a request arrives. Once Dispose closes the
                            // listener it throws, and the empty catch ends the thread.
                            HttpListenerContext context = listener.GetContext();
                            Played.Enqueue(context.Request.Url.AbsolutePath);
                            context.Response.OutputStream.Write(wav, 0, wav.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public bool WaitFor(int count)
            {
                // Polls every 100 ms for at most 200 rounds, about 20 seconds, then reports
                // whether the count was reached.
                for (int i = 0; i < 200 && Played.Count < count; i++) Thread.Sleep(100);
                return Played.Count >= count;
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        private static ShortCutCommand Command(string window, string command)
        {
            new ShortCutControl().Dispose();   // the key manager merges the default keys into the options
            // First throws if no window or command with that name is found in the options.
            return ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows.First(w => w.windowName == window).commandListBoxItems.First(c => c.commandName == command);
        }

        private static void PressEnter(ToolStripItem box)
        {
            // ProcessDialogKey is not public, so reflection is used to hand the item an Enter key
            // as a keyboard would.
            typeof(ToolStripItem).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { Keys.Enter });
        }

        [Fact]
        public void ASoundAssignedInTheSoundManagerIsTheOneItsEventPlays()
        {
            Sound suspended = SoundManager.SuspendedSound;
            string file = suspended.SoundFile;
            using (SoundServer server = new SoundServer())
            {
                // The sound panel's rows follow the order of the scheme's sound list, so the index
                // of the suspended sound picks its row.
                Control row = new SoundPanel().Controls[SoundManager.SoundScheme.Sounds.IndexOf(suspended)];
                row.Controls.OfType<TextBox>().Single().Text = server.Url + "suspended.wav";
                // The row's text box holds the sound's file, here the server URL, and ticking its
                // check box enables the sound.
                row.Controls.OfType<CheckBox>().Single().Checked = true;

                suspended.Play();

                Assert.True(server.WaitFor(1));
                Assert.Equal("/suspended.wav", server.Played.Single());
            }
            // Puts back the disabled state and the original file.
            suspended.Enabled = false;
            suspended.SoundFile = file;
        }

        [Fact]
        public void TheRaceCountdownPlaysEachTimerSoundOnceFromTheMarketsStartTime()
        {
            List<TimerSound> timers = SoundManager.TimerSounds;
            string[] files = timers.Select(t => t.SoundFile).ToArray();
            using (SoundServer server = new SoundServer())
            {
                foreach (TimerSound timer in timers)
                {
                    // Each timer's URL ends in its seconds value, so the recorded paths name which
                    // timers fired.
                    timer.SoundFile = server.Url + timer.Seconds;
                    timer.Enabled = true;
                }
                DateTime now = DateTime.Now;
                // The market's start time is 15.5 seconds after now.
                MarketSoundManager countdown = new MarketSoundManager(now.AddSeconds(15.5), now);

                countdown.PlaySounds(now.AddSeconds(6), 1);     // a delayed (in-play) market plays none
                Thread.Sleep(500);
                Assert.Empty(server.Played);
                countdown.PlaySounds(now.AddSeconds(6), 0);     // 9 s to go: the 10 and 9 second sounds
                Assert.True(server.WaitFor(2));
                // The extra wait lets any further, unwanted sound arrive before the exact list is
                // compared.
                Thread.Sleep(500);
                // Sorted as strings because the two sounds may be fetched in either order.
                Assert.Equal(new[] { "/10", "/9" }, server.Played.OrderBy(p => p).ToArray());
                countdown.PlaySounds(now.AddSeconds(20), 0);    // past the start: 8 and 0; 20 was behind the start of the count
                Assert.True(server.WaitFor(4));
                Thread.Sleep(500);

                // Still one request per sound: 10 and 9 are not played again, and the string sort
                // puts /10 before /8.
                Assert.Equal(new[] { "/0", "/10", "/8", "/9" }, server.Played.OrderBy(p => p).ToArray());
            }
            // Puts back each timer's file by index and disables it again.
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].SoundFile = files[i];
                timers[i].Enabled = false;
            }
        }

        [Fact]
        public void AColourSchemePickedFromTheMenuRecoloursAnOpenLadder()
        {
            StandardPallettesEnum current = Palette.CurrentPalette;
            Color header = Palette.Colour("Header Dark Shade");
            // A market is opened so that a ladder exists whose headers the palette change has to
            // reach.
            Ladders ladders = MarketControlManager.GetLadderControl(ControlsTests.OpenMarket(240000001));
            Func<Control, IEnumerable<Control>> all = null;
            // Declared null first so the lambda can call itself; it yields every descendant
            // control, depth first.
            all = c => c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(all(child)));
            BackStakeColumn back = all(ladders).OfType<BackStakeColumn>().First();
            Color before = back.Header.BackColor;
            ColourSchemeManager.ColourSchemeManagerMenu menu = new ColourSchemeManager.ColourSchemeManagerMenu();
            ContextMenuStrip main = new ContextMenuStrip();
            main.Items.Add(menu);
            // The strip is shown and the submenu opened so that its drop-down items exist to be
            // clicked.
            main.Show(Point.Empty);
            menu.ShowDropDown();

            menu.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Red").PerformClick();

            main.Close();
            Assert.Equal(StandardPallettesEnum.Red, ApplicationOptionsManager.ApplicationOptions.CurrentPalette.Value);
            Assert.NotEqual(header.ToArgb(), Palette.Colour("Header Dark Shade").ToArgb());
            // The open ladder's header must have changed to the palette's Back Header colour,
            // which shows the change reached live controls.
            Assert.NotEqual(before.ToArgb(), back.Header.BackColor.ToArgb());
            Assert.Equal(Palette.Colour("Back Header").ToArgb(), back.Header.BackColor.ToArgb());
            Palette.SetStandardPalette(current);
            ControlsTests.CloseMarkets();
        }

        /// <summary>The key check the odds control (key down) and the ladder (key press) make.</summary>
        private static bool Obeys(string window, string command, object key, params object[] modifiers)
        {
            // ShortCutManager is looked up by name in the assembly, so the test uses the program's
            // own comparison.
            Type manager = typeof(ShortCutCommand).Assembly.GetType("FenleVio.Forms.Shortcuts.ShortCutManager");
            object[] arguments = new object[] { window, command, key }.Concat(modifiers).ToArray();
            // compareShortCuts has overloads, and the one whose parameter count matches the
            // arguments is chosen: three for a KeyEventArgs, five for a KeyPressEventArgs with two
            // flags. It is invoked on null as a static method.
            return (bool)manager.GetMethods().Single(m => m.Name == "compareShortCuts" && m.GetParameters().Length == arguments.Length).Invoke(null, arguments);
        }

        [Fact]
        public void AKeyChangedInTheKeyManagerDrivesItsCommandAndTheOldKeyNoLonger()
        {
            ShortCutControl keys = new ShortCutControl();
            ComboBox windows = (ComboBox)keys.Controls.Find("windowsComboBox", true).Single();
            ListBox commands = (ListBox)keys.Controls.Find("commandListBox", true).Single();
            Control binding = keys.Controls.Find("bindingTextBox", true).Single();
            MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // Selects the window and command in the key manager's lists as a user would, then
            // sends the key to the binding box through its protected OnKeyDown.
            Action<string, string, Keys> press = (window, command, key) =>
            {
                windows.SelectedItem = windows.Items.OfType<ShortCutWindow>().Single(w => w.windowName == window);
                commands.SelectedItem = commands.Items.OfType<ShortCutCommand>().Single(c => c.commandName == command);
                keyDown.Invoke(binding, new object[] { new KeyEventArgs(key) });
            };
            try
            {
                press("OddsControl", "Revert", Keys.F2);
                press("LadderAndStakes", "Hedge", Keys.G);
                press("LadderAndStakes", "Stake", Keys.L);      // Liability's key: refused

                Assert.True(Obeys("OddsControl", "Revert", new KeyEventArgs(Keys.F2)));
                Assert.False(Obeys("OddsControl", "Revert", new KeyEventArgs(Keys.Escape)));
                // The same key with Shift held does not match a binding made without Shift.
                Assert.False(Obeys("OddsControl", "Revert", new KeyEventArgs(Keys.F2 | Keys.Shift)));
                // The ladder's key-press check compares the typed character, so the G binding is
                // matched by 'g'.
                Assert.True(Obeys("LadderAndStakes", "Hedge", new KeyPressEventArgs('g'), false, false));
                Assert.False(Obeys("LadderAndStakes", "Hedge", new KeyPressEventArgs('h'), false, false));
                // Stake keeps its earlier key because the L binding was refused.
                Assert.True(Obeys("LadderAndStakes", "Stake", new KeyPressEventArgs('s'), false, false));
            }
            finally
            {
                // Puts back Escape and H, the bindings the later tests here expect as defaults.
                Command("OddsControl", "Revert").commandBinding = Keys.Escape;
                Command("LadderAndStakes", "Hedge").commandBinding = Keys.H;
            }
        }

        [Fact]
        public void AKeyBoundWithShiftAndCtrlDrivesItsCommandWhenBothAreHeld()
        {
            ShortCutCommand revert = Command("OddsControl", "Revert");
            try
            {
                revert.commandBinding = Keys.F2;
                // Both modifiers must be held, and the match is exact, so adding Alt refuses it.
                revert.shift = revert.control = true;

                Assert.True(Obeys("OddsControl", "Revert", new KeyEventArgs(Keys.F2 | Keys.Shift | Keys.Control)));
                Assert.False(Obeys("OddsControl", "Revert", new KeyEventArgs(Keys.F2 | Keys.Shift | Keys.Control | Keys.Alt)));
            }
            finally
            {
                revert.commandBinding = Keys.Escape;
                revert.shift = revert.control = false;
            }
        }

        [Fact]
        public void AProfileSavedFromTheMenuBringsBackItsShortcutKeys()
        {
            ShortCutCommand hedge = Command("LadderAndStakes", "Hedge");
            // The profile is saved through the menu's text box, which is filled in and sent Enter
            // as a user naming a profile would.
            ProfileSchemeManager.SaveProfileMenu save = new ProfileSchemeManager.SaveProfileMenu();
            ContextMenuStrip main = new ContextMenuStrip();
            main.Items.Add(save);
            main.Show(Point.Empty);
            save.ShowDropDown();
            ToolStripTextBox name = save.DropDownItems.OfType<ToolStripTextBox>().Single();
            name.Text = "Keys Layout";
            PressEnter(name);
            main.Close();
            Assert.Contains("Keys Layout", ProfileSchemeManager.LayoutSchemes);

            // Changed after saving so that only the load can bring H back.
            hedge.commandBinding = Keys.G;
            ProfileSchemeManager.LoadScheme("Keys Layout");
            // Deleted once loaded, so the scheme does not stay behind for later runs.
            ProfileSchemeManager.DeleteScheme("Keys Layout");

            // Looked up afresh rather than read through hedge, so the check reads what the options
            // now hold.
            Assert.Equal(Keys.H, Command("LadderAndStakes", "Hedge").commandBinding);
        }

        [Fact]
        public void AProfileBringsBackEachTextPanelsOwnPlace()
        {
            MainInfoPanel panel = ControlsTests.MainPanel();
            // The hide flags of two text panels, set to opposite values so that a load which
            // swapped or merged them would fail.
            BOOL oco = panel.OcoInfoControl.DisplayOptions.HideMe, status = panel.MarketStauusControl.DisplayOptions.HideMe;
            bool ocoBefore = oco.Value, statusBefore = status.Value;
            oco.Value = true;
            status.Value = false;
            ProfileSchemeManager.SaveScheme("Panels Layout");
            oco.Value = false;
            status.Value = true;

            ProfileSchemeManager.LoadScheme("Panels Layout");
            ProfileSchemeManager.DeleteScheme("Panels Layout");

            Assert.Equal(new[] { true, false }, new[] { oco.Value, status.Value });
            oco.Value = ocoBefore;
            status.Value = statusBefore;
        }

        [Fact]
        public void AProfileBringsBackConfirmBetsIntoTheSettingTheMenuHolds()
        {
            ControlsTests.MainPanel();
            ApplicationOptions options = ApplicationOptionsManager.ApplicationOptions;
            EnhancedType<ApplicationOptions.ConfirmBetsEnum> confirm = options.Confirm_Bets;   // the Confirm Bets menu's
            ApplicationOptions.ConfirmBetsEnum before = confirm.Value;
            ProfileSchemeManager.SaveScheme("Confirm Layout");
            // Set to a different value so the load has something to undo.
            confirm.Value = before == ApplicationOptions.ConfirmBetsEnum.Off ? ApplicationOptions.ConfirmBetsEnum.On : ApplicationOptions.ConfirmBetsEnum.Off;

            ProfileSchemeManager.LoadScheme("Confirm Layout");
            ProfileSchemeManager.DeleteScheme("Confirm Layout");

            ApplicationOptions.ConfirmBetsEnum after = confirm.Value;
            // Checks that the load wrote into the existing object and did not replace it;
            // otherwise code holding the earlier reference would miss the loaded value.
            bool same = ReferenceEquals(confirm, options.Confirm_Bets);   // the one PlaceBet reads
            // Restores both references, in case the load did replace the object.
            confirm.Value = options.Confirm_Bets.Value = before;
            Assert.Equal(before, after);
            Assert.True(same);
        }

        [Fact]
        public void TheNavigatorsFreeTextEntryStillShowsTheBoxOnceAProfileIsLoaded()
        {
            NavigatorControl navigator = ControlsTests.MainPanel().NavigatorControl;
            // A save and load run first, so the menu entry is checked on a navigator whose options
            // came from a profile.
            ProfileSchemeManager.SaveScheme("Navigator Layout");
            ProfileSchemeManager.LoadScheme("Navigator Layout");
            ProfileSchemeManager.DeleteScheme("Navigator Layout");
            bool before = navigator.DisplayOptions.FreeTextSearchVisible.Value;
            ToolStripMenuItem entry = navigator.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Show Free Text Search");

            entry.PerformClick();

            // the option the navigator's layout reads for the box
            bool after = navigator.DisplayOptions.FreeTextSearchVisible.Value;
            // The second click puts the option back as it was.
            entry.PerformClick();
            Assert.Equal(!before, after);
        }

        [Fact]
        public void TheAPISettingsRowSetsThePollingIntervalAndTellsTheMarketsTasks()
        {
            APICallOption bets = ApplicationOptionsManager.APICallOptions.Bets;
            // Counts how often the options' Changed event fires while the interval is edited.
            int delay = bets.MinimumDelay.Value, told = 0;
            VoidEvent.VoidDelegate marketTasks = () => told++;
            ApplicationOptionsManager.APICallOptions.Changed.EventHandlers += marketTasks;
            // Finds the settings row whose label is the bets call's name; its first numeric box is
            // the minimum delay.
            NumericUpDown interval = new APISettingsPanel().Controls.OfType<APISettingsControl>().Single(c => c.Controls.OfType<Label>().Any(l => l.Text == bets.Name)).Controls.OfType<NumericUpDown>().First();

            interval.Value = 1234;

            // Unsubscribed before the asserts so that a failure cannot leave the counter attached.
            ApplicationOptionsManager.APICallOptions.Changed.EventHandlers -= marketTasks;
            Assert.Equal(1234, bets.MinimumDelay.Value);
            Assert.True(told > 0);
            // Restores the original delay.
            bets.MinimumDelay.Value = delay;
        }

        [Fact]
        public void ASharedProfileDownloadsByItsCodeUntilSharingStops()
        {
            // Sets the client id that sharing and downloading are keyed on; the same code is typed
            // into the download box below.
            SportsGlobalTask<object>.VendorClientId = "8007777";
            ProfileSchemeManager.SaveScheme("Shared Layout");
            // Shares the saved profiles, then deletes the local copy so that only the download can
            // bring it back.
            new ShareProfileMenuItem("Share Profile", false).PerformClick();
            ProfileSchemeManager.DeleteScheme("Shared Layout");

            ContextMenuStrip menu = new ContextMenuStrip();
            ToolStripMenuItem cloud = new ToolStripMenuItem("Cloud");
            menu.Items.Add(cloud);
            DownloadUserCloudMenuItem download = new DownloadUserCloudMenuItem("Download Profile");
            cloud.DropDownItems.Add(download);
            // The download menu's first item is its code box, which is filled in and sent Enter.
            ToolStripItem code = download.DropDownItems[0];
            code.Text = "8007777";
            PressEnter(code);

            Assert.Contains("Shared Layout", ProfileSchemeManager.LayoutSchemes);
            ProfileSchemeManager.DeleteScheme("Shared Layout");

            new ShareProfileMenuItem("Stop Sharing Profile", true).PerformClick();
            // Once sharing stops, the service returns no data for the hashed client id.
            Assert.Empty(new WebClient().DownloadData("https://www.settings-service.example/app/CloudDownloadNg.php?vendorClientId=" + frmLogin.GetDoubleMD5Hash_UTF8("8007777")));
        }

        [Fact]
        public void AHelpButtonOpensItsLinkInTheHelpWindow()
        {
            // LoginDefault marks the link the help window shows when it opens.
            DB_To_XML_Converter.HelpAndUsefulLinksData start = new DB_To_XML_Converter.HelpAndUsefulLinksData { Category = "Help", Name = "Getting Started", Link = "https://www.help.example/help/getting-started", LoginDefault = true };
            DB_To_XML_Converter.HelpAndUsefulLinksData sounds = new DB_To_XML_Converter.HelpAndUsefulLinksData { Category = "Control Help", Name = "Audio Alerts Manager", Link = "https://www.help.example/control-help/audio-alerts-manager" };
            frmLogin.Links.Rows.Add(start);
            frmLogin.Links.Rows.Add(sounds);
            using (frmLogin help = new frmLogin())
            {
                WebView2 browser = help.Controls.OfType<WebView2>().Single();
                // The window opens on the login-default link.
                Assert.Equal("https://www.help.example/help/getting-started", browser.Source.ToString());

                // what a window's help button sends for the panel it holds
                frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater("Control Help", new SoundPanel().HelpFile));

                Assert.Equal("https://www.help.example/control-help/audio-alerts-manager", browser.Source.ToString());
                help.Hide();
            }
            // The added rows are removed so the shared link table is left as it was found.
            frmLogin.Links.Rows.Remove(start);
            frmLogin.Links.Rows.Remove(sounds);
        }

        [Fact]
        public void EventIconsAreOfferedOnlyToAnAdminUserAndSetTheEventsIcon()
        {
            AllMarketsTreeView tree = new AllMarketsTreeView(null);
            EventNode meeting = new EventNode(new BetfairAPI.Betfair.Sports.Global.BFEvent { eventId = 32000001, eventName = "Millbrook 1st", eventTypeId = 7 }, tree.Nodes[0]);
            tree.Nodes.Add(meeting);
            EventsIconCategoryMenu icons = new EventsIconCategoryMenu(IconManager.IconCategoryTypes.Set_Icon);

            // SetMenu decides the menu's availability for the node, and a non-admin user gets no
            // icon menu.
            icons.SetMenu(meeting);
            Assert.False(icons.Available);
            // AdminUser is static, so it is reset in finally whatever the assert does.
            frmMain.AdminUser = true;
            try
            {
                icons.SetMenu(meeting);
                Assert.True(icons.Available);
            }
            finally
            {
                frmMain.AdminUser = false;
            }

            // A non-zero icon stores a row for the event; zero removes that row, so the later
            // lookup finds nothing.
            IconManager.SetEventIcon(32000001, 97, IconManager.IconCategoryTypes.Set_Icon);
            Assert.Equal(97, IconManager.m_event_icons_table.FindByEventId(32000001).Icon);
            IconManager.SetEventIcon(32000001, 0, IconManager.IconCategoryTypes.Set_Icon);
            Assert.Null(IconManager.m_event_icons_table.FindByEventId(32000001));
        }
    }
}
