/*
 * The second part of the unmatched SP bets control builds its context menu, which adds a Sort
 * submenu to the base bet-panel menu. Each sort entry stores its sort type in the control's
 * display options on click and takes the direction from the mouse button that opened it. SetMenu
 * then marks only the entry matching the current sort type, with an ascending or descending icon.
 * The Selection, Price entry is offered only when the options report category E.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using FenleVio;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public partial class UnmatchedSPBetsControl : BetsControl
    {
        /// <summary>
        /// Entry names become menu text: a double underscore turns into a comma and space, and a
        /// single underscore into a space, so Selection__Date_Placed shows as "Selection, Date
        /// Placed" before translation.
        /// </summary>
        public enum UnmatchedBetDisplayEnum
        {
            Selection__Date_Placed,
            Date_Placed,
            Selection__Price,
        }

        #region Sort Menu

        internal class UnmatchedBetsSortMenuItem : MainInfoPanel.InfoControl.PanelMenuItem
        {
            #region Fields
            /// <summary>
            /// Icon numbers are turned into strings to serve as image-list keys.
            /// </summary>
            public const int ASCENDING_ICON = 98;
            public const int DESCENDING_ICON = 97;
            private UnmatchedBetDisplayEnum SortType;
            /// <summary>
            /// Click carries no button, so the button is taken from the preceding mouse-down; a
            /// keyboard click keeps the last value, which starts as None.
            /// </summary>
            private MouseButtons LastClicked;
            #endregion Fields

            #region Methods
            public UnmatchedBetsSortMenuItem(UnmatchedBetDisplayEnum sortType, UnmatchedSPBetsControl control)
                : base(control, TranslationManager.Translate("Bet Control", sortType.ToString().Replace("__", ", ").Replace('_', ' ')))
            {
                SortType = sortType;
            }
            #endregion Methods

            #region Events
            protected override void OnMouseDown(MouseEventArgs e)
            {
                LastClicked = e.Button;
                base.OnMouseDown(e);
            }
            protected override void OnClick(EventArgs e)
            {
                UnmatchedSPBetsControl ctrl = (UnmatchedSPBetsControl)MenuObject;
                ctrl.DisplayOptions.SortType = SortType;
                // A right click stores true (ascending icon); a left click or any other button
                // stores false (descending icon).
                ctrl.DisplayOptions.SortDirection.Value = LastClicked == MouseButtons.Right;
                ctrl.Refresh();
                base.OnClick(e);
            }
            public override void SetMenu()
            {
                UnmatchedSPBetDisplayOptions disp = ((UnmatchedSPBetsControl)MenuObject).DisplayOptions;
                // Only the entry for the current sort type gets an icon; all the others are
                // cleared.
                if (disp.SortType == SortType)
                {
                    if (disp.SortDirection == true)
                        ImageKey = ASCENDING_ICON.ToString();
                    else
                        ImageKey = DESCENDING_ICON.ToString();
                }
                else
                    ImageKey = null;
            }
            #endregion Events
        }

        protected class UnmatchedBetsSortMenu : MainInfoPanel.InfoControl.PanelMenuItem
        {
            public UnmatchedBetsSortMenu(UnmatchedSPBetsControl control)
                : base(control, TranslationManager.Translate("Form Action", "Sort"))
            {
                DropDownItems.Add(new UnmatchedBetsSortMenuItem(UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Date_Placed, control));
                DropDownItems.Add(new UnmatchedBetsSortMenuItem(UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Selection__Date_Placed, control));
                // UnmatchedSPBetDisplayOptions reports L, so this entry is added only when a
                // derived options class returns E.
                if (control.DisplayOptions.BetCategoryType == BetCategoryTypeEnum.E)
                    DropDownItems.Add(new UnmatchedBetsSortMenuItem(UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Selection__Price, control));

                Image = IconManager.m_ImageList.Images["99"];
            }
        }
        #endregion 

        #region Back_Lay_Menu
        protected class UnmatchedSPBetsMenu : InfoControlBetPanelMenu
        {
            public UnmatchedSPBetsMenu(UnmatchedSPBetsControl ctrl)
                : base(ctrl, true, true)
            {
                // Added after the base menu's own items, so Sort comes last.
                Items.Add(new UnmatchedBetsSortMenu(ctrl));
            }
        }
        #endregion
    }
}
