/*
 * Sort settings for a market's selection list: which key to sort by and in which direction, plus
 * the right-click menu that changes them. Each market gets its own copy through the two-argument
 * constructor, which ties the copy to that market. The per-market copy is what the menu items
 * edit. A click sets the type and direction, then raises the static PreSelectionSwitch event, the
 * instance Sort event and PostSelectionSwitch, in that order. Finally it copies the choice back
 * into the application-wide options.
 */
using FenleVio.CoreDataTypes;
using Newtonsoft.Json;
using System;

namespace FenleVio.Options
{
    public class SelectionSortOptions : ObjectOptions<SelectionSortOptions>
    {
        protected override SelectionSortOptions NewObjectOptions()
        {
            return new SelectionSortOptions();
        }

        /// <summary>
        /// Copies only the sort type and direction from obj into this instance's existing
        /// EnhancedType holders; Market and the Sort event are left untouched.
        /// </summary>
        protected override void SetObject(object obj)
        {
            SelectionSortOptions so = obj as SelectionSortOptions;
            SortType.Value = so.SortType.Value;
            SortDirection.Value = so.SortDirection.Value;
        }

        public enum SelectionSortTypeEnum
        {
            Alphabetical,
            Betfair,
            Price,
            Volume,
            Stall_Number,
            Saddlecloth_Number,
        }

        public enum SortDirectionEnum
        {
            Ascending,
            Descending
        }

        /// <summary>
        /// Raised by a menu click after the new type and direction are set, so handlers read the
        /// updated values.
        /// </summary>
        public readonly VoidEvent Sort = new VoidEvent();

        /// <summary>
        /// Defaults are the Betfair order, ascending, for instances built without an original to
        /// copy.
        /// </summary>
        public EnhancedType<SelectionSortTypeEnum> SortType = new EnhancedType<SelectionSortTypeEnum>(SelectionSortTypeEnum.Betfair);
        public EnhancedType<SortDirectionEnum> SortDirection = new EnhancedType<SortDirectionEnum>(SortDirectionEnum.Ascending);

        public SelectionSortOptions()
        {
        }

        public readonly CoreDataTypes.Market Market;

        /// <summary>
        /// Per-market copy: takes the values of original at this moment and gets its own fresh Sort
        /// event, so handlers attached to original are not carried over.
        /// </summary>
        public SelectionSortOptions(SelectionSortOptions original, CoreDataTypes.Market market)
        {
            SortType.Value = original.SortType.Value;
            SortDirection.Value = original.SortDirection.Value;
            Market = market;
        }

        /// <summary>
        /// Static, so one pair of events serves every instance; they fire just before and just
        /// after Sort, with the Market of the options being sorted, which is null for instances
        /// built without one.
        /// </summary>
        public static readonly VoidEventWithParam<CoreDataTypes.Market>
            PreSelectionSwitch = new VoidEventWithParam<CoreDataTypes.Market>(),
            PostSelectionSwitch = new VoidEventWithParam<CoreDataTypes.Market>();

        public class Selections_Sort_Menu : FenleVioToolStripMenuItem<SelectionSortOptions>
        {
            System.Windows.Forms.Control ctrl;

            public Selections_Sort_Menu(SelectionSortOptions options, string text, System.Windows.Forms.Control ctrl) : base(options, text, ctrl)
            {
                this.ctrl = ctrl;
                ImageKey = "99";

                // Placeholder entry so the item has a drop-down to open; it is replaced by the
                // real entries the first time the drop-down is shown.
                this.DropDownItems.Add("");
            }

            bool menuItemsSet = false;

            protected override void OnDropDownShow(EventArgs e)
            {
                PoplulateItems();
                base.OnDropDownShow(e);
            }

            /// <summary>
            /// Builds the six sort entries once, guarded by menuItemsSet. Later openings reuse
            /// them, and each entry works out its own state when SetMenu runs.
            /// </summary>
            protected void PoplulateItems()
            {
                if (menuItemsSet)
                    return;

                this.DropDownItems.Clear();

                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Betfair, MenuObject, ctrl));
                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Price, MenuObject, ctrl));
                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Alphabetical, MenuObject, ctrl));
                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Volume, MenuObject, ctrl));
                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Saddlecloth_Number, MenuObject, ctrl));
                this.DropDownItems.Add(new Selections_Sort_MenuItem(SelectionSortTypeEnum.Stall_Number, MenuObject, ctrl));

                menuItemsSet = true;
            }
        }

        class Selections_Sort_MenuItem : FenleVioToolStripMenuItem<SelectionSortOptions>
        {
            const int ASCENDING_ICON = 98,
                      DESCENDING_ICON = 97;

            SelectionSortTypeEnum SelectionSortType;
            public Selections_Sort_MenuItem(SelectionSortTypeEnum sortType, SelectionSortOptions options, System.Windows.Forms.Control ctrl) : base(options,
                TranslationManager.Translate("Market Control", sortType.ToString().Replace('_', ' ')),
                ctrl)
            {
                SelectionSortType = sortType;
            }

            /// <summary>
            /// When the control serves a market, the entry hides itself if that market or its
            /// display manager is missing. Otherwise it switches to that market's options. Only the
            /// entry matching the current sort type shows the ascending or descending icon.
            /// </summary>
            public override void SetMenu()
            {
                if (MenuControl is IMarketSuscriber)
                {
                    if ((MenuControl as IMarketSuscriber).Market == null || (MenuControl as IMarketSuscriber).Market.selectionDisplayManager == null)
                    {
                        this.Visible = false;
                    }
                    else
                    {
                        MenuObject = (MenuControl as IMarketSuscriber).Market.selectionDisplayManager.SelectionSortOptions;
                        this.Visible = true;
                    }
                }

                if (MenuObject.SortType == SelectionSortType)
                {
                    if (MenuObject.SortDirection == SortDirectionEnum.Ascending)
                        this.Image = CoreDataTypes.IconManager.m_ImageList.Images[ASCENDING_ICON + ""];
                    else
                        this.Image = CoreDataTypes.IconManager.m_ImageList.Images[DESCENDING_ICON + ""];
                }
                else
                    this.Image = null;
            }

            /// <summary>
            /// A right-click sorts descending and any other button ascending. Choosing Price with a
            /// right-click sets Price and Descending, runs the three events, then saves Price and
            /// Descending as the application-wide choice.
            /// </summary>
            protected override void OnClick(EventArgs e)
            {
                if (MenuControl is IMarketSuscriber)
                    MenuObject = (MenuControl as IMarketSuscriber).Market.selectionDisplayManager.SelectionSortOptions;

                MenuObject.SortType.Value = SelectionSortType;
                MenuObject.SortDirection.Value =
                    LastMouseButton == System.Windows.Forms.MouseButtons.Right ? SelectionSortOptions.SortDirectionEnum.Descending : SelectionSortOptions.SortDirectionEnum.Ascending;

                SelectionSortOptions.PreSelectionSwitch.TriggerEvent(MenuObject.Market);
                MenuObject.Sort.TriggerEvent();
                SelectionSortOptions.PostSelectionSwitch.TriggerEvent(MenuObject.Market);

                ApplicationOptionsManager.SelectionSortOptions.SortType.Value = MenuObject.SortType.Value;
                ApplicationOptionsManager.SelectionSortOptions.SortDirection.Value = MenuObject.SortDirection.Value;

                base.OnClick(e);
            }

            /// <summary>
            /// Drops the references to the options and control after the base disposal so a
            /// disposed entry holds on to neither.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                menuData.Data = null;
                menuData.Control = null;
                MenuObject = null;
            }
        }
    }
}
