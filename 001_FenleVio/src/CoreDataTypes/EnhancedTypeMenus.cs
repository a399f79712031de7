/*
 * Builds WinForms menu items bound to shared EnhancedType or BOOL values. A click writes a choice
 * into the bound value, or toggles a BOOL, and then lets the base item refresh its control and the
 * toolbars. SetMenu pulls the current value back into check marks, labels, enabled state and
 * icons, and the base SetMenu repeats this for child items. Submenus make one child per choice,
 * from explicit arrays, numeric ranges or enum values, and subclasses override GetMenuItem to
 * change how each label is formatted. Colour menus show fixed colour swatches plus an item that
 * opens a ColorDialog.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using BetLayoutTypeEnum = FenleVio.Controls.LayoutManager.BetLayoutTypeEnum;

namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Shows a BOOL as a check mark, optionally with separate checked and unchecked icons; a click
    /// toggles the value.
    /// </summary>
    public class EnhancedTypeBoolMenuItem : FenleVioToolStripMenuItem<BOOL>
	{
		private readonly string ImageKeyChecked;
		private readonly string ImageKeyUnChecked;
        /// <summary>
        /// Only the reverseCheck constructor sets this; when true the item is checked while the
        /// value is false.
        /// </summary>
        private bool ReverseCheck = false;
		/// <summary>
		/// Only this constructor calls SetMenu at once; the others leave the check state unset
		/// until a later SetMenu.
		/// </summary>
		public EnhancedTypeBoolMenuItem(BOOL value, string text) : base(value, text, null)
		{
            SetMenu();
		}

		public EnhancedTypeBoolMenuItem(BOOL value, string text, string imageKeyChecked, string imageKeyUnChecked)
			: base(value, text, null)
		{
			ImageKeyChecked = imageKeyChecked;
			ImageKeyUnChecked = imageKeyUnChecked;
		}
		public EnhancedTypeBoolMenuItem(BOOL value, string text, string imageKeyChecked, string imageKeyUnChecked, Control control)
			: base(value, text, control)
		{
			ImageKeyChecked = imageKeyChecked;
			ImageKeyUnChecked = imageKeyUnChecked;
		}

		/// <summary>
		/// Chains through this(...) so the image keys are stored before ReverseCheck.
		/// </summary>
		public EnhancedTypeBoolMenuItem(BOOL value, string text, string imageKeyChecked, string imageKeyUnChecked, bool reverseCheck)
			: this(value, text, imageKeyChecked, imageKeyUnChecked)
        {
            ReverseCheck = reverseCheck;
        }

		public EnhancedTypeBoolMenuItem(Control ctrl, string text, BOOL value) : base(value, text, ctrl)
		{

		}

		public EnhancedTypeBoolMenuItem(Control ctrl, string text, BOOL value, string imageKeyChecked, string imageKeyUnChecked)
			: base(value, text, ctrl)
		{
			ImageKeyChecked = imageKeyChecked;
			ImageKeyUnChecked = imageKeyUnChecked;
		}

		/// <summary>
		/// Hook for subclasses: returning true ends SetMenu after the check mark and image key are
		/// set, so the base refresh (control visibility, child items, Image lookup) is skipped.
		/// </summary>
		public virtual bool SetMenuOnce() {
			return false;
		}

		/// <summary>
		/// The image key is chosen after any reversal, so it follows what is shown and not the raw
		/// value; it changes only when a checked key is given.
		/// </summary>
		public override void SetMenu()
		{
			Checked = MenuObject.Value;
			if (ReverseCheck)
				Checked = !Checked;
			if (ImageKeyChecked!="" && ImageKeyChecked!=null)
			ImageKey = Checked ? ImageKeyChecked : ImageKeyUnChecked;
			if (SetMenuOnce()) return;
			base.SetMenu();
		}
		/// <summary>
		/// Toggles before base.OnClick so that the control refresh and the toolbar refresh
		/// triggered there see the new value.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			MenuObject.Toggle();
			base.OnClick(e);
			
		}
	}
    /// <summary>
    /// A BOOL item that never shows a check mark; clicks still toggle the value.
    /// </summary>
    public class TriggerMenuItem : EnhancedTypeBoolMenuItem
    {
        public TriggerMenuItem(BOOL value, string text) : base(value, text)
        {
        }

        public TriggerMenuItem(BOOL value, string text, Control ctrl) : base(ctrl, text, value)
        {
        }


        public TriggerMenuItem(BOOL value, string text, string imageKey):this(value, text)
        {
            ImageKey = imageKey;
        }

        public override void SetMenu()
        {
            base.SetMenu();
            // Cleared after base.SetMenu, so the image key is still picked from the real value
            // before the check is removed.
            Checked = false;
        }


    }
	/// <summary>
	/// Submenu whose children each write one fixed choice into the shared EnhancedType; the child
	/// for the current value is checked and disabled.
	/// </summary>
	public abstract class EnhancedTypeSubMenu<T> : FenleVioToolStripMenuItem<EnhancedType<T>>
	{
        /// <summary>
        /// Called once per choice by MenuItems; subclasses return a MenuItem subclass to change
        /// only the label text.
        /// </summary>
        protected virtual MenuItem<T> GetMenuItem(T value)
        {
            return new MenuItem<T>(value);
        }
		private System.Collections.Generic.List<MenuItem<T>> MenuItems(T[] ChoiceItems)
		{
			System.Collections.Generic.List<MenuItem<T>> list = new System.Collections.Generic.List<MenuItem<T>>();
			foreach (T value in ChoiceItems)
			{
                list.Add(GetMenuItem(value));
				
			}
			return list;
		}
		/// <summary>
		/// A null ChoiceItems adds no children here, and EnhancedTypeEnumSubMenu relies on that;
		/// the constructor that takes a control does not check for null.
		/// </summary>
		public EnhancedTypeSubMenu(EnhancedType<T> DataItem, T[] ChoiceItems, string Text) : base(DataItem, Text,null)
		{
            if (ChoiceItems != null)
            foreach (var item in MenuItems(ChoiceItems))
			{
				DropDownItems.Add(new EnhancedTypeMenuItem<T>(DataItem, item));
			}
		}
		public EnhancedTypeSubMenu(EnhancedType<T> DataItem, T[] ChoiceItems, string Text,Control ctrl) : base(DataItem,Text,ctrl)
		{
			foreach (var item in MenuItems(ChoiceItems))
			{
                DropDownItems.Add(new EnhancedTypeMenuItem<T>(DataItem, item,ctrl));
				
			}
		}
		/// <summary>
		/// One choice inside the submenu, bound to the same EnhancedType as its parent.
		/// </summary>
		public class EnhancedTypeMenuItem<TT> : FenleVioToolStripMenuItem<EnhancedType<TT>>
		{
			public readonly MenuItem<TT> MenuItem;
			public string TranslationCategory = "Enhanced Menu";
			
			public EnhancedTypeMenuItem(EnhancedType<TT> Data, MenuItem<TT> menuItem) : base(Data, menuItem.Text,null)
			{
                MenuItem = menuItem;
			}
			public EnhancedTypeMenuItem(EnhancedType<TT> Data, MenuItem<TT> menuItem,string translationCategory): base(Data, menuItem.Text, null)
			{
                MenuItem = menuItem;
                TranslationCategory = translationCategory;
			}
			public EnhancedTypeMenuItem(EnhancedType<TT> Data, MenuItem<TT> menuItem, Control ctrl) : base(Data, menuItem.Text, ctrl)
			{
                MenuItem = menuItem;
			}

            /// <summary>
            /// When false the item is never checked, so it also stays enabled.
            /// </summary>
            public bool CheckIfMatched = true;

			/// <summary>
			/// The text is retranslated from MenuItem.Text on every refresh. Enabled is set after
			/// base.SetMenu, overriding the control-based value there, so the current choice cannot
			/// be clicked again.
			/// </summary>
			public override void SetMenu()
			{
                Checked = CheckIfMatched && MenuObject.Equals(MenuItem.Data);
				Text = TranslationManager.Translate(TranslationCategory, MenuItem.Text.Replace('_', ' '));
				base.SetMenu();
				Enabled = !Checked;
			}

			/// <summary>
			/// The value is stored before base.OnClick so that the refreshes triggered there see
			/// the new choice.
			/// </summary>
			protected override void OnClick(EventArgs e)
			{
                MenuObject.Value = MenuItem.Data;
				base.OnClick(e);
			}
		}
		
		public class MenuItem<TT>
		{
			public readonly TT Data;
			/// <summary>
			/// A double underscore becomes " / " before single underscores become spaces, so
			/// "A__B_C" gives "A / B C"; the other order would turn "__" into two spaces.
			/// </summary>
			public virtual string Text => Data.ToString().Replace("__", " / ").Replace("_", " ");
			public MenuItem(TT data)
			{
				Data = data;
			}
		}
	}
	
	public class EnhancedTypeIntSubMenu : EnhancedTypeSubMenu<int>
	{
		/// <summary>
		/// Swaps reversed bounds, then makes (to - from) / step + 1 values using integer division.
		/// For example, from 10 to 1 with step 4 becomes 1..10, and 9 / 4 + 1 = 3 values: 1, 5, 9.
		/// The upper bound is included only when the span is a multiple of step, and a step of 0
		/// throws DivideByZeroException.
		/// </summary>
		private static int[] ItemList(int from, int to,int step)
		{
			if (to < from)
			{
				var tmp = to;
				to = from;
				from = tmp;
			}
			var a = new int[(to - from)/step+1];
			for(int i=0;i<a.Length;i++)
			{
				a[i] = (from + (i*step));
			}
			return a;
		}
		/// <summary>
		/// These overloads use a step of 1, so every integer between the bounds becomes a choice.
		/// </summary>
		public EnhancedTypeIntSubMenu(EnhancedType<int> data, string Text, int from, int to, Control ctrl) : base(data, ItemList(from, to,1), Text, ctrl)
        {
        }
        public EnhancedTypeIntSubMenu(EnhancedType<int> data, string Text, int from, int to, Control ctrl,string imageKey) : base(data, ItemList(from, to, 1), Text, ctrl)
        {
            this.ImageKey = imageKey;
        }

        public EnhancedTypeIntSubMenu(EnhancedType<int> data, string Text, int from, int to,int step, Control ctrl) : base(data, ItemList(from, to,step), Text, ctrl)
		{
		}
        public EnhancedTypeIntSubMenu(EnhancedType<int> data, string Text, int from, int to, int step, Control ctrl,string imageKey) : base(data, ItemList(from, to, step), Text, ctrl)
        {
            this.ImageKey = imageKey;
        }


    }
    public class EnhancedTypeDoubleSubMenu : EnhancedTypeSubMenu<double>
    {
        /// <summary>
        /// Same scheme as the int version, but the count is truncated by the cast. From 0 to 1 with
        /// step 0.25 gives 5 values: 0, 0.25, 0.5, 0.75, 1. Each value is from + i * step, not a
        /// running sum.
        /// </summary>
        private static double[] ItemList(double from, double to,double step)
        {
            if (to < from)
            {
                var tmp = to;
                to = from;
                from = tmp;
            }
            var a = new double[(int)((to - from) / step + 1)];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = (from + (i * step));
            }
            return a;
        }
        /// <summary>
        /// The step defaults to 1 here.
        /// </summary>
        public EnhancedTypeDoubleSubMenu(EnhancedType<double> data, string Text, double from, double to, Control ctrl) : base(data, ItemList(from, to,1), Text, ctrl)
		{

		}
        public EnhancedTypeDoubleSubMenu(EnhancedType<double> data, string Text, double from, double to,double step, Control ctrl) : base(data, ItemList(from, to, step), Text, ctrl)
        {

        }
        public EnhancedTypeDoubleSubMenu(EnhancedType<double> data, string Text, double from, double to, double step, Control ctrl, string imageKey) : base(data, ItemList(from, to, step), Text, ctrl)
        {
            this.ImageKey = imageKey;
        }

    }
    public class EnhancedTypeFloatSubMenu : EnhancedTypeSubMenu<float>
    {
        /// <summary>
        /// Float version of the same range builder: bounds are swapped if reversed and the count is
        /// cast to int.
        /// </summary>
        private static float[] ItemList(float from, float to, float step)
        {
            if (to < from)
            {
                var tmp = to;
                to = from;
                from = tmp;
            }
            var a = new float[(int)((to - from) / step + 1)];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = (from + (i * step));
            }
            return a;
        }
        public EnhancedTypeFloatSubMenu(EnhancedType<float> data, string Text, float from, float to, Control ctrl) : base(data, ItemList(from, to,1), Text, ctrl)
		{

		}
        public EnhancedTypeFloatSubMenu(EnhancedType<float> data, string Text, float from, float to, float step, Control ctrl) : base(data, ItemList(from, to, step), Text, ctrl)
        {

        }
        public EnhancedTypeFloatSubMenu(EnhancedType<float> data, string Text, float from, float to, float step, Control ctrl,string imageKey) : base(data, ItemList(from, to, step), Text, ctrl)
        {
            this.ImageKey = imageKey;
        }

    }
    /// <summary>
    /// Passes null choices so the base adds nothing, then adds one child per enum value in
    /// Enum.GetValues order, each carrying the translation category. It translates the texts once
    /// and calls SetMenu so the initial check marks match the value.
    /// </summary>
    public class EnhancedTypeEnumSubMenu<T> : EnhancedTypeSubMenu<T>
	{
		public EnhancedTypeEnumSubMenu(EnhancedType<T> DataItem, string Text, string TranslationCategory) :
            base(DataItem,null, Text)
		{
			foreach (T item in Enum.GetValues(typeof(T)))
			{
                DropDownItems.Add(new EnhancedTypeMenuItem<T>(DataItem, new MenuItem<T>(item), TranslationCategory));
				
			}
            foreach (ToolStripMenuItem o in this.DropDownItems)
            {
                o.Text = TranslationManager.Translate(TranslationCategory, o.Text);
            }
            SetMenu();
		}
		public EnhancedTypeEnumSubMenu(EnhancedType<T> DataItem, string Text, string TranslationCategory,string imageKey) :
            this(DataItem, Text, TranslationCategory)
        {
            ImageKey = imageKey;
        }
        /// <summary>
        /// The flags are applied after the chained constructor has already run SetMenu, so they
        /// take effect from the next refresh.
        /// </summary>
        public EnhancedTypeEnumSubMenu(EnhancedType<T> DataItem, string Text, string TranslationCategory, string imageKey,bool CheckIfMatched) : this(DataItem, Text, TranslationCategory, imageKey)
        {
            foreach(EnhancedTypeMenuItem<T> o in this.DropDownItems)
            {
                o.CheckIfMatched = CheckIfMatched;
            }
        }
    }
    /// <summary>
    /// Offers four fixed layout types, in the order given in the array.
    /// </summary>
    public class LayoutTypeSubMenu : EnhancedTypeSubMenu<BetLayoutTypeEnum>
    {
        public LayoutTypeSubMenu(EnhancedType<BetLayoutTypeEnum> DataItem, Control ctrl) :
            base(DataItem, new BetLayoutTypeEnum[] {BetLayoutTypeEnum.Ultra_Slim, BetLayoutTypeEnum.Slim, BetLayoutTypeEnum.Standard, BetLayoutTypeEnum.List}, TranslationManager.Translate("Form Action", "Layout"), ctrl)
		{
            ImageKey = "159";
		}
    }
	public class AutoRefreshSubMenu : EnhancedTypeSubMenu<int>
	{
		public AutoRefreshSubMenu(EnhancedType<int> DataItem, int[] items) :
            base(DataItem, items, TranslationManager.Translate("Form Action", "Auto Refresh"))
		{
		}
		public AutoRefreshSubMenu(EnhancedType<int> DataItem, int[] items, string text) :
            base(DataItem, items, text)
		{

		}
        protected override MenuItem<int> GetMenuItem(int value)
        {
            return new AutoRefreshMenuItem(value);
        }
        /// <summary>
        /// The parent is checked whenever the interval is non-zero, and its image key switches with
        /// the check before base.SetMenu loads the icon.
        /// </summary>
        public override void SetMenu()
        {
			Checked = (MenuObject != 0);
			ImageKey = Checked ? "9" : "185";
			base.SetMenu();
        }
		protected class AutoRefreshMenuItem : MenuItem<int>
		{
			public AutoRefreshMenuItem(int data) : base(data)
			{

			}


			/// <summary>
			/// Values are seconds. For example, 0 gives "Off", 1 gives "1  Second", 30 gives "30
			/// Seconds", 60 gives "1  Minute", 120 gives "2  Minutes" and 900 gives "15 Minutes".
			/// Minutes use integer division, so 90 gives "1  Minutes". For language code "cz",
			/// counts below 5 seconds or below 300 seconds get a string replacement on the plural
			/// word.
			/// </summary>
			public override string Text
			{
				get
				{
					if (Data == 0) return TranslationManager.Translate("Form Action", "Off");
					if (Data == 1) return Data.ToString() + "  " + TranslationManager.Translate("Time", "Second");
					if (TranslationManager.LanguageCode == "cz" && Data < 5)
						return Data.ToString() + "  " + TranslationManager.Translate("Time", "Seconds").Replace("Vteřin", "Vteřiny");
					if (Data < 10) return Data.ToString() + "  " + TranslationManager.Translate("Time", "Seconds");
					if (Data < 60) return Data.ToString() + " " + TranslationManager.Translate("Time", "Seconds");
					if (Data == 60) return (Data / 60).ToString() + "  " + TranslationManager.Translate("Time", "Minute");
					if (TranslationManager.LanguageCode == "cz" && Data < 300)
						return (Data / 60).ToString() + "  " + TranslationManager.Translate("Time", "Minutes").Replace("Minut", "Minuty");
					if (Data < 600) return (Data / 60).ToString() + "  " + TranslationManager.Translate("Time", "Minutes");
					return (Data / 60).ToString() + " " + TranslationManager.Translate("Time", "Minutes");
				}
			}
		}


	}
    /// <summary>
    /// Chart range choices are string codes, and their labels are built from the code's suffix.
    /// </summary>
    public class GraphTimePeriodSubMenu: EnhancedTypeSubMenu<string>
    {
        public GraphTimePeriodSubMenu(EnhancedType<string> data, string[] values) : base(data, values,TranslationManager.Translate("Graphs", "Chart Range"))
        {
            ImageKey = "159";
        }
        protected override MenuItem<string> GetMenuItem(string value)
        {
            return new MenuItem(value);
        }
        protected class MenuItem : MenuItem<string>
        {
            public MenuItem(string data):base(data)
            {
            }
            /// <summary>
            /// The checks run in order. "30s" gives "30 Seconds" and "5min" gives "5 Minutes",
            /// because it does not end in "s". "1h" and "1d" take the singular unit, other "h" and
            /// "d" codes take the plural, and any other string, including an empty one, is shown
            /// unchanged.
            /// </summary>
            public override string Text {
                get {
                    if (Data.EndsWith("s")) return Data.Substring(0, Data.Length - 1) + " " + TranslationManager.Translate("Time", "Seconds");
                    if (Data.EndsWith("min")) return Data.Substring(0, Data.Length - 3) + " " + TranslationManager.Translate("Time", "Minutes");
                    if (Data == "1h") return Data.Substring(0, Data.Length - 1) + " " + TranslationManager.Translate("Time", "Hour");
                    if (Data.EndsWith("h")) return Data.Substring(0, Data.Length - 1) + " " + TranslationManager.Translate("Time", "Hours");
                    if (Data == "1d") return Data.Substring(0, Data.Length - 1) + " " + TranslationManager.Translate("Time", "Day");
                    if (Data.EndsWith("d")) return Data.Substring(0, Data.Length - 1) + " " + TranslationManager.Translate("Time", "Days");
                    return Data;
                }
            }

        }
    }
	/// <summary>
	/// Integer choices shown as seconds; the check marks are refreshed each time the drop-down
	/// opens.
	/// </summary>
	public class TimeSubMenu : EnhancedTypeSubMenu<int>
	{
		public TimeSubMenu(EnhancedType<int> DataItem, int[] items, string text) : base(DataItem, items, text)
        {
			this.DropDown.Opening += DropDown_Opening;
            this.Image = IconManager.m_ImageList.Images["9"];
            ImageKey = "9";
        }
        public TimeSubMenu(EnhancedType<int> DataItem, int[] items, string text,string ImageKey) : this(DataItem, items, text)
        {
            this.Image = IconManager.m_ImageList.Images[ImageKey];
            this.ImageKey = ImageKey;
        }

        private void DropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetMenu();
		}
		protected class AutoRefreshMenuItem : MenuItem<int>
		{
			public AutoRefreshMenuItem(int data) : base(data)
			{

			}
			/// <summary>
			/// Divides by 1000 and rounds to two decimals, so 1500 shows as "1.5" and 1234 as
			/// "1.23", followed by padding spaces.
			/// </summary>
			public override string Text => (Math.Round(Convert.ToDouble(Data) / 1000, 2)).ToString() + "     " ;
		}
		protected override MenuItem<int> GetMenuItem(int value)
		{
			return new AutoRefreshMenuItem(value);
        }
    }
    /// <summary>
    /// Colour choices shown as blank swatches, with a custom-colour item first and, when enabled, a
    /// swatch of the current colour drawn on the parent.
    /// </summary>
    public class ColourChooserSubMenu : EnhancedTypeSubMenu<Color>
    {
        private readonly bool UserColour;

        /// <summary>
        /// The base adds the default colours; the custom item is then inserted at index 0 and is
        /// skipped by the EnhancedTypeMenuItem&lt;Color&gt; loops. Each swatch gets its colour as
        /// background and empty text.
        /// </summary>
        public ColourChooserSubMenu(EnhancedType<Color> Color, string Text,bool useColour) : base(Color, DefaultList().ToArray(), Text)
        {
            DropDownItems.Insert(0,new CustomColourMenuItem(Color));
            this.Image = IconManager.m_ImageList.Images["163"];
            UserColour = useColour;
			this.SetMenu();
			foreach (var o in DropDownItems)
			{
				if (o is EnhancedTypeMenuItem<Color>)
                {
					(o as EnhancedTypeMenuItem<Color>).BackColor = (o as EnhancedTypeMenuItem<Color>).MenuItem.Data;
					(o as EnhancedTypeMenuItem<Color>).Text = "";
				}
			}
		}
        /// <summary>
        /// Does not call base.SetMenu, so the children's own SetMenu, which would rewrite Text and
        /// Enabled, is not run from here, and the swatches stay blank.
        /// </summary>
        public override void SetMenu()
        {
            foreach (var o in DropDownItems)
            {
                if (o is EnhancedTypeMenuItem<Color>)
                {
                    var m = o as EnhancedTypeMenuItem<Color>;
                    m.Checked = MenuObject.Equals(m.MenuItem.Data);
                }
            }
        }

        /// <summary>
        /// Draws the current colour in a 15-pixel-wide box inset 3 pixels top and bottom, after the
        /// normal paint, only when UserColour is set.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (UserColour)
            {
                var rect = new Rectangle(5, 3, 15, this.Height - 6);
                using (var pen = new Pen(Color.DarkGray))
                using (Brush brush = new SolidBrush(MenuObject.Value))
                {
                    e.Graphics.FillRectangle(brush, rect);
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }
        /// <summary>
        /// Returns a new list of fully opaque colours on every call, so callers may change it
        /// freely.
        /// </summary>
        public static System.Collections.Generic.List<Color> DefaultList()
        {
            return new System.Collections.Generic.List<Color>()
            {
                 System.Drawing.Color.FromArgb(255, 0, 0, 0) ,
                 System.Drawing.Color.FromArgb(255, 255, 255, 0) ,
                 System.Drawing.Color.FromArgb(255, 139, 0, 0) ,
                 System.Drawing.Color.FromArgb(255, 255, 0, 0) ,
                 System.Drawing.Color.FromArgb(255, 255, 0, 255) ,
                 System.Drawing.Color.FromArgb(255, 255, 192, 203) ,
                 System.Drawing.Color.FromArgb(255, 160, 82, 45) ,
                 System.Drawing.Color.FromArgb(255, 255, 140, 0) ,
                 System.Drawing.Color.FromArgb(255, 244, 164, 96) ,
                 System.Drawing.Color.FromArgb(255, 255, 165, 0) ,
                 System.Drawing.Color.FromArgb(255, 245, 222, 179) ,
                 System.Drawing.Color.FromArgb(255, 85, 107, 47) ,
                 System.Drawing.Color.FromArgb(255, 128, 128, 0) ,
                 System.Drawing.Color.FromArgb(255, 154, 205, 50) ,
                 System.Drawing.Color.FromArgb(255, 255, 250, 205) ,
                 System.Drawing.Color.FromArgb(255, 0, 100, 0) ,
                 System.Drawing.Color.FromArgb(255, 0, 128, 0) ,
                 System.Drawing.Color.FromArgb(255, 46, 139, 87) ,
                 System.Drawing.Color.FromArgb(255, 0, 255, 0) ,
                 System.Drawing.Color.FromArgb(255, 152, 251, 152) ,
                 System.Drawing.Color.FromArgb(255, 72, 61, 139) ,
                 System.Drawing.Color.FromArgb(255, 0, 128, 128) ,
                 System.Drawing.Color.FromArgb(255, 72, 209, 204) ,
                 System.Drawing.Color.FromArgb(255, 0, 255, 255) ,
                 System.Drawing.Color.FromArgb(255, 175, 238, 238) ,
                 System.Drawing.Color.FromArgb(255, 0, 0, 128) ,
                 System.Drawing.Color.FromArgb(255, 0, 0, 255) ,
                 System.Drawing.Color.FromArgb(255, 65, 105, 225) ,
                 System.Drawing.Color.FromArgb(255, 0, 191, 255) ,
                 System.Drawing.Color.FromArgb(255, 173, 216, 230) ,
                 System.Drawing.Color.FromArgb(255, 75, 0, 130) ,
                 System.Drawing.Color.FromArgb(255, 112, 128, 144) ,
                 System.Drawing.Color.FromArgb(255, 128, 0, 128) ,
                 System.Drawing.Color.FromArgb(255, 221, 160, 221) ,
                 System.Drawing.Color.FromArgb(255, 47, 79, 79) ,
                 System.Drawing.Color.FromArgb(255, 105, 105, 105) ,
                 System.Drawing.Color.FromArgb(255, 128, 128, 128) ,
                 System.Drawing.Color.FromArgb(255, 192, 192, 192) ,
                 System.Drawing.Color.FromArgb(255, 255, 255, 255)
            };
        }
        /// <summary>
        /// Opens a colour dialog seeded with the current value; any result other than Cancel stores
        /// the chosen colour.
        /// </summary>
        public class CustomColourMenuItem : FenleVioToolStripMenuItem<EnhancedType<Color>>
        {
            public CustomColourMenuItem(EnhancedType<Color> Color) : base(Color, TranslationManager.Translate("Graphs", "Custom Colour"))
            {
                ImageKey = "239";
            }

            protected override void OnClick(EventArgs e)
            {
                // base.OnClick runs before the dialog, so its control and toolbar refresh happen
                // before the new colour is stored.
                base.OnClick(e);
                var colorDialog = new ColorDialog();
                colorDialog.FullOpen = true;
                colorDialog.AnyColor = true;
                colorDialog.SolidColorOnly = false;
                colorDialog.Color = MenuObject.Value;
                if (colorDialog.ShowDialog() != DialogResult.Cancel)
                {
                    MenuObject.Value = colorDialog.Color;
                }
            }
        }
    }
    /// <summary>
    /// Context-menu form of the same swatches, flat and not nested; the check marks are set only
    /// once, here, from the current value.
    /// </summary>
    public class ColourChooserMenu : ContextMenuStrip
    {
        public ColourChooserMenu(EnhancedType<Color> Color, Control ctrl)
        {
            this.Items.Add(new ColourChooserSubMenu.CustomColourMenuItem(Color));
            foreach (var d in ColourChooserSubMenu.DefaultList()) 
            {
                // Each swatch is bound to ctrl, so a later SetMenu would make its visibility and
                // enabled state follow that control.
                var item = new EnhancedTypeSubMenu<Color>.EnhancedTypeMenuItem<Color>(Color, new EnhancedTypeSubMenu<Color>.MenuItem<Color>(d), ctrl);
                item.BackColor = item.MenuItem.Data;
                item.Checked = Color.Value.Equals(item.MenuItem.Data);
                
                this.Items.Add(item);
                // Text is cleared after the item is added, leaving only the background colour
                // visible.
                item.Text = "";
            
            }
        }
    }
	
}
