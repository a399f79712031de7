namespace FenleVio.Forms.Shortcuts
{
	using FenleVio.Options;
	using System;
	using System.Windows.Forms;

	class ShortCutManager
	{

		/// <summary>
		/// Returns the first match by exact, case-sensitive window and command name, or null if
		/// none.
		/// </summary>
		public static ShortCutCommand shortCutCommandFor(String windowName, String commandName)
		{
			foreach (ShortCutWindow w in ApplicationOptionsManager.ShortCutWindowOptions.ShortCutWindows)
			{
				if (w.windowName == windowName)
				{
					foreach (ShortCutCommand c in w.commandListBoxItems)
					{
						if (c.commandName == commandName)
						{
							return c;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Shift, control and alt pressed must each equal the stored flags; a missing command
		/// never matches.
		/// </summary>
		public static bool compareShortCuts(String windowName, String commandName, KeyEventArgs e)
		{
			ShortCutCommand c = shortCutCommandFor(windowName, commandName);

			bool key_shift = e.Shift;
			bool key_control = e.Control;
			bool key_alt = e.Alt;

			if (c != null && e.KeyCode.Equals(c.commandBinding) &&
				key_shift == c.shift && key_control == c.control && key_alt == c.alt)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// For key-press events, where only a character is known, so modifier state is passed in by
        /// the caller.
        /// </summary>
        public static bool compareShortCuts(String windowName, String commandName, KeyPressEventArgs e, bool CtrlPressed, bool ShiftPressed)
        {
            int c = getChar(e, ShiftPressed);

            ShortCutCommand scc = shortCutCommandFor(windowName, commandName);
            // Compares the character code against the Keys value, which lines up for letters
            // because Keys.A to Keys.Z are 65 to 90.
            if (scc != null && (int)scc.commandBinding == c && ShiftPressed == scc.shift && CtrlPressed == scc.control)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a lowercase letter to its uppercase key code when shift is not pressed
        /// </summary>
        /// <returns>the uppercase key code for a lowercase letter without shift, or the key char in all other cases</returns>
        private static int getChar(KeyPressEventArgs e, bool ShiftPressed)
        {
            if (!ShiftPressed)
            {
                // Lowercase letters sit 32 above uppercase, e.g. 'a' 97 becomes 65, which is
                // Keys.A.
                int c = e.KeyChar - 32;
                if (c >= 65 && c <= 90)
                    return c;
            }
            return e.KeyChar;
        }
	}
}
