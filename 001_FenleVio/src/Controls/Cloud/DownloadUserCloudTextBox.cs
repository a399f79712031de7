/*
 * Text box inside a drop-down menu: Enter closes the menu, downloads the cloud profile for the
 * typed name and clears the box, while characters barred from Windows file names are dropped as
 * they are typed.
 */
using System;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

namespace FenleVio.Controls.Cloud
{
    public class DownloadUserCloudTextBox : MenuTextBox
    {
        public DownloadUserCloudTextBox(string text)
        {
            Text = text;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                OwnerItem.OwnerItem.Owner.Hide();
                // DownloadCloudProfile reads Text, so it must run before Text is cleared.
                DownloadCloudProfile();
                Text = "";
                e.Handled = true;
            }

            if (e.KeyChar == '\\' || e.KeyChar == '/' || e.KeyChar == ':' || e.KeyChar == '*' || e.KeyChar == '?'
                || e.KeyChar == '"' || e.KeyChar == '>' || e.KeyChar == '<' || e.KeyChar == '|')
            {
                e.Handled = true;
            }
            
            base.OnKeyPress(e);
        }

        private void DownloadCloudProfile()
        {
            try
            {
                // The key is a hash of the upper-cased name, so "abc" and "ABC" fetch the same
                // profile; failures are logged, not shown.
                FenleVio.CoreDataTypes.Managers.SupportSettings.DownloadCloudProfile(frmLogin.GetDoubleMD5Hash_UTF8(Text.ToUpper()), Text);
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("DownloadUserCloudTextBox", "DownloadUserCloudSettings()", ex);
            }
        }
    }
}
