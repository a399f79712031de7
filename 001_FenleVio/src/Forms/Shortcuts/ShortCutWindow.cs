/*
 * Groups shortcut commands under a window name, and ToString gives that name translated for
 * display in lists.
 */
using System;
using System.ComponentModel;
using FenleVio.CoreDataTypes;

namespace FenleVio.Forms.Shortcuts
{
	[Serializable()]
	public class ShortCutWindow
	{
		public string windowName;
		
		public BindingList<ShortCutCommand> commandListBoxItems = new BindingList<ShortCutCommand>();

		public ShortCutWindow(string windowName)
		{
			this.windowName = windowName;
		}

		/// <summary>
		/// Leaves windowName null, with the command list still empty.
		/// </summary>
		public ShortCutWindow()
		{
			
		}

		public override string ToString()
		{
			return TranslationManager.Translate("ShortCuts", windowName);
		}
	}
}
