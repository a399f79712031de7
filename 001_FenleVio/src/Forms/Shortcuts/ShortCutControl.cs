/*
 * A Windows Forms panel for viewing and rebinding keyboard shortcuts, grouped by the window they
 * apply to. On construction it merges the built-in default command sets into the shared
 * ApplicationOptionsManager.ShortCutWindowOptions list, then fills the window combo box from that
 * list. Choosing a window points the command list box at that window's commands. Choosing a
 * command shows its description and binding and moves focus to the binding text box. Key presses
 * there build a binding text, check it against the other commands in the same window, and write it
 * straight into the shared command object. The bound flag carries state from KeyDown to KeyUp, and
 * Restore Defaults swaps the shared list for fresh defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Forms.Shortcuts
{
    /// <summary>
    /// Commands are edited in place, so every change is made to the shared options objects and not
    /// to a copy held by this control.
    /// </summary>
    public class ShortCutControl : UserControl
    {
        /// <summary>
        /// WIDTH and HEIGHT set the control's size in InitializeComponent.
        /// </summary>
        public const int WIDTH = 511;
        public const int HEIGHT = 446;
        /// <summary>
        /// Set by KeyDown when the text box should keep what it shows, either a new binding or a
        /// restored one after a conflict; KeyUp clears the text when it is false.
        /// </summary>
        private bool bound;
        private IContainer components;
        private ComboBox windowsComboBox;
        private ListBox commandListBox;
        private TextBox bindingTextBox;
        private Button restoreButton;
        /// <summary>
        /// This is a Label, used to show the conflict message.
        /// </summary>
        private Label conflictTextBox;
        /// <summary>
        /// This is a Label, used to show the translated description of the selected command.
        /// </summary>
        private Label descriptionRichTextBox;

        /// <summary>
        /// InitializeComponent must run first because the later steps use the controls it creates.
        /// init runs before the combo box is filled so the merged defaults appear, and selecting
        /// index 0 there fires the handlers that fill the command list and description.
        /// </summary>
        public ShortCutControl()
        {
            this.InitializeComponent();
            this.init();
            this.initialiseWindowsComboBox();
            // The translated caption replaces the designer's fixed English text.
            this.restoreButton.Text = TranslationManager.Translate("ShortCuts", "Restore Defaults");
            SetColours();
            // Backgrounds are re-read from the palette whenever it changes.
            Palette.PaletteChanged.EventHandlers += SetColours;
        }

        /// <summary>
        /// Adds defaults to the saved options without overwriting saved bindings. A saved window
        /// with the same windowName gains only those default commands whose commandName it lacks; a
        /// default window with no saved match is added whole. For example, if a saved
        /// LadderAndStakes has no "Revert", that command is appended bound to Escape, while its
        /// saved "Hedge" keeps its own key. Names are matched by exact string equality.
        /// </summary>
        private void init()
        {
            List<ShortCutWindow> shortCutWindows = new List<ShortCutWindow>();
            shortCutWindows.Add(this.defaultLadderWindowCommands());
            shortCutWindows.Add(this.defaultOddsControlCommands());
            foreach (ShortCutWindow shortCutWindow2 in shortCutWindows)
            {
                // Stays true while no saved window has this name, meaning the whole default window
                // must be added.
                bool flag = true;
                foreach (ShortCutWindow shortCutWindow3 in ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows)
                {
                    if (shortCutWindow2.windowName == shortCutWindow3.windowName)
                    {
                        flag = false;
                        foreach (ShortCutCommand shortCutCommand2 in shortCutWindow2.commandListBoxItems)
                        {
                            // Stays true while the saved window lacks this command, meaning the
                            // default command must be appended.
                            bool flag2 = true;
                            foreach (ShortCutCommand shortCutCommand3 in shortCutWindow3.commandListBoxItems)
                            {
                                if (shortCutCommand2.commandName == shortCutCommand3.commandName)
                                {
                                    flag2 = false;
                                }
                            }
                            if (flag2)
                            {
                                shortCutWindow3.commandListBoxItems.Add(shortCutCommand2);
                            }
                        }
                    }
                }
                if (flag)
                {
                    ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows.Add(shortCutWindow2);
                }
                // The list is re-sorted after each default window is processed, so commands
                // appended at the end are moved into order.
                ApplicationOptionsManager.ShortCutWindowOptions.sortShortCutCommands();
            }
        }

        /// <summary>
        /// Restores the defaults. It replaces the shared window list with new default objects,
        /// which drops every custom binding and any saved window not among the defaults.
        /// </summary>
        private void initialiseDefaultWindowsComboBox()
        {
            // After Clear, setting SelectedIndex to 0 selects the first window again, which
            // rebinds the command list through windowsComboBox_SelectedIndexChanged.
            windowsComboBox.Items.Clear();
            List<ShortCutWindow> shortCutWindows = new List<ShortCutWindow>();
            shortCutWindows.Add(this.defaultLadderWindowCommands());
            shortCutWindows.Add(this.defaultOddsControlCommands());
            foreach (ShortCutWindow window in shortCutWindows)
            {
                windowsComboBox.Items.Add(window);
            }
            ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows = shortCutWindows;
            ApplicationOptionsManager.ShortCutWindowOptions.sortShortCutCommands();
            windowsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// SelectedIndex 0 needs at least one window in the list; init has already made sure both
        /// default window names are present.
        /// </summary>
        private void initialiseWindowsComboBox()
        {
            foreach (ShortCutWindow window in ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows)
            {
                windowsComboBox.Items.Add(window);
            }
            windowsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Builds the default LadderAndStakes commands. Each market-wide variant uses the same key
        /// as its per-ladder command and differs only in the first boolean flag passed to the
        /// constructor.
        /// </summary>
        private ShortCutWindow defaultLadderWindowCommands()
        {
            ShortCutWindow shortCutWindow = new ShortCutWindow("LadderAndStakes");
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Sort", "Sorts the market", Keys.Space, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Hedge", "Hedges the current ladder", Keys.H, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Hedge Market", "Hedges the entire market", Keys.H, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Stake", "Sets stake mode for the current ladder", Keys.S, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Stake Market", "Sets stake mode for all ladders", Keys.S, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Liability", "Sets liability mode for the current ladder", Keys.L, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Liability Market", "Sets liability mode for all ladders", Keys.L, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Tick", "Sets tick profit mode for the current ladder", Keys.T, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Tick Market", "Sets tick profit mode for all ladders", Keys.T, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Book", "Sets book profit mode for the current ladder", Keys.B, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Book Market", "Sets book profit mode for all ladders", Keys.B, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Payout", "Sets Payout mode for the current ladder", Keys.P, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Payout Market", "Sets Payout mode for all ladders", Keys.P, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Exposure", "Sets Exposure mode for the current ladder", Keys.E, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Exposure Market", "Sets Exposure mode for all ladders", Keys.E, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Centre All Ladders", "Centres all ladders", Keys.Return, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Bets", "Cancels all bets for the current ladder", Keys.X, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Bets Market", "Cancels all bets on the market", Keys.X, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Lay Bets", "Cancels all lay bets for the current ladder", Keys.Z, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Lay Bets Market", "Cancels all lay bets on the market", Keys.Z, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Back Bets", "Cancels all back bets for the current ladder", Keys.C, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Cancel All Back Bets Market", "Cancels all back bets on the market", Keys.C, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Net Stake Select", "Selects NET Stake for the current ladder", Keys.N, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Stake Restore", "Restores the last stake to the current ladder prior to NET Stake selection.", Keys.R, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Default Stake", "Default Stakes", Keys.D, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Revert", "Revert typed changes", Keys.Escape, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Increase stake", "Changes the value in the stake box of the current ladder to the next item up on your staking list.", Keys.Up, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Increase stakes", "Changes the value in the stake box of the all ladders to the next item up on your staking list.", Keys.Up, true, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Decrease stake", "Changes the value in the stake box of the current ladder to the next item down on your staking list.", Keys.Down, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Decrease stakes", "Changes the value in the stake box of the all ladders to the next item down on your staking list.", Keys.Down, true, false, false));
            return shortCutWindow;
        }

        /// <summary>
        /// OddsControl reuses Escape, Up and Down from the ladder window. This is allowed because
        /// conflicts are checked only within one window.
        /// </summary>
        private ShortCutWindow defaultOddsControlCommands()
        {
            ShortCutWindow shortCutWindow = new ShortCutWindow("OddsControl");
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Revert", "Revert typed changes", Keys.Escape, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Increase", "Increase odds", Keys.Up, false, false, false));
            shortCutWindow.commandListBoxItems.Add(new ShortCutCommand("Decrease", "Decrease odds", Keys.Down, false, false, false));
            return shortCutWindow;
        }

        private void restoreButton_Click(object sender, EventArgs e)
        {
            // Nothing is reset unless the user confirms with OK.
            if (OnTopMessageBox.Show(TranslationManager.Translate("ShortCuts", "This will reset all shortcuts back to default settings."), TranslationManager.Translate("ShortCuts", "Are you sure?"), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                this.initialiseDefaultWindowsComboBox();
            }
        }

        /// <summary>
        /// Captures a new binding for the selected command. Digits, comma, period, decimal point,
        /// Delete and Backspace are refused: the text is left blank and bound stays false. Modifier
        /// names are prefixed in the fixed order SHIFT, CTRL, ALT. Pressing a modifier key on its
        /// own shows only the prefix, and KeyUp then clears it.
        /// </summary>
        private void bindingTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Each key press starts from an empty text and an unbound state.
            this.bindingTextBox.Text = "";
            bound = false;
            if (e.KeyCode == Keys.Oemcomma || e.KeyCode == Keys.OemPeriod || e.KeyCode == Keys.Decimal || ((e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)))
            {
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                e.SuppressKeyPress = true;
                return;
            }
            if (e.Shift)
            {
                bindingTextBox.Text = "SHIFT+";
            }
            if (e.Control)
            {
                bindingTextBox.Text += "CTRL+";
            }
            if (e.Alt)
            {
                bindingTextBox.Text += "ALT+";
            }
            // When the key pressed is itself a modifier, the method stops here, so nothing is
            // checked or stored until a non-modifier key arrives.
            if ((e.Shift || e.Control || e.Alt) && (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu)) return;
            var shortCutCommand = commandListBox.SelectedItem as ShortCutCommand;
            var shortCutWindow = (ShortCutWindow)windowsComboBox.SelectedItem;
            // A conflict means another command in this window has the same key and the same shift,
            // control and alt states. For example, with "Stake" (S) selected, pressing plain H
            // matches "Hedge", so the label turns red and the text reverts to S.
            foreach (ShortCutCommand shortCutCommand2 in shortCutWindow.commandListBoxItems)
            {
                if (shortCutCommand.commandName != shortCutCommand2.commandName && shortCutCommand2.commandBinding.Equals(e.KeyCode) && shortCutCommand2.shift == e.Shift && shortCutCommand2.control == e.Control && shortCutCommand2.alt == e.Alt)
                {
                    this.conflictTextBox.Text = TranslationManager.Translate("ShortCuts", "Conflict detected with") + " " + TranslationManager.Translate("ShortCuts", shortCutCommand2.commandName);
                    this.conflictTextBox.ForeColor = Color.Red;
                    // Shows the selected command's existing binding again, and setting bound keeps
                    // this text on KeyUp.
                    this.bindingTextBox.Text = shortCutCommand.KeysAsString();
                    e.SuppressKeyPress = true;
                    bound = true;
                    return;
                }
            }
            // The key name follows any prefix, so Ctrl+F5 shows "CTRL+F5".
            this.bindingTextBox.Text += e.KeyCode.ToString();
            e.SuppressKeyPress = true;
            if (shortCutCommand != null)
            {
                this.conflictTextBox.Text = "";
                shortCutCommand.commandBinding = e.KeyCode;
                shortCutCommand.shift = e.Shift;
                shortCutCommand.control = e.Control;
                shortCutCommand.alt = e.Alt;
                bound = true;
                // ResetBindings tells the list box to redraw, so the new binding appears in its
                // row.
                shortCutWindow.commandListBoxItems.ResetBindings();
            }
        }

        /// <summary>
        /// Clears a prefix-only or refused entry when the key is released.
        /// </summary>
        private void bindingTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (!bound)
            {
                this.bindingTextBox.Text = "";
            }
        }

        private void windowsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var shortCutWindow = (ShortCutWindow)windowsComboBox.SelectedItem;
            // The list box is bound directly to the window's command collection, so later edits
            // and resets show through it.
            commandListBox.DataSource = shortCutWindow.commandListBoxItems;
            // Selecting the first command fires commandListBox_SelectedIndexChanged, which fills
            // in the description and binding.
            commandListBox.SelectedIndex = 0;
            conflictTextBox.Text = "";
        }

        private void commandListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShortCutCommand shortCutCommand = this.commandListBox.SelectedItem as ShortCutCommand;
            // The description text is used as the key for translation.
            this.descriptionRichTextBox.Text = TranslationManager.Translate("ShortCuts", shortCutCommand.commandDescription);
            this.bindingTextBox.Text = shortCutCommand.KeysAsString();
            this.conflictTextBox.Text = "";
            // Moving focus here means the next key pressed is taken as the new binding.
            this.bindingTextBox.Focus();
        }

        /// <summary>
        /// The list box is owner-drawn with a fixed row height. Each row shows the translated
        /// command name at the left edge and its binding 250 pixels to the right.
        /// </summary>
        private void commandListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            int index = e.Index;
            ShortCutCommand shortCutCommand = (ShortCutCommand)commandListBox.Items[index];
            // A selected row is drawn white on dark blue and any other row black on white; these
            // colours come from code, not from the palette.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                using (Brush brush = new SolidBrush(Color.DarkBlue))
                {
                    using (Brush brush2 = new SolidBrush(Color.White))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                        e.Graphics.DrawString(TranslationManager.Translate("ShortCuts", shortCutCommand.commandName), this.commandListBox.Font, brush2, (float)e.Bounds.Left, (float)e.Bounds.Top);
                        e.Graphics.DrawString(shortCutCommand.KeysAsString(), this.commandListBox.Font, brush2, (float)(e.Bounds.Left + 250), (float)e.Bounds.Top);
                        return;
                    }
                }
            }
            using (Brush brush3 = new SolidBrush(Color.Black))
            {
                using (Brush brush4 = new SolidBrush(Color.White))
                {
                    e.Graphics.FillRectangle(brush4, e.Bounds);
                    e.Graphics.DrawString(TranslationManager.Translate("ShortCuts", shortCutCommand.commandName), this.commandListBox.Font, brush3, (float)e.Bounds.Left, (float)e.Bounds.Top);
                    e.Graphics.DrawString(shortCutCommand.KeysAsString(), this.commandListBox.Font, brush3, (float)(e.Bounds.Left + 250), (float)e.Bounds.Top);
                }
            }
        }
        /// <summary>
        /// Only the control's own background follows the palette entry; the list rows keep their
        /// drawn colours.
        /// </summary>
        private void SetColours()
        {
            BackColor = Palette.Colour("Control Back Color");
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was created and the call comes from Dispose
            // rather than a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the layout from top to bottom: the window selector and restore button, the
        /// command list, the description, then the binding box beside the conflict label. It also
        /// wires up the event handlers used above. The combo box is DropDownList, so the user can
        /// pick a window but cannot type one.
        /// </summary>
        private void InitializeComponent()
        {
            this.windowsComboBox = new ComboBox();
            this.commandListBox = new ListBox();
            this.bindingTextBox = new TextBox();
            this.restoreButton = new Button();
            this.conflictTextBox = new Label();
            this.descriptionRichTextBox = new Label();
            this.SuspendLayout();
            // 
            // windowsComboBox
            // 
            this.windowsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.windowsComboBox.FormattingEnabled = true;
            this.windowsComboBox.Location = new Point(4, 4);
            this.windowsComboBox.Name = "windowsComboBox";
            this.windowsComboBox.Size = new Size(246, 21);
            this.windowsComboBox.TabIndex = 0;
            this.windowsComboBox.SelectedIndexChanged += new EventHandler(this.windowsComboBox_SelectedIndexChanged);
            // 
            // commandListBox
            // 
            this.commandListBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.commandListBox.FormattingEnabled = true;
            this.commandListBox.Location = new Point(4, 30);
            this.commandListBox.Name = "commandListBox";
            this.commandListBox.Size = new Size(501, 342);
            this.commandListBox.TabIndex = 2;
            this.commandListBox.DrawItem += new DrawItemEventHandler(this.commandListBox_DrawItem);
            this.commandListBox.SelectedIndexChanged += new EventHandler(this.commandListBox_SelectedIndexChanged);
            // 
            // bindingTextBox
            // 
            this.bindingTextBox.Location = new Point(4, 420);
            this.bindingTextBox.Name = "bindingTextBox";
            this.bindingTextBox.Size = new Size(203, 20);
            this.bindingTextBox.TabIndex = 8;
            this.bindingTextBox.KeyDown += new KeyEventHandler(this.bindingTextBox_KeyDown);
            this.bindingTextBox.KeyUp += new KeyEventHandler(this.bindingTextBox_KeyUp);
            // 
            // restoreButton
            // 
            this.restoreButton.Location = new Point(299, 4);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new Size(206, 23);
            this.restoreButton.TabIndex = 11;
            this.restoreButton.Text = "Restore Defaults";
            this.restoreButton.UseVisualStyleBackColor = true;
            this.restoreButton.Click += new EventHandler(this.restoreButton_Click);
            // 
            // conflictTextBox
            // 
            this.conflictTextBox.Location = new Point(213, 420);
            this.conflictTextBox.Name = "conflictTextBox";
            this.conflictTextBox.Size = new Size(292, 23);
            this.conflictTextBox.TabIndex = 12;
            // 
            // descriptionRichTextBox
            // 
            this.descriptionRichTextBox.Location = new Point(4, 377);
            this.descriptionRichTextBox.Name = "descriptionRichTextBox";
            this.descriptionRichTextBox.Size = new Size(501, 36);
            this.descriptionRichTextBox.TabIndex = 13;
            // 
            // ShortCutControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightGray;
            this.Controls.Add(this.descriptionRichTextBox);
            this.Controls.Add(this.conflictTextBox);
            this.Controls.Add(this.restoreButton);
            this.Controls.Add(this.bindingTextBox);
            this.Controls.Add(this.commandListBox);
            this.Controls.Add(this.windowsComboBox);
            this.Name = "ShortCutControl";
            this.Size = new Size(WIDTH, HEIGHT);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
