using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Forms.Shortcuts
{
	[Serializable()]
	public class ShortCutWindowOptions : ObjectOptions<ShortCutWindowOptions>
	{

		[Browsable(false)]
		public List<ShortCutWindow> ShortCutWindows = new List<ShortCutWindow>();

		public ShortCutWindowOptions()
		{
		}

		protected override ShortCutWindowOptions NewObjectOptions()
		{
			return new ShortCutWindowOptions();
		}

        /// <summary>
        /// A loaded window's commands take the place of the same window's, in the lists the key
        /// manager shows.
        /// </summary>
        protected override void SetObject(object obj)
        {
            foreach (ShortCutWindow loaded in ((ShortCutWindowOptions)obj).ShortCutWindows)
                foreach (ShortCutWindow window in ShortCutWindows)
                    if (window.windowName == loaded.windowName)
                    {
                        window.commandListBoxItems.Clear();
                        foreach (ShortCutCommand command in loaded.commandListBoxItems) window.commandListBoxItems.Add(command);
                    }
        }


		/// <summary>
		/// Sorts the shortcut commands in the lists so that they are displayed in alphabetical order in the shortcut key manager
		/// </summary>
		public void sortShortCutCommands()
		{
			
			// Rebuilds each window's list in ordinal-free SortedList key order of commandName.
			foreach (ShortCutWindow w in ShortCutWindows)
			{
				SortedList<string, ShortCutCommand> slist = new SortedList<string, ShortCutCommand>();
				foreach (ShortCutCommand c in w.commandListBoxItems)
				{
					// SortedList.Add throws ArgumentException on a duplicate or null commandName,
					// leaving that window's list unchanged.
					slist.Add(c.commandName, c);
				}
				// Clearing and re-adding reuses the same BindingList, so bound controls keep their
				// data source.
				w.commandListBoxItems.Clear();
				foreach (ShortCutCommand c in slist.Values)
				{
					w.commandListBoxItems.Add(c);
				}
			}
		}


	}
}
