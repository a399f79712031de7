using System.Windows.Forms;

namespace FenleVio.Forms.Shortcuts
{
	/// <summary>
	/// Fixed 511 by 446 host for the shortcut control; HelpFile names the help topic.
	/// </summary>
	class ShortCutPanel : Panel,IHelpFile
	{


        public string HelpFile
            {
            get
                {
                return "Shortcut Key Manager";
                }
            }

        public ShortCutPanel()
		{
			DoubleBuffered = true;
			this.Controls.Add(new ShortCutControl());
			Width = 511;
			Height = 446;
			AutoSize = true;   // grows to the key manager where its font scales it (Mono's default font)
			PerformLayout();
		}
	}
}
