/*
 * Menu item whose drop-down holds a single text box where a forum name is typed to download a
 * cloud profile.
 */
using System;
using System.Windows.Forms;

using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

namespace FenleVio.Controls.Cloud
{
    public class DownloadUserCloudMenuItem : FenleVioToolStripMenuItem<Int32>
    {
        public DownloadUserCloudMenuItem(string text)
            : base(0, text)
        {
            DropDownItems.Add(new DownloadUserCloudTextBox(TranslationManager.Translate("Main Info Bar Menu", "Forum Name")));
            base.Image = FenleVio.CoreDataTypes.IconManager.m_ImageList.Images["98"];
        }

        /// <summary>
        /// Left empty, so setting the menu changes nothing on this item.
        /// </summary>
        public override void SetMenu()
        {
        }
    }
}
