/*
 * Moves the application's settings files between the local settings folder and a remote settings
 * service. Support-supplied settings placed in a folder inside the settings folder are detected,
 * applied over the user's files after a backup, and then deleted. The user's files can also be
 * zipped and posted to the support endpoint. The cloud functions post the whole settings folder as
 * a zip, download one back and extract it over the local files while skipping a few local-only
 * files, or clear the stored archive by posting an empty body. Network calls return quietly when
 * UrlManager reports the database down, and failures are logged rather than thrown, except in
 * RemoveCloudProfile.
 */
using System;
using System.Collections.Generic;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Windows.Forms;
using System.IO;
using System.Net;
using FenleVio.CoreDataTypes.Managers;
using DB_To_XML_Converter.Utils;
using Ionic.Zip;
using FenleVio.Forms;
using FenleVioUpdate;

namespace FenleVio.CoreDataTypes.Managers
{
    class SupportSettings
    {
        #region properties
        /// <summary>
        /// Both folders sit inside SettingsDir, and getSettings lists only top-level files, so
        /// their contents never count as the user's settings.
        /// </summary>
        static string supportDirectory = frmMain.SettingsDir + "Support-Supplied";
        static string backupDirectory = frmMain.SettingsDir + "Support-Backup";

        private static string settingsUrl = "https://www.settings-service.example/app/SettingsUploadNg.php";
        private static string cloudUploadUrl = "https://www.settings-service.example/app/CloudUploadNg.php";
        private static string cloudDownloadUrl = "https://www.settings-service.example/app/CloudDownloadNg.php";

        #endregion

