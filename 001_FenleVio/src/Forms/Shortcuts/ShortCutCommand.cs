using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio.Forms.Shortcuts
{
	public class ShortCutCommand
	{
		public string commandName;
		public string commandDescription;
		public Keys commandBinding;
		public bool shift;
		public bool control;
		public bool alt;

        public ShortCutCommand() { 
            
        
        }
        /// <summary>
        /// Modifier flags are stored apart from commandBinding, which holds only the key code.
        /// </summary>
        public ShortCutCommand(string commandName, string commandDescription, Keys commandBinding, bool shift, bool control, bool alt)
		{
			this.commandName = commandName;
			this.commandDescription = commandDescription;
			this.commandBinding = commandBinding;
			this.shift = shift;
			this.control = control;
			this.alt = alt;
		}

		/// <summary>
		/// Builds text like "SHIFT+CTRL+F5", with modifiers always in the order shift, control,
		/// alt.
		/// </summary>
		public String KeysAsString()
		{
			String bindingStr = "";
			if (shift)
				bindingStr = TranslationManager.Translate("ShortCuts", "SHIFT") + "+";
			if (control)
				bindingStr += TranslationManager.Translate("ShortCuts", "CTRL") + "+";
            if (alt)
                bindingStr += TranslationManager.Translate("ShortCuts", "ALT") + "+";
			bindingStr += this.commandBinding.ToString();
			return bindingStr;
		}

		/// <summary>
		/// Two commands match only when key and all three modifiers are equal.
		/// </summary>
		public bool compareShortCuts(ShortCutCommand other)
		{
			if (other.commandBinding.Equals(this.commandBinding) &&
				other.shift == this.shift && other.control == this.control && other.alt == this.alt)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Modifiers must be exactly Shift or exactly Control, so Shift+Control sets neither flag;
		/// alt is not checked here.
		/// </summary>
		public bool compareShortCuts(KeyEventArgs e)
		{
			bool key_shift = (e.Modifiers == Keys.Shift);
			bool key_control = (e.Modifiers == Keys.Control);
            
            if (e.KeyCode.Equals(this.commandBinding) &&
				key_shift == this.shift && key_control == this.control)
            {
				return true;
			}
			return false;
		}
	}
}
