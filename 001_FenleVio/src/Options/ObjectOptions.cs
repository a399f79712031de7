/*
 * Saves option objects as XML under the application's settings directory, one file per concrete
 * type named after that type, with profile copies in a per-scheme subfolder. Saving and loading
 * both clear a read-only attribute before opening the file. A failed save shows an error dialog; a
 * failed or missing load falls back to the object passed in. Loading a profile reads into a fresh
 * instance and then hands it to SetObject to copy into the live object. The menu below builds its
 * market-control option items only when its drop-down first opens.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using FenleVio.CoreDataTypes;
using FenleVio.Forms;
using BetfairAPI.DataTypes;

namespace FenleVio.Options
{
    /// <summary>
    /// These XmlInclude attributes let the serializer recognise the listed derived types when they
    /// appear in members declared with a base type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Graphs.LinePriceGraph.LinePriceGraphOptions))]
    [XmlInclude(typeof(Graphs.TradedVolumeGraph.TradedVolumeGraphOptions))]
    [XmlInclude(typeof(Graphs.CandleStickPriceGraph.CandleStickPriceGraphOptions))]
    [XmlInclude(typeof(Graphs.WeightOfMoneyGraph.WeightOfMoneyGraphOptions))]
    [XmlInclude(typeof(Graphs.BetfairMarketGraph.BetfairMarketGraphOptions))]
    [XmlInclude(typeof(Graphs.TradedVolumeMovingAverageGraph.TradedVolumeMovingAverageGraphOptions))]
    [XmlInclude(typeof(Graphs.WeightOfMoneyGraph.WeightOfMoneyGraphOptions))]
    [XmlInclude(typeof(Graphs.MacdGraph.MacdGraphOptions))]
    [XmlInclude(typeof(Controls.RaceTimer.RaceTimerValue))]
    public abstract class ObjectOptions<T>
    {
        /// <summary>
        /// LoadCustomProfile deserializes into the instance this returns, so the serializer works
        /// with the concrete subclass.
        /// </summary>
        protected abstract T NewObjectOptions();

        public string Path = "";
        /// <summary>
        /// Copies obj's values into this instance; LoadCustomProfile passes it the object read from
        /// a profile file.
        /// </summary>
        protected abstract void SetObject(object obj);

        protected void Save(string fileName, XmlSerializer serializer)
        {
            try
            {
                // The read-only flag is cleared first, because opening the existing file for
                // writing would otherwise fail.
                if (System.IO.File.Exists(fileName) && (System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    System.IO.File.SetAttributes(fileName, System.IO.FileAttributes.Normal);
                }

                // FileMode.Create truncates any existing file, so the whole object is rewritten on
                // every save.
                using (FileStream Stream = new FileStream(fileName, FileMode.Create))
                {
                    serializer.Serialize(Stream, this);
                    Stream.Close();
                    Stream.Dispose();
                }
            }
            catch (Exception ee)
            {
                // The error is shown and swallowed, so callers cannot tell that the save failed.
                new ErrorMessageBox(ee.Message).ShowDialog();
            }
        }


        public void SaveCoreOptions()
        {
            // For an options class named Foo this writes SettingsDir plus Foo.xml, the same path
            // FileName returns for that type.
            Save(frmMain.SettingsDir + GetType().Name + ".xml", new System.Xml.Serialization.XmlSerializer(GetType()));
        }

        public virtual void SaveCustomProfile(string scheme)
        {
            // With scheme Dark this writes SettingsDir\Dark\Foo.xml; the folder is not created
            // here, so if it is missing the error dialog reports it.
            Save(frmMain.SettingsDir + scheme + "\\" + GetType().Name + ".xml", new System.Xml.Serialization.XmlSerializer(GetType()));
        }

        public static T LoadCoreOptions(T obj)
        {
            // The object passed in is also the fallback, returned unchanged if the file is absent
            // or cannot be read.
            return Load(obj, FileName(obj.GetType()));
        }


        public static T Load(T obj, string fileName)
        {
            // The serializer is built for obj's runtime type, so a subclass file is read back as
            // that subclass.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            if (File.Exists(fileName))
            {
                try
                {
                    if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(fileName, FileAttributes.Normal);
                    }
                    using (FileStream stream = new FileStream(fileName, FileMode.Open))
                    {
                        // The caller gets this new object rather than obj, so it must use the
                        // return value.
                        T temp = (T)serializer.Deserialize(stream);
                        stream.Close();
                        stream.Dispose();
                        return temp;
                    }
                }
                catch (Exception exception)
                {
                    // Load failures are logged, not shown, and execution falls through to return
                    // obj.
                    ErrorManager.LogException(obj, "Load(T obj, string fileName)", exception);
                }
            }
            return obj;
        }

        public void LoadCustomProfile(string scheme)
        {
            // If the profile file is missing, Load returns the fresh default, so SetObject resets
            // this instance to default values.
            SetObject((Load(NewObjectOptions(), frmMain.SettingsDir + scheme + "\\" + GetType().Name + ".xml")));
        }

        public static string FileName(Type a)
        {
            return frmMain.SettingsDir + a.Name + ".xml";
        }
    }

	 public class ApplicationOptionsMenu : FenleVioToolStripMenuItem<ApplicationOptionsManager>
    {
        public ApplicationOptionsMenu(ApplicationOptionsManager gvo, IMarketSuscriber ctrl)
            : base(gvo, TranslationManager.Translate("Market Control", TranslationManager.Translate("Market Control", "Visual Options")))
        {
            ImageKey = "136";
            // This empty placeholder gives the menu a drop-down to open; PoplulateItems replaces
            // it with the real items.
            DropDownItems.Add("");
        }

        protected override void OnDropDownShow(EventArgs e)
        {
            PoplulateItems();
            base.OnDropDownShow(e);
        }

        /// <summary>
        /// Set once the items are built, so later openings reuse them instead of rebuilding.
        /// </summary>
        bool menuItemsSet = false;
        protected void PoplulateItems()
        {
            if (menuItemsSet)
                return;

            DropDownItems.Clear();

            EnhancedTypeEnumSubMenu<BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum> priceProjectionMenu = new EnhancedTypeEnumSubMenu<BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum>(ApplicationOptionsManager.LadderOptions.PriceDisplay, TranslationManager.Translate("Ladder Menu", "Price Display"), "Ladder Menu", "10");
            ToolStripMenuItem toBeRemoved = null;
            // Finds the price display entry whose text equals the translated None label, so that
            // choice can be removed from the submenu.
            foreach (ToolStripMenuItem menuItem in priceProjectionMenu.DropDownItems)
                if (menuItem.Text == TranslationManager.Translate("Market Control", "None")) toBeRemoved = menuItem;
            priceProjectionMenu.DropDownItems.Remove(toBeRemoved);

            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowLTPFlash, TranslationManager.Translate("Market Control", "Show LTP Flash"), "153", "203"));
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowPriceChangeFlash, TranslationManager.Translate("Market Control", "Show Price Change Flash"), "204", "205"));

            DropDownItems.Add(new ToolStripSeparator());

            DropDownItems.Add(new EnhancedTypeIntSubMenu(ApplicationOptionsManager.ApplicationOptions.GridPrices, TranslationManager.Translate("Market Control", "Number of Prices"), 3, 50, null, "226"));

            DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.OnSelectionChangeEnum>(ApplicationOptionsManager.ApplicationOptions.OnSelectionChange, TranslationManager.Translate("Market Control", "On Selection Change"), "Market Control", "236"));

            DropDownItems.Add(new EnhancedTypeEnumSubMenu<SelectionSortOptions.SelectionSortTypeEnum>(ApplicationOptionsManager.SelectionSortOptions.SortType, TranslationManager.Translate("Market Control", "Default Sort"), "Market Control", "99"));

            DropDownItems.Add(new WeightOfMoneyOptions.WeightOfMoney_Menu(ApplicationOptionsManager.WeightOfMoneyOptions));

            // The price display submenu is added last, after the other items.
            DropDownItems.Add(priceProjectionMenu);
            menuItemsSet = true;
        }
    }
}
