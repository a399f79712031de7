/*
 * Keeps a process-wide list of paired option sets, one for a floating market grid and one for a
 * ladder, and saves and loads it as XML. The static instance is read from the default file when
 * the type is first used. The static constructor then hooks its Save and LoadScheme onto the
 * profile scheme manager's events. GetNextOptions hands out slots in order and grows the list when
 * callers ask for more slots than were loaded. LoadScheme pushes a scheme's values into the
 * existing slots through SetObject2 and appends any extra entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;
using static FenleVio.Forms.Floating_Controls.FloatingMarketControlForm;

namespace FenleVio.Controls
{
    public class GridAndLadderOptions
    {
        public FloatingMarketControlOptions FloatingMarketControlOptions = new FloatingMarketControlOptions();
        public LadderFormOptions LadderFormOptions = new LadderFormOptions();
    }

    [Serializable]
    public class MultiMarketOptions : List<GridAndLadderOptions>
    {
        /// <summary>
        /// Holds the saved list when the default file exists and reads cleanly, otherwise an empty
        /// list.
        /// </summary>
        public static readonly MultiMarketOptions MarketOptions = Load(new MultiMarketOptions());

        static MultiMarketOptions()
        {
            // Static field initializers run before this body, so MarketOptions is already set when
            // its methods are subscribed.
            ProfileSchemeManager.SaveSettingsScheme.EventHandlers += MarketOptions.Save;
            ProfileSchemeManager.LoadSettingsScheme.EventHandlers += MarketOptions.LoadScheme;
        }

        /// <summary>
        /// Counts slots handed out so far; nothing here resets it.
        /// </summary>
        int counter = 0;
        public GridAndLadderOptions GetNextOptions()
        {
            // With two loaded slots, the third call makes counter 3, which is more than Count 2,
            // so a default entry is added and this[2] is returned.
            if (++counter > Count)
            {
                this.Add(new GridAndLadderOptions());
            }

            return this[counter - 1];
        }

        public void Save()
        {
            // An empty scheme selects the default file location.
            Save("");
        }

        public void Save(string scheme)
        {
            try
            {
                XmlSerializer Serializer = new XmlSerializer(this.GetType());
                string fName = "";
                if (scheme == "")
                    fName = ObjectOptions<FloatingForm.FloatingControlOptions>.FileName(this.GetType());
                else
                    fName = frmMain.SettingsDir + scheme + "\\" + this.GetType().Name + ".xml";
                if (File.Exists(fName))
                {
                    // Clears the read-only flag so FileMode.Create can overwrite the file; setting
                    // Normal also drops any other attributes.
                    if ((File.GetAttributes(fName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        File.SetAttributes(fName, FileAttributes.Normal);
                }

                using (FileStream stream = new FileStream(fName, FileMode.Create))
                {
                    Serializer.Serialize(stream, this);
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Save failures go to a dialog and are not rethrown.
                new Forms.ErrorMessageBox(ex.Message).ShowDialog();
            }
        }

        public static MultiMarketOptions Load(MultiMarketOptions obj)
        {
            return Load(obj, "");
        }
        public static MultiMarketOptions Load(MultiMarketOptions obj, string fileName)
        {
            XmlSerializer Serializer = new XmlSerializer(obj.GetType());
            // An empty name selects the same default file that Save("") writes.
            if (fileName == "")
                fileName = ObjectOptions<FloatingForm.FloatingControlOptions>.FileName(obj.GetType());
            if (File.Exists(fileName))
            {
                try
                {
                    if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        File.SetAttributes(fileName, FileAttributes.Normal);
                    using (FileStream stream = new FileStream(fileName, FileMode.Open))
                    {
                        MultiMarketOptions result = (MultiMarketOptions)Serializer.Deserialize(stream);
                        stream.Close();
                        stream.Dispose();
                        return result;
                    }
                }
                catch (Exception e)
                {
                    // A failed read is logged, and control falls through to return the caller's
                    // object.
                    ErrorManager.LogException("MultiMarketOptions", "Load(MultiMarketOptions obj)", e);
                }
            }

            // A missing or unreadable file yields the object passed in, unchanged.
            return obj;
        }

        public void LoadScheme(string scheme)
        {
            // Builds the same scheme path that Save(scheme) writes.
            MultiMarketOptions temp = Load(new MultiMarketOptions(), frmMain.SettingsDir + scheme + "\\" + this.GetType().Name + ".xml");
            // If this list has 3 entries and the scheme has 5, entries 0 to 2 are updated in place
            // and entries 3 and 4 are appended.
            int count = Count < temp.Count ? Count : temp.Count;

            for (int i = 0; i < count; i++)
            {
                this[i].FloatingMarketControlOptions.SetObject2(temp[i].FloatingMarketControlOptions);
                this[i].LadderFormOptions.SetObject2(temp[i].LadderFormOptions);
            }
            
            // When the scheme is shorter, the extra local slots keep their current values.
            if (temp.Count > Count)
            {
                for (int i = count; i < temp.Count; i++)
                {
                    Add(temp[i]);
                }
            }
        }

    }
}
