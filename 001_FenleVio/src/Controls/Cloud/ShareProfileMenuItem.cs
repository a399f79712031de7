/*
 * Menu item that either uploads the current profile under the client id or removes it. The
 * stopSharing flag given at construction chooses both the action and the icon.
 */
using System;
using System.Windows.Forms;

using BetfairAPI.TaskBase;
using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

namespace FenleVio.Controls.Cloud
{
    public class ShareProfileMenuItem : ToolStripMenuItem
    {
        bool stopSharing;

        public ShareProfileMenuItem(string text, bool stopSharing)
        {
            Text = text;
            this.stopSharing = stopSharing;
            DropDown.ImageList = IconManager.m_ImageList;

            if (stopSharing == true)
                ImageKey = "124";
            else
                ImageKey = "127";
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                // Upload passes the item's Text as the profile name; any exception is logged under
                // "UploadCloudMenuItem" and the base click still runs.
                if (stopSharing)
                    SupportSettings.RemoveCloudProfile(SportsGlobalTask<object>.VendorClientId);
                else
                {
                    SupportSettings.UploadCloudProfile(SportsGlobalTask<object>.VendorClientId, Text);
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("UploadCloudMenuItem", "OnClick()", ex);
            }

            base.OnClick(e);
        }
    }
}
