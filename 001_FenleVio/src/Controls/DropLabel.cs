/*
 * A clickable label that shows the current value of a shared EnhancedType<T> and, when clicked,
 * opens a menu of choices at the mouse. SetData must run before the first click, because it stores
 * the item, copies the choices and subscribes so the text follows value changes.
 */
using FenleVio.CoreDataTypes;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleVio.Controls {
	public class DropLabel<T>:System.Windows.Forms.Label {
		readonly List<T> List = new List<T>() ;
		EnhancedType<T> DataItem ;
		public DropLabel() {
			BackColor = System.Drawing.Color.White ;
			BorderStyle = BorderStyle. FixedSingle ;
			Size = new System.Drawing.Size(26, 18) ;
			TextAlign = System.Drawing.ContentAlignment.MiddleCenter ;
			Cursor = Cursors.Hand ;
		}
		/// <summary>
		/// The choices are copied into List, so changing ListData afterwards does not change the
		/// menu.
		/// </summary>
		public void SetData(List<T> ListData, EnhancedType<T> dataItem) {
			DataItem = dataItem ;
			List.Clear() ;
			List.AddRange(ListData) ;
			Text = DataItem.Value.ToString() ;
			dataItem.OnChanged.EventHandlers += OnDataItemChanged ;
		}
		public void OnDataItemChanged() { Text = DataItem.Value.ToString() ; }
		/// <summary>
		/// This hides the base Enabled, so setting it through a Label or Control reference skips
		/// the cursor and colour changes.
		/// </summary>
		public new bool Enabled {
			get => base.Enabled ;
			set {
				Cursor = value ? Cursors.Hand : Cursors.Default ;
				ForeColor = value ? System.Drawing.Color.Black : System.Drawing.Color.Gray ;
				BackColor = value ? System.Drawing.Color.White : System.Drawing.Color.LightGray ;
				base.Enabled = value ;
			}
		}
		protected override void OnClick(System.EventArgs e) {
			base.OnClick(e) ;
			// A fresh menu is built on every click from the stored choices and item.
			new DropLabelMenu(List, DataItem).Show(Control.MousePosition) ;
		}
		public class DropLabelMenu:FenleVioContextMenuStrip<List<T>> {
			public DropLabelMenu(List<T>list, EnhancedType<T>dataItem):base(list) {
				ShowCheckMargin = false ;
				ShowImageMargin = false ;
				foreach(var i in list ) Items.Add(new EnhancedTypeSubMenu<T>.EnhancedTypeMenuItem<T>(dataItem, new EnhancedTypeSubMenu<T>.MenuItem<T>(i))) ;
			}
		}
	}
}