        /// <summary>
        /// Check for the presence of support supplied settings if present set these as the settings to use
        /// else load regular user settings
        /// </summary>
        public static bool CheckSupportSettings(string md5UserName)
        {           
            // Exists is checked first, so getSettings, which would throw on a missing folder, only
            // runs when the folder is there; a folder with no qualifying XML files counts as
            // having no support settings.
            return Directory.Exists(supportDirectory) && getSettings(supportDirectory + @"\").Length > 0;
        }

        /// <summary>
        /// Take a backup of the current settings, load all settings from the supplied data
        /// </summary>
        public static void UseSupportSettings(string md5UserName)
        {
            // Backing up first means the overwriting copy below always has a prior copy of each
            // file it replaces.
            BackupSettings();
            foreach (string file in getSettings(supportDirectory + @"\"))
            {
                // Copies flat into SettingsDir by file name, overwriting existing files.
                File.Copy(file, frmMain.SettingsDir + FileNameFromPath(file), true);
            }
            // The scheme name is the support folder's own name, the part after its last backslash.
            ProfileSchemeManager.LoadScheme(FileNameFromPath(supportDirectory));
            // Deleting the folder makes CheckSupportSettings false afterwards, so the supplied
            // settings are applied only once.
            RemoveSupportSettings(md5UserName);
        }


        /// <summary>
        /// Remove files we know should only come from the support data then load normal user settings
        /// </summary>
        public static void RemoveSupportSettings(string md5UserName)
        {
            // Recursive delete; Directory.Delete throws if the folder is already gone.
            Directory.Delete(supportDirectory, true);
            ProfileSchemeManager.PopulateLayoutSchemes();
        }

        /// <summary>
        /// Upload support settings
        /// </summary>
        /// <param name="userId">User id, Phone number or other identifying information</param>
        /// <param name="exchangeId">Id of the exchange in use when asking for support (may have been the one supporting so switch to this)</param>
        public static void UploadSupportSettings(string userId, int exchangeId)
        {
            #region check for network connection.
            if(UrlManager.Instance.databaseDown())
            {
                return;
            }
            #endregion

            try
            {
                #region Create a temporary file to store the settings in for uploading  
                // GetTempFileName creates an empty file, which the zip is then saved over.
                string fileName = System.IO.Path.GetTempFileName();
                FileInfo fInfo = new FileInfo(fileName);
                fInfo.Attributes = FileAttributes.Temporary;
                #endregion

                using (ZipFile zip = new ZipFile())
                {
                    string[] settings = getSettings(frmMain.SettingsDir);
                    // Files are stored flat at the archive root, without their folder paths.
                    zip.AddFiles(settings, false, "");
                    zip.Save(fileName);
                }
        

                #region Build Post
                string upLoadFileName = fileName;
                byte[] result;

                string screens = "";
                // Builds one string from all working areas; two monitors give something like
                // {X=0,Y=0,Width=1920,Height=1040}{X=1920,Y=0,Width=1280,Height=984}.
                foreach (Screen ascreen in Screen.AllScreens)
                {
                    screens += ascreen.WorkingArea.ToString();
                }
                
                using (WebClient wb = new WebClient())
                {
                    wb.Headers["Content-Type"] = "application/zip";
                    wb.Headers["VersionString"] = Environment.OSVersion.VersionString;
                    wb.Headers["clientId"] = userId;
                    wb.Headers["exchangeId"] = exchangeId.ToString();
                    wb.Headers["lcid"] = System.Globalization.CultureInfo.CurrentCulture.ToString();
                    wb.Headers["screens"] = screens;
                    wb.Headers["machineName"] = System.Web.HttpUtility.UrlEncode(Environment.MachineName);
                    
                    result = wb.UploadFile(settingsUrl, "POST", upLoadFileName);
                }

                #endregion

                #region Check for OK response from the server
                string result_String = System.Text.Encoding.UTF8.GetString(result, 0, result.Length);
                // Any body without the substring OK counts as a failure and is only logged; the
                // caller is not told.
                if (result_String == null ||
                    !result_String.Contains("OK"))
                {
                    ErrorManager.LogException("SupportSettings", "ZipProperties()", new Exception("FenleVio server returned an error on uploading zipped settings"));
                }
                #endregion

                //remove the file
                #region remove the file
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Every failure, including network and file errors, is logged and swallowed.
                ErrorManager.LogException("SupportSettings", "UploadSupportSettings()", e);
            }
        }

        #region cloud settings functions

        /// <summary>
        /// post a zipped archive for upload
        /// </summary>
        /// <param name="vendorClientId"></param>
        /// <param name="usedToken"></param>
        public static void UploadCloudSettings(string vendorClientId, string usedToken)
        {
            #region check for network connection.
            if(UrlManager.Instance.databaseDown())
            {
                return;
            }
            #endregion

            try
            {
                #region Create a temporary file to store the settings in for uploading  
                string fileName = System.IO.Path.GetTempFileName();
                FileInfo fInfo = new FileInfo(fileName);
                fInfo.Attributes = FileAttributes.Temporary;
                #endregion

                // Setting directory should be only one level.
                FileUtil.ZipDirectory(frmMain.SettingsDir, fileName);

                #region Build Post
                string upLoadFileName = fileName;
                byte[] result;

                using (WebClient wb = new WebClient())
                {
                    wb.Headers["Content-Type"] = "application/zip";
                    wb.Headers["vendorClientId"] = System.Web.HttpUtility.UrlEncode(vendorClientId);
                    // Sends the application's version constant along with the archive.
                    wb.Headers["version"] = BetfairAPI.Constants.VersionConstant.Version;
                    wb.Headers["token"] = System.Web.HttpUtility.UrlEncode(usedToken);

                    result = wb.UploadFile(cloudUploadUrl, "POST", upLoadFileName);
                }

                #endregion

                #region Check for OK response from the server
                string result_String = System.Text.Encoding.UTF8.GetString(result, 0, result.Length);
                if (result_String == null ||
                    !result_String.Contains("OK"))
                {
                    // Unlike the support upload, a failure here is shown to the user as well as
                    // logged.
                    OnTopMessageBox.Show(TranslationManager.Translate("Cloud Menu", "Unable to upload settings"));
                    ErrorManager.LogException("SupportSettings", "UploadCloudSettings()", new Exception("FenleVio server returned an error on uploading zipped settings"));
                }
                #endregion
                
                #region remove the file
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                #endregion
            }
            catch (Exception e)
            {
                OnTopMessageBox.Show(TranslationManager.Translate("Cloud Menu", "Unable to upload settings"));
                ErrorManager.LogException("SupportSettings", "UploadCloudSettings()", e);
            }
        }


        public static void DownlCloudSettings(string vendorClientId, string usedToken)
        {
            #region check for network connection.
            if(UrlManager.Instance.databaseDown())
            {
                return;
            }
            #endregion

            try
            {
                #region Create a temporary file to store the settings download file name
                string downloadFileName = System.IO.Path.GetTempFileName();
                FileInfo fInfo = new FileInfo(downloadFileName);
                fInfo.Attributes = FileAttributes.Temporary;
                #endregion
                
                using (WebClient wb = new WebClient())
                {
                    // The download sends the id and token as query string values, while the
                    // uploads send them as headers.
                    wb.QueryString.Add("vendorClientId", vendorClientId);
                    wb.QueryString.Add("token", usedToken);
                    wb.DownloadFile(cloudDownloadUrl, downloadFileName);
                }

                // A missing or zero-length download means no stored profile, which is also the
                // state RemoveCloudProfile leaves behind.
                if (File.Exists(downloadFileName) && new FileInfo(downloadFileName).Length > 0)
                {
                    // unzip file to setting path.
                    using (ZipFile zip = ZipFile.Read(downloadFileName))
                    {
                        foreach (ZipEntry e in zip)
                        {
                            // Entries that would resolve outside SettingsDir, such as ..\x.xml,
                            // are skipped.
                            if (!IsInsideDirectory(frmMain.SettingsDir, e.FileName))
                            {
                                continue;
                            }

                            if (!e.IsDirectory)
                            {
                                // Local-only files are never overwritten from the archive. The
                                // test is a substring match on the entry name, so any name
                                // containing one of these strings stays local.
                                if (!e.FileName.Contains("Bulk.xml")
                                        && !e.FileName.Contains("Icon.xml")
                                        && !e.FileName.Contains("Versions.xml")
                                        && !e.FileName.Contains("xl.dat"))
                                {
                                    e.Extract(frmMain.SettingsDir, ExtractExistingFileAction.OverwriteSilently);
                                }
                            }
                            else
                            {
                                e.Extract(frmMain.SettingsDir, ExtractExistingFileAction.OverwriteSilently);
                            }
                        }
                    }

                    // Reloads the layout schemes from the newly extracted files.
                    ProfileSchemeManager.PopulateLayoutSchemes();

                    #region remove the file after loading data
                    if (File.Exists(downloadFileName))
                    {
                        File.Delete(downloadFileName);
                    }
                    #endregion
                }
                else
                {
                    OnTopMessageBox.Show(TranslationManager.Translate("Cloud Menu", "No profile available."));
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("SupportSettings", "DownlCloudSettings()", e);
            }
        }

        /// <summary>
        /// Upload two profiles - settings, and markets/flags
        /// </summary>
        /// <param name="md5UserName"></param>
        /// <param name="profile"></param>
        public static void UploadCloudProfile(string md5UserName, string profile)
        {
            // The MD5 user name becomes the vendor client id, and the profile string becomes the
            // token.
            UploadCloudSettings(md5UserName, profile);
        }


        public static void DownloadCloudProfile(string md5UserName, string userName)
        {
            // The MD5 user name becomes the vendor client id, and userName is passed as the token.
            DownlCloudSettings(md5UserName, userName);
        }

        /// <summary>
        /// An empty archive takes the shared profile's place, so its code finds none.
        /// </summary>
        public static bool RemoveCloudProfile(string md5UserName)
        {
            using (WebClient wb = new WebClient())
            {
                wb.Headers["Content-Type"] = "application/zip";
                wb.Headers["vendorClientId"] = System.Web.HttpUtility.UrlEncode(md5UserName);
                // Sends a zero-length body with no token header and returns true only if the reply
                // contains OK. There is no databaseDown check and no try block, so network errors
                // reach the caller.
                return System.Text.Encoding.UTF8.GetString(wb.UploadData(cloudUploadUrl, "POST", new byte[0])).Contains("OK");
            }
        }

        #endregion cloud settings

        /// <summary>
        /// Backup all the current settings
        /// </summary>
        private static void BackupSettings()
        {
            //create the backup dir if not already present
            if (!Directory.Exists(backupDirectory))
            {
                Directory.CreateDirectory(backupDirectory);
            }

            //copy the files to the backup directory
            foreach (string file in getSettings(frmMain.SettingsDir))
            {
                // Same-named files in the backup are overwritten; files found only in the backup
                // remain.
                File.Copy(file, backupDirectory + @"\" + FileNameFromPath(file), true);
            }
        }

        /// <summary>
        /// Get a string array of the full path of all files in the setting directory
        /// excluding settings files that have not been created as yet, added at a later date
        /// and those specifically written by the software at run time
        /// </summary>
        /// <param name="directory"></param>
        private static string[] getSettings(string directory)
        {
            List<string> fileList = new List<string>();

            // Takes top-level *.xml files only. Exclusion is a substring match on the full path,
            // so a file named MyBulk.xml is left out too.
            foreach (string file in Directory.GetFiles(directory, "*.xml"))
            {
                if (!file.Contains("Bulk.xml") && !file.Contains("Icon.xml"))
                {
                    fileList.Add(file);
                }
            }

            return fileList.ToArray();
        }

        /// <summary>
        /// true when the entry name resolves to a location within the given directory
        /// </summary>
        private static bool IsInsideDirectory(string directory, string entryName)
        {
            // A null or empty directory means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling such as C:\S2\ from passing as inside
                // C:\S\.
                basePath += Path.DirectorySeparatorChar;
            }

            string target = Path.GetFullPath(Path.Combine(basePath, entryName));
            // With base C:\S\, Layouts\a.xml resolves to C:\S\Layouts\a.xml and passes, while
            // ..\a.xml resolves to C:\a.xml and fails; case is ignored.
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// get the file name from the full path
        /// </summary>
        /// <param name="full_path"></param>
        private static string FileNameFromPath(string full_path)
        {
            int index = full_path.Length - 1;
            // Scans back to the last backslash, so C:\S\a.xml gives a.xml and a path ending in a
            // backslash gives an empty string. The path must contain a backslash; otherwise the
            // index drops below zero and the indexer throws.
            while (full_path[index] != '\\')
            {
                index--;
            }

            return full_path.Substring(index + 1, full_path.Length - index - 1);
        }
    }
}
