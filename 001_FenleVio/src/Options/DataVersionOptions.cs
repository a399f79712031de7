/*
 * Keeps the data files in the settings folder in step with a server copy. UpdateDataFiles compares
 * the local Versions.xml with a freshly downloaded one and reads three compatibility levels into
 * frmMain. It fetches Bulk.xml, Icon.xml and xl.dat only when the server's version number for that
 * file is higher. The new Versions.xml replaces the old one only after every file step succeeds,
 * so a failure part way keeps the old version numbers for the next run. Whatever happens,
 * lastChance then fills any missing file from the application's install folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

using DB_To_XML_Converter;
using DB_To_XML_Converter.Utils;

using FenleVioUpdate;

namespace FenleVio.Options {
    class DataVersionOptions {
		#region Version Update

		/// <summary>
		/// Any exception in the update path is logged rather than thrown. lastChance runs on every
		/// way out of the method, including the early return when the servers are down.
		/// </summary>
		public static void UpdateDataFiles() {
            try {
                UrlManager urlManager = UrlManager.Instance;
                if (urlManager.serversDown()) {
                    lastChance();
                    return;
                }//if
                // The local file is loaded before the download. The server copy goes to a separate
                // .new name, so the local Versions.xml stays intact until the very end.
                DB_To_XML_Converter.VersionsFile oldVersionsFile = XMLFile<DB_To_XML_Converter.VersionsFile>.Load(new DB_To_XML_Converter.VersionsFile(), frmMain.SettingsDir + "Versions.xml");
                FileUtil.DownloadFile(urlManager.Url + "Download/Versions.xml", "Versions.xml.new", frmMain.SettingsDir);
                DB_To_XML_Converter.VersionsFile newVersionsFile = XMLFile<DB_To_XML_Converter.VersionsFile>.Load(new DB_To_XML_Converter.VersionsFile(), frmMain.SettingsDir + "Versions.xml.new");
                try {
                    // Each level has its own try, so a missing or non-numeric entry leaves that
                    // frmMain value unchanged without stopping the other two levels or the file
                    // updates.
                    frmMain.BetfairCompatabiliityLevel = Convert.ToInt32(newVersionsFile.versionsTable.FindById("BetfairCompatabilityLevel").Version);
                } //try
                catch (Exception) //In case the web site is unreachable just move on
                { }//catch
                try {
                    frmMain.BetdaqCompatabiliityLevel = Convert.ToInt32(newVersionsFile.versionsTable.FindById("BetdaqCompatabilityLevel").Version);
                } //try
                catch (Exception) //In case the web site is unreachable just move on
                { }//catch
                try {
                    frmMain.MatchbookCompatabiliityLevel = Convert.ToInt32(newVersionsFile.versionsTable.FindById("MatchbookCompatabilityLevel").Version);
                } //try
                catch (Exception) //In case the web site is unreachable just move on
                { }//catch
                VersionsData oldVersionsData = oldVersionsFile.versionsTable.FindById("Bulk.xml");
                VersionsData newVersionsData = newVersionsFile.versionsTable.FindById("Bulk.xml");
                // The comparison is numeric: an old version of 3 and a new one of 4 triggers a
                // download, while an equal or lower number does nothing. A non-numeric version
                // throws to the outer catch, which skips the remaining steps and keeps the old
                // Versions.xml.
                int oldVersion = Convert.ToInt32(oldVersionsData.Version);
                if (Convert.ToInt32(newVersionsData.Version) > oldVersion) {
                    FileUtil.DownloadFile(urlManager.Url + "Download/Bulk.xml.gz", "Bulk.bak.gz", frmMain.SettingsDir);
                    FileUtil.GZipDecompress(frmMain.SettingsDir + "Bulk.bak.gz");
                    // File.Move throws if the target exists, so the old file is deleted first.
                    // File.Delete does nothing when the file is absent.
                    File.Delete(frmMain.SettingsDir + "Bulk.xml");
                    File.Move(frmMain.SettingsDir + "Bulk.bak.gz", frmMain.SettingsDir + "Bulk.xml");
                }//if
                oldVersionsData = oldVersionsFile.versionsTable.FindById("Icon.xml");
                newVersionsData = newVersionsFile.versionsTable.FindById("Icon.xml");
                oldVersion = Convert.ToInt32(oldVersionsData.Version);
                if (Convert.ToInt32(newVersionsData.Version) > oldVersion) {
                    FileUtil.DownloadFile(urlManager.Url + "Download/Icon.xml.gz", "Icon.bak.gz", frmMain.SettingsDir);
                    FileUtil.GZipDecompress(frmMain.SettingsDir + "Icon.bak.gz");
                    File.Delete(frmMain.SettingsDir + "Icon.xml");
                    File.Move(frmMain.SettingsDir + "Icon.bak.gz", frmMain.SettingsDir + "Icon.xml");
                }//if
                oldVersionsData = oldVersionsFile.versionsTable.FindById("Translation.xml");
                newVersionsData = newVersionsFile.versionsTable.FindById("Translation.xml");
                oldVersion = Convert.ToInt32(oldVersionsData.Version);
                if (Convert.ToInt32(newVersionsData.Version) > oldVersion) {
                    // Unlike the other two files, this one is downloaded as is, with no
                    // decompression step.
                    FileUtil.DownloadFile(urlManager.Url + "Download/xl.dat", "xl.bak.dat", frmMain.SettingsDir);
                    File.Delete(frmMain.SettingsDir + "xl.dat");
                    File.Move(frmMain.SettingsDir + "xl.bak.dat", frmMain.SettingsDir + "xl.dat");
                }//if
                // This is done last so that the recorded versions only advance once every data
                // file step above has succeeded.
                File.Delete(frmMain.SettingsDir + "Versions.xml");
                File.Move(frmMain.SettingsDir + "Versions.xml.new", frmMain.SettingsDir + "Versions.xml");
            }//try
            catch (Exception ex) {
                ErrorManager.LogException("DataVersionOptions", "UpdateDB()", ex);
            }//catch
            lastChance();
		}//func

        /// <summary>
        /// For each of Bulk.xml, Icon.xml, xl.dat and Versions.xml that is missing from the
        /// settings folder, copies the bundled file from the startup folder. Existing files are
        /// never overwritten, so a downloaded copy survives.
        /// </summary>
        static void lastChance() {
            if (!File.Exists(frmMain.SettingsDir + @"\" + "Bulk.xml")) {
                File.Copy(Application.StartupPath + @"\" + "Bulk.xml", frmMain.SettingsDir + @"\" + "Bulk.xml");
            }//if
            if (!File.Exists(frmMain.SettingsDir + @"\" + "Icon.xml")) {
                File.Copy(Application.StartupPath + @"\" + "Icon.xml", frmMain.SettingsDir + @"\" + "Icon.xml");
            }//if
            if (!File.Exists(frmMain.SettingsDir + @"\" + "xl.dat")) {
                File.Copy(Application.StartupPath + @"\" + "xl.dat", frmMain.SettingsDir + @"\" + "xl.dat");
            }//if
            if (!File.Exists(frmMain.SettingsDir + @"\" + "Versions.xml")) {
                File.Copy(Application.StartupPath + @"\" + "Versions.xml", frmMain.SettingsDir + @"\" + "Versions.xml");
            }//if
        }

		#endregion
	}//Class
}//NameSpace
