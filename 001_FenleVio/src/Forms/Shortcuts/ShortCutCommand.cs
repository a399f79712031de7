/*
 * Holds one key binding, made of a key plus shift, control and alt flags, together with a command
 * name and description. KeysAsString renders the binding as text with translated modifier labels.
 * The two compareShortCuts overloads test it against another command or against a key event.
 */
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

        /// <summary>
        /// Leaves the name and description null, the key as Keys.None and every modifier flag
        /// false.
        /// </summary>
        public ShortCutCommand() { 
            
        
        }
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
		/// Modifiers come in the fixed order shift, control, alt, each label followed by "+", and
		/// the key name goes last. For example, control and alt with Keys.F5 give the CTRL label,
		/// "+", the ALT label, "+", then "F5".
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
		/// Only the key and the three flags must match; the name and description are ignored.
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
		/// Shift, control and alt pressed must each equal the stored flags.
		/// </summary>
		public bool compareShortCuts(KeyEventArgs e)
		{
			bool key_shift = e.Shift;
			bool key_control = e.Control;
			bool key_alt = e.Alt;
            
            if (e.KeyCode.Equals(this.commandBinding) &&
				key_shift == this.shift && key_control == this.control && key_alt == this.alt)
            {
				return true;
			}
			return false;
		}
	}
}
