/*
 * Fills a panel with one SoundControl per sound in the current scheme and stacks them vertically.
 * It rebuilds itself each time SchemeLoaded2 fires.
 */
using System.Windows.Forms;
using FenleVio.Options;

namespace FenleVio.Sounds
{
    public class SoundPanel : Panel, IHelpFile
    {
        public SoundPanel()
        {
            this.DoubleBuffered = true;
            LoadScheme();
            ProfileSchemeManager.SchemeLoaded2.EventHandlers += new VoidEvent.VoidDelegate(LoadScheme);
        }

        public void LoadScheme()
        {
            Controls.Clear();
            try
            {
                foreach (Sound sound in SoundManager.SoundScheme.Sounds)
                {
                    Controls.Add(new SoundControl(sound));
                }
            }
            catch
            {
                Controls.Add(new SoundControl());
                Controls.Add(new SoundControl());
            }

            this.Width = 595;
            this.PerformLayout();
            // Stacks the controls from the top, so two controls 30 high sit at 0 and 30 and the
            // panel becomes 60 high.
            int top = 0;
            foreach (Control control in Controls)
            {
                control.Top = top;
                top += control.Height;
            }
            this.Height = top;
        }

        public string HelpFile
        {
            get { return "Audio Alerts Manager"; }
        }
    }
}
