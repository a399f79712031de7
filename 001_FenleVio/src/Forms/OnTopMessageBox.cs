/*
 * Shows standard message boxes with a TopMost form as owner, so the box is raised above other
 * windows; each overload differs only in which MessageBox.Show arguments it passes through.
 */
using System.Windows.Forms;

namespace FenleVio.Forms
{
    public class OnTopMessageBox
    {
        public static DialogResult Show(string text)
        {
            DialogResult result;
            // The owner form is never shown; it exists only to give the dialog a topmost owner,
            // and the using block releases it once the box closes.
            using (var form = new Form() { TopMost = true })
            {
                // MessageBox.Show blocks until the user closes the box, so result holds the button
                // pressed.
                result = MessageBox.Show(form, text);
                form.Dispose();
            }
            return result;
        }
        /// <summary>
        /// Arguments an overload omits fall back to the defaults of the matching MessageBox.Show
        /// overload.
        /// </summary>
        public static DialogResult Show(string text, string caption)
        {
            DialogResult result;
            using (var form = new Form() { TopMost = true })
            {
                result = MessageBox.Show(form, text, caption);
                form.Dispose();
            }
            return result;
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            DialogResult result;
            using (var form = new Form() { TopMost = true })
            {
                result = MessageBox.Show(form, text, caption, buttons);
                form.Dispose();
            }
            return result;
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result;
            using (var form = new Form() { TopMost = true })
            {
                result = MessageBox.Show(form, text, caption, buttons, icon);
                form.Dispose();
            }
            return result;
        }
    }
}
