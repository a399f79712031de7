/*
 * Turns tables from an Access database, read through OLE DB, into XML files, and reads those files
 * back from disk, from a password-protected zip archive or from a zip downloaded from a URL.
 * XMLFile<T> is the base for each file type: a subclass's LoadData fills its XMLTable fields by
 * calling XMLTable.LoadData with a SELECT, and Save then serializes the whole subclass with
 * XmlSerializer. Each XMLTable runs its query against the shared static DatabasePath and turns
 * every result row into one XMLROW subclass through its NewRow override. Some tables have NewRow
 * return null and are filled only by deserializing an existing file or by code that adds rows
 * directly. Errors during database reads and file loads are shown in a message box and are not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ionic.Zip;

namespace DB_To_XML_Converter
{
    /// <summary>
    /// Generic base for one XML output file, where T is the subclass itself, so that XmlSerializer
    /// is built for the concrete type and the static Load methods return that type. Public instance
    /// fields of the subclass and of its tables become XML elements, and deserialization needs a
    /// public parameterless constructor on every such type.
    /// </summary>
    public abstract class XMLFile<T>
    {
        public readonly string CopyRightNotice1 = "Copyright ValriBex Limited 2011";
        public readonly string CopyRightNotice2 = "This data is protected by copyright and databse rights.  It is not to be copied, reproduced or otherwise used in part or in whole without express written permission";
        /// <summary>
        /// Set when the object is constructed. When a file is deserialized, the constructor runs
        /// first and the value read from the XML then overwrites this one.
        /// </summary>
        public DateTime CreateDate = DateTime.Now;
        /// <summary>
        /// Private, so XmlSerializer does not write it. Each subclass constructor passes a fixed
        /// name, and both Save overloads append it to a directory.
        /// </summary>
        private readonly string FileName;
        /// <summary>
        /// Defaults to 0 through the parameterless constructors that deserialization uses. A stamp
        /// written to the XML replaces it on load.
        /// </summary>
        public int VersionStamp;

        protected XMLFile(string fileName, int versionStamp)
        {
            FileName = fileName;
            VersionStamp = versionStamp;
        }

        public abstract void LoadData();

        /// <summary>
        /// The order matters: Save serializes whatever the tables hold, so calling it without
        /// LoadData first writes only the rows already in memory.
        /// </summary>
        public void DBConvertToFile()
        {
            LoadData();
            Save();
        }

        /// <summary>
        /// Writes to the static OutputDirectory. A failure to open or serialize is not caught here
        /// and reaches the caller.
        /// </summary>
        public void Save()
        {
            // typeof(T) together with the XmlInclude attributes on T lets the serializer write the
            // concrete row types held in the List<XMLROW> fields.
            var serializer = new XmlSerializer(typeof (T));
            TextWriter xmlWriter = new StreamWriter(OutputDirectory + FileName);
            serializer.Serialize(xmlWriter, this);
            xmlWriter.Close();
            xmlWriter.Dispose();
        }

        /// <summary>
        /// The parameter hides the static OutputDirectory. It is joined to FileName by plain
        /// concatenation, so it must end in a separator: "C:\out" gives "C:\outBulk.xml", while
        /// "C:\out\" gives "C:\out\Bulk.xml".
        /// </summary>
        public void Save(string OutputDirectory)
        {
            var serializer = new XmlSerializer(typeof (T));
            TextWriter xmlWriter = new StreamWriter(OutputDirectory + FileName);
            serializer.Serialize(xmlWriter, this);
            xmlWriter.Close();
            xmlWriter.Dispose();
        }

        /// <summary>
        /// Shared by every XMLFile&lt;T&gt; closed over the same T. It holds the executable's
        /// folder with a trailing backslash, which is the separator the parameterless Save relies
        /// on.
        /// </summary>
        public static string OutputDirectory = Application.StartupPath + "\\";

        /// <summary>
        /// Returns a new deserialized T when the file exists and parses. Otherwise it returns the
        /// obj it was given unchanged, so callers pass a default instance as the fallback. obj must
        /// not be null, because GetType is called on it before the try block.
        /// </summary>
        public static T Load(T obj, string fileName)
        {
            var serializer = new XmlSerializer(obj.GetType());
            if (File.Exists(fileName))
            {
                try
                {
                    // if the file is read-only remove the flag
                    if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        File.SetAttributes(fileName, FileAttributes.Normal);

                    // FileStream with only FileMode.Open asks for read-write access, which fails
                    // on a read-only file. That is why the read-only flag is cleared first.
                    using (var xmlReader = new FileStream(fileName, FileMode.Open))
                    {
                        var newObject = (T) serializer.Deserialize(xmlReader);
                        xmlReader.Close();
                        xmlReader.Dispose();
                        return newObject;
                    }
                }
                catch (Exception e)
                {
                    // Any I/O or XML error ends up here. The method then falls through and returns
                    // obj instead of a partly read object.
                    MessageBox.Show(e.Message);
                }
            }
            return obj;
        }

        /// <summary>
        /// Treats fileName as a zip archive and deserializes one entry from it. The same fallback
        /// rule as Load applies: obj comes back when the file is missing or any step throws.
        /// </summary>
        public static T LoadFromDat(T obj, string fileName)
        {
            var serializer = new XmlSerializer(obj.GetType());
            if (File.Exists(fileName))
            {
                try
                {
                    using (ZipFile zip = ZipFile.Read(fileName))
                    {
                        var ms = new MemoryStream();
                        // The entry name is fixed, so the archive must contain "translation.xml"
                        // whatever T is. A missing entry or a wrong password raises an exception,
                        // which the catch below handles.
                        zip["translation.xml"].ExtractWithPassword(ms, "<ZIP_PASSWORD>");
                        // Extraction leaves the stream positioned at its end. Without rewinding,
                        // the deserializer would see no data and throw.
                        ms.Position = 0;

                        var newObject = (T) serializer.Deserialize(ms);
                        ms.Close();
                        ms.Dispose();
                        return newObject;
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
            return obj;
        }

        /// <summary>
        /// Same as LoadFromDat, but the archive is first downloaded from url into a temporary file,
        /// and the caller chooses the entry name. Download, zip and XML errors all lead to a
        /// message box and the return of obj.
        /// </summary>
        public static T LoadFromUrlDat(T obj, string url, string zipEntry)
        {
            string temporaryFilePath = null;

            try
            {
                var serializer = new XmlSerializer(obj.GetType());

                // GetTempFileName creates an empty file that DownloadFile then overwrites. If this
                // call throws, the path stays null and the finally block skips deletion.
                temporaryFilePath = Path.GetTempFileName();

                var c = new System.Net.WebClient();
                c.DownloadFile(url, temporaryFilePath);

                using (ZipFile zip = ZipFile.Read(temporaryFilePath))
                {
                    MemoryStream ms = new MemoryStream();
                    zip[zipEntry].ExtractWithPassword(ms, "<ZIP_PASSWORD>");
                    ms.Position = 0;

                    T newObject = (T) serializer.Deserialize(ms);
                    ms.Close();
                    ms.Dispose();
                    return newObject;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                // Runs after the successful return as well, so the downloaded archive is removed
                // whether or not deserialization worked.
                if (temporaryFilePath != null && File.Exists(temporaryFilePath))
                {
                    File.Delete(temporaryFilePath);
                }
            }

            return obj;
        }
    }

    /// <summary>
    /// Base for one serialized table. Rows holds the items, and subclasses decide the row type
    /// through NewRow.
    /// </summary>
    public abstract class XMLTable
    {
        /// <summary>
        /// Maps one database row to its XMLROW subclass. The column names read in each row
        /// constructor must match the names the query returns, or the DataRow indexer throws.
        /// </summary>
        protected abstract XMLROW NewRow(DataRow dr);
        /// <summary>
        /// LoadData appends to this list and never clears it, so calling it twice on the same table
        /// leaves every row in the list twice.
        /// </summary>
        public List<XMLROW> Rows = new List<XMLROW>();
        /// <summary>
        /// Static and shared by all tables, so changing it before a LoadData call redirects every
        /// table that loads afterwards.
        /// </summary>
        public static string DatabasePath = "Z:\\DalleVel\\BetfairLive.mdb";

        public XMLTable()
        {

        }

        /// <summary>
        /// Runs the SELECT, fills a DataSet and adds one converted row per result row. Any failure,
        /// such as an open error, bad SQL or a DBNull passed to Convert.ToInt32, is shown and
        /// swallowed. Rows added before the failure stay in the list.
        /// </summary>
        public void LoadData(string SQL)
        {
            var connection = new OleDbConnection();

            try
            {
                connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabasePath + ";Persist Security Info=True";
                connection.Open();

                var adapter = new OleDbDataAdapter();
                adapter.SelectCommand = new OleDbCommand(SQL, connection);

                var ds = new DataSet();
                // Fill leaves the already opened connection open, and it is closed after the
                // try/catch.
                adapter.Fill(ds);

                // Only the first result table is read. A single SELECT produces exactly one table.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Rows.Add(NewRow(dr));
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }

            // Reached on both success and failure, because the catch does not rethrow.
            connection.Close();
        }
    }

    public abstract class XMLROW
    {
    }

    /// <summary>
    /// Rows is typed as List&lt;XMLROW&gt;, so the serializer must be told every concrete row type
    /// it may meet. A row whose type is not listed here makes Serialize throw.
    /// </summary>
    [XmlInclude(typeof (ApplicationOptionsData))]
    [XmlInclude(typeof (CountryData))]
    [XmlInclude(typeof(IconData))]
    [XmlInclude(typeof (HelpAndUsefulLinksData))]
    [XmlInclude(typeof (RaceAbbrieviationsData))]
    [XmlInclude(typeof (RaceTypeData))]
    [XmlInclude(typeof (SoccerClassificationsData))]
    [XmlInclude(typeof (SoccerCouponCategoriesData))]
    [XmlInclude(typeof (SoccerCouponClassificationData))]
    [XmlInclude(typeof (SoccerCouponSortPriorityData))]
    [XmlInclude(typeof (TextReplacementData))]
    [XmlInclude(typeof (VenueManagerData))]
    [XmlInclude(typeof (LinksCategoriesData))]

    public class BulkFile : XMLFile<BulkFile>
    {
        /// <summary>
        /// A separate field from the inherited VersionStamp, and written to the XML as its own
        /// element.
        /// </summary>
        public int Version = 1;
        public ApplicationOptionsTable ApplicationOptionsTable = new ApplicationOptionsTable();
        public CountryTable CountryTable = new CountryTable();
        public IconTable IconTable = new IconTable();
        public HelpAndUsefulLinksTable HelpAndUsefulLinksTable = new HelpAndUsefulLinksTable();
        public RaceAbbrieviationsTable RaceAbbrieviationsTable = new RaceAbbrieviationsTable();
        public RaceTypeTable RaceTypeTable = new RaceTypeTable();
        public SoccerClassificationsTable SoccerClassificationsTable = new SoccerClassificationsTable();
        public SoccerCouponCategoriesTable SoccerCouponCategoriesTable = new SoccerCouponCategoriesTable();
        public SoccerCouponClassificationTable SoccerCouponClassificationTable = new SoccerCouponClassificationTable();
        public SoccerCouponSortPriorityTable SoccerCouponSortPriorityTable = new SoccerCouponSortPriorityTable();
        public TextReplacementTable TextReplacementTable = new TextReplacementTable();
        public VenueManagerTable VenueManagerTable = new VenueManagerTable();
        public LinksCategoriesTable LinksCategoriesTable = new LinksCategoriesTable();
        /// <summary>
        /// Needed by XmlSerializer to build the object before it fills in the fields on load.
        /// </summary>
        public BulkFile() : base("Bulk.xml", 0)
        {

        }

        public BulkFile(int versionStamp) : base("Bulk.xml", versionStamp)
        {

        }

        /// <summary>
        /// Loads thirteen tables one after another. Because each LoadData catches its own errors,
        /// one failing query shows a message and the remaining tables still load.
        /// </summary>
        public override void LoadData()
        {
            ApplicationOptionsTable.LoadData("SELECT [Compatability Level] FROM [Application Options]");
            CountryTable.LoadData("SELECT [Country Code], [Description], [Icon], [Horses], [Greyhounds] FROM [Country]");
            IconTable.LoadData("SELECT [Id], [Category], [Display Name]FROM [Icons]");
            HelpAndUsefulLinksTable.LoadData("SELECT [Category], [Name], [Link], [Startup Default], [Login Default], [Sequence] FROM [Help and Useful Links]");
            // The join returns the columns under their bare names, such as "Race Type", "Icon" and
            // "Text", which are the names RaceAbbrieviationsData reads.
            RaceAbbrieviationsTable.LoadData("SELECT [Race Abbrieviations].[Abbrieviation], [Race Abbrieviations].[Race Type], [Race Abbrieviations].Icon, [Race Type].[Text], [Race Type].Horses, [Race Type].Greyhounds FROM ([Race Type] INNER JOIN [Race Abbrieviations] ON [Race Type].RaceType = [Race Abbrieviations].[Race Type])");
            RaceTypeTable.LoadData("SELECT [RaceType], [Text], [Icon], [Horses], [Greyhounds] FROM [Race Type]");
            SoccerClassificationsTable.LoadData("SELECT [EventId], [Soccer Coupon Category ID] FROM [Soccer Classifications]");
            SoccerCouponCategoriesTable.LoadData("SELECT [ID], [Description], [Sequence], [Icon Id] FROM [Soccer Coupon Categories]");
            SoccerCouponClassificationTable.LoadData("SELECT [Soccer Coupon Category ID], [Description], [Coupon ID], [IconId], [SortPriority] FROM [Soccer Coupon Classification]");
            SoccerCouponSortPriorityTable.LoadData("SELECT [SortPriority], [Description] FROM [Soccer Coupon Sort Priority]");
            TextReplacementTable.LoadData("SELECT [Order], [Category], [Type], [Original Text], [Replacement Text] FROM [Text Replacement]");
            // The icon comes from the joined Country row. A venue whose country code has no match
            // in Country is therefore left out by the inner join.
            VenueManagerTable.LoadData("SELECT [Market Prefix], Venue, Country.Icon, [Venue Manager].[Country Code] FROM ([Venue Manager] INNER JOIN Country ON [Venue Manager].[Country Code] = Country.[Country Code])");
            // DISTINCT with ORDER BY gives one row per link category, sorted by category.
            LinksCategoriesTable.LoadData("SELECT DISTINCT [Help and Useful Links].Category FROM [Help and Useful Links] ORDER BY [Help and Useful Links].Category");
        }
    }
    #region BulkFile files
    public class IconTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new IconData(dr);
        }

        /// <summary>
        /// Scans every row without stopping, so when Ids repeat the last match wins. Returns null
        /// when nothing matches.
        /// </summary>
        public IconData FindById(int Id)
        {
            IconData iconData = null;

            foreach (IconData data in Rows)
            {
                if (data.Id == Id)
                {
                    iconData = data;
                }
            }

            return (iconData);
        }
    }

    public class IconData : XMLROW
    {
        public int Id;
        public string Category;
        public string DisplayName;

        public IconData() { }

        /// <summary>
        /// Convert.ToInt32 throws on a DBNull Id. Inside XMLTable.LoadData that stops the load for
        /// this table at this row.
        /// </summary>
        public IconData(DataRow dr)
        {
            Id = Convert.ToInt32(dr["Id"]);
            Category = dr["Category"].ToString();
            DisplayName = dr["Display Name"].ToString();
        }
    }

    public class ApplicationOptionsTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new ApplicationOptionsData(dr);
        }
    }

    public class ApplicationOptionsData : XMLROW
    {
        public int CompatabilityLevel;
        public ApplicationOptionsData() { }
        public ApplicationOptionsData(DataRow dr)
        {
            CompatabilityLevel = Convert.ToInt32(dr["Compatability Level"]);
        }
    }

    public class CountryTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new CountryData(dr);
        }
    }

    public class CountryData : XMLROW
    {
        public string CountryCode;
        public string Description;
        public int Icon;
        public bool Horses;
        public bool Greyhounds;

        public CountryData() { }

        /// <summary>
        /// Jet Yes/No columns come back as booleans. Convert.ToBoolean passes them through and
        /// throws on DBNull.
        /// </summary>
        public CountryData(DataRow dr)
        {
            CountryCode = dr["Country Code"].ToString();
            Description = dr["Description"].ToString();
            Icon = Convert.ToInt32(dr["Icon"]);
            Horses = Convert.ToBoolean(dr["Horses"]);
            Greyhounds = Convert.ToBoolean(dr["Greyhounds"]);
        }
    }

    public class HelpAndUsefulLinksTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new HelpAndUsefulLinksData(dr);
        }
    }

    public class HelpAndUsefulLinksData : XMLROW
    {
        public string Category;
        public string Name;
        public string Link;
        public bool StartupDefault;
        public bool LoginDefault;
        public int Sequence;

        public HelpAndUsefulLinksData(){}

        public HelpAndUsefulLinksData(DataRow dr)
        {
            Category = dr["Category"].ToString();
            Name = dr["Name"].ToString();
            Link = dr["Link"].ToString();
            StartupDefault = Convert.ToBoolean(dr["Startup Default"]);
            LoginDefault = Convert.ToBoolean(dr["Login Default"]);
            Sequence = Convert.ToInt32(dr["Sequence"]);
        }
    }

    public class RaceAbbrieviationsTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new RaceAbbrieviationsData(dr);
        }
    }

    public class RaceAbbrieviationsData : XMLROW
    {
        public string Abbrieviation;
        public int RaceType;
        public int Icon;
        public string Text;
        public bool Horses;
        public bool Greyhounds;

        public RaceAbbrieviationsData() { }

        public RaceAbbrieviationsData(DataRow dr)
        {
            Abbrieviation = dr["Abbrieviation"].ToString();
            // Read from the Race Abbrieviations side of the join, whose value equals the RaceType
            // key of the joined Race Type row.
            RaceType = Convert.ToInt32(dr["Race Type"]);
            Icon = Convert.ToInt32(dr["Icon"]);
            Text = dr["Text"].ToString();
            Horses = Convert.ToBoolean(dr["Horses"]);
            Greyhounds = Convert.ToBoolean(dr["Greyhounds"]);
        }
    }

    public class RaceTypeTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new RaceTypeData(dr);
        }
    }

    public class RaceTypeData : XMLROW
    {
        public int RaceType;
        public string Text;
        public int Icon;
        public bool Horses;
        public bool Greyhounds;

        public RaceTypeData() { }

        public RaceTypeData(DataRow dr)
        {
            RaceType = Convert.ToInt32(dr["RaceType"]);
            Text = dr["Text"].ToString();
            Icon = Convert.ToInt32(dr["Icon"]);
            Horses = Convert.ToBoolean(dr["Horses"]);
            Greyhounds = Convert.ToBoolean(dr["Greyhounds"]);
        }
    }

    public class SoccerClassificationsTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new SoccerClassificationsData(dr);
        }
    }

    public class SoccerClassificationsData : XMLROW
    {
        public int EventId;
        public int SoccerCouponCategoryID;

        public SoccerClassificationsData() { }

        public SoccerClassificationsData(DataRow dr)
        {
            EventId = Convert.ToInt32(dr["EventId"]);
            SoccerCouponCategoryID = Convert.ToInt32(dr["Soccer Coupon Category ID"]);
        }
    }

    public class SoccerCouponCategoriesTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new SoccerCouponCategoriesData(dr);
        }
    }

    public class SoccerCouponCategoriesData : XMLROW
    {
        public int ID;
        public string Description;
        public int Sequence;
        public int IconId;

        public SoccerCouponCategoriesData() { }

        public SoccerCouponCategoriesData(DataRow dr)
        {
            ID = Convert.ToInt32(dr["ID"]);
            Description = dr["Description"].ToString();
            Sequence = Convert.ToInt32(dr["Sequence"]);
            IconId = Convert.ToInt32(dr["Icon Id"]);
        }
    }

    public class SoccerCouponClassificationTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new SoccerCouponClassificationData(dr);
        }
    }

    public class SoccerCouponClassificationData : XMLROW
    {
        public int SoccerCouponCategoryID;
        public string Description;
        public int CouponID;
        public int IconId;
        public int SortPriority;

        public SoccerCouponClassificationData(){}

        public SoccerCouponClassificationData(DataRow dr)
        {
            SoccerCouponCategoryID = Convert.ToInt32(dr["Soccer Coupon Category ID"]);
            Description = dr["Description"].ToString();
            CouponID = Convert.ToInt32(dr["Coupon ID"]);
            IconId = Convert.ToInt32(dr["IconId"]);
            SortPriority = Convert.ToInt32(dr["SortPriority"]);
        }

    }

    public class SoccerCouponSortPriorityTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new SoccerCouponSortPriorityData(dr);
        }
    }

    public class SoccerCouponSortPriorityData : XMLROW
    {
        public int SortPriority;
        public string Description;

        public SoccerCouponSortPriorityData() { }

        public SoccerCouponSortPriorityData(DataRow dr)
        {
            SortPriority = Convert.ToInt32(dr["SortPriority"]);
            Description = dr["Description"].ToString();
        }
    }

    public class TextReplacementTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new TextReplacementData(dr);
        }
    }

    public class TextReplacementData : XMLROW
    {
        public int Order;
        public string Category;
        public string Type;
        public string OriginalText;
        public string ReplacementText;

        public TextReplacementData(){}

        public TextReplacementData(DataRow dr)
        {
            Order = Convert.ToInt32(dr["Order"]);
            Category = dr["Category"].ToString();
            Type = dr["Type"].ToString();
            OriginalText = dr["Original Text"].ToString();
            ReplacementText = dr["Replacement Text"].ToString();
        }
    }

    public class VenueManagerTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new VenueManagerData(dr);
        }
    }

    public class VenueManagerData : XMLROW
    {
        public string MarketPrefix;
        public string Venue;
        public string CountryCode;
        public int Icon;

        public VenueManagerData() { }

        /// <summary>
        /// Lets code build a venue row directly, without a DataRow.
        /// </summary>
        public VenueManagerData(string MarketPrefix, string Venue, string CountryCode, int Icon)
        {
            this.MarketPrefix = MarketPrefix;
            this.Venue = Venue;
            this.CountryCode = CountryCode;
            this.Icon = Icon;
        }

        public VenueManagerData(DataRow dr)
        {
            MarketPrefix = dr["Market Prefix"].ToString();
            Venue = dr["Venue"].ToString();
            CountryCode = dr["Country Code"].ToString();
            Icon = Convert.ToInt32(dr["Icon"]);
        }
    }

    public class LinksCategoriesTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return (new LinksCategoriesData(dr));
        }
    }

    public class LinksCategoriesData : XMLROW
    {
        public string Category;
        public LinksCategoriesData() { }
        public LinksCategoriesData(DataRow dr)
        {
            Category = dr["Category"].ToString();
        }
    }
    #endregion

    /// <summary>
    /// Has no query of its own. Its rows exist only through deserializing an existing file or
    /// through code that adds rows.
    /// </summary>
    [XmlInclude(typeof(FtpSecurityData))]
    public class FtpSecurityFile : XMLFile<FtpSecurityFile>
    {
        public FtpSecurityTable FtpSecurityTable = new FtpSecurityTable();

        public FtpSecurityFile(int versionStamp)
            : base("FtpSecurityFile.xml", versionStamp)
        {

        }

        public FtpSecurityFile()
            : base("FtpSecurityFile.xml", 0)
        {

        }

        /// <summary>
        /// Left empty, so DBConvertToFile on this type saves whatever FtpSecurityTable already
        /// holds.
        /// </summary>
        public override void LoadData()
        {

        }

        /// <summary>
        /// A fixed full path kept apart from the FileName that Save uses with OutputDirectory.
        /// </summary>
        public static string FilePath = "Z:\\DalleVel\\FtpSecurityFile.xml";
    }

    public class FtpSecurityTable : XMLTable
    {
        /// <summary>
        /// Returns null because this table is never loaded from SQL.
        /// </summary>
        protected override XMLROW NewRow(DataRow dr)
        {
            return null;
        }

        /// <summary>
        /// Compares Ids with ordinal string equality. When Ids repeat, the last match is returned,
        /// and null when there is none.
        /// </summary>
        public FtpSecurityData FindById(string Id)
        {
            FtpSecurityData data = null;

            foreach (FtpSecurityData ftpData in Rows)
            {
                if (ftpData.Id == Id)
                {
                    data = ftpData;
                }
            }

            return data;
        }

    }

    public class FtpSecurityData : XMLROW
    {
        public string Id;
        public string Url;
        public string UserName;
        public string Password;
        public bool Passive;
        public bool Binary;
        public bool KeepAlive;

        public FtpSecurityData() { }
    }

    /// <summary>
    /// Holds one table, filled from the EventIcons query.
    /// </summary>
    [XmlInclude(typeof(EventIconsData))]
    public class IconFile : XMLFile<IconFile>
    {
        public EventIconsTable EventIconsTable = new EventIconsTable();

        public IconFile() : base("Icon.xml", 0)
        {
        }

        public IconFile(int versionStamp) : base("Icon.xml", versionStamp)
        {
            
        }

        public override void LoadData()
        {
            EventIconsTable.LoadData("SELECT [EventId], [Icon], [Default 1st Child Icon], [Default 2nd Child Icon], [Default 3rd Child Icon] FROM [EventIcons]");
        }
    }

    public class EventIconsTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new EventIconsData(dr);
        }

        /// <summary>
        /// Linear scan, so the last row with the EventId wins. Returns null when none matches.
        /// </summary>
        public EventIconsData FindByEventId(long EventId)
        {
            EventIconsData EventIconsData = null;

            foreach (EventIconsData data in Rows)
            {
                if (data.EventId == EventId)
                {
                    EventIconsData = data;
                }
            }

            return (EventIconsData);
        }
    }

    public class EventIconsData : XMLROW
    {
        public long EventId;
        public int Icon;
        public int Default1stChildIcon;
        public int Default2ndChildIcon;
        public int Default3rdChildIcon;

        public EventIconsData() { }

        public EventIconsData(DataRow dr)
        {
            // EventId is read as a 64-bit value, unlike the other ids, which are read as Int32.
            EventId = Convert.ToInt64(dr["EventId"]);
            Icon = Convert.ToInt32(dr["Icon"]);
            Default1stChildIcon = Convert.ToInt32(dr["Default 1st Child Icon"]);
            Default2ndChildIcon = Convert.ToInt32(dr["Default 2nd Child Icon"]);
            Default3rdChildIcon = Convert.ToInt32(dr["Default 3rd Child Icon"]);
        }
    }

    [XmlInclude(typeof(TrackData))]
    public class TrackFile : XMLFile<TrackFile>
    {
        public int Version = 1;
        public TrackTable TrackTable = new TrackTable();

        public TrackFile() : base("RaceCourseAbbreviations.xml", 0)
        {

        }

        public TrackFile(int versionStamp) : base("RaceCourseAbbreviations.xml", versionStamp)
        {

        }

        public override void LoadData()
        {
            // Only English-language venue rows are exported. Language is also read back into
            // TrackData.LanguageCode.
            TrackTable.LoadData("SELECT [Market Prefix], Venue, [Country Code], [Language] FROM [Venue Manager] WHERE ([Language] = 'EN')");
        }
    }

    public class TrackTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new TrackData(dr);
        }
    }

    public class TrackData : XMLROW
    {
        public string MarketPrefix;
        public string Venue;
        public string CountryCode;
        public string LanguageCode;

        public TrackData() { }

        public TrackData(DataRow dr)
        {
            MarketPrefix = dr["Market Prefix"].ToString();
            Venue = dr["Venue"].ToString();
            CountryCode = dr["Country Code"].ToString();
            LanguageCode = dr["Language"].ToString();
        }
    }

    /// <summary>
    /// Three tables. TranslationTable stores the type description instead of the numeric id.
    /// </summary>
    [XmlInclude(typeof(TranslationData))]
    [XmlInclude(typeof(TranslationTypeData))]
    [XmlInclude(typeof(LanguageData))]
    public class TranslationFile : XMLFile<TranslationFile>
    {
        public TranslationTypeTable TranslationTypeTable = new TranslationTypeTable();
        public TranslationTable TranslationTable = new TranslationTable();
        public LanguageTable LanguageTable = new LanguageTable();

        public TranslationFile()
            : base("Translation.xml", 0)
        {

        }

        public TranslationFile(int versionStamp)
            : base("Translation.xml", versionStamp)
        {

        }

        /// <summary>
        /// The three queries run independently. Each table's errors are reported separately, and
        /// the later tables still load.
        /// </summary>
        public override void LoadData()
        {
            LanguageTable.LoadData("SELECT [LanguageCode], [Description], [BetfairLanguageCode] FROM [Language]");
            TranslationTypeTable.LoadData("SELECT [TranslationTypeID], [Description] FROM [Translation Type]");
            // The alias makes the description come back under the column name "TranslationType",
            // which is the name TranslationData reads.
            TranslationTable.LoadData("SELECT [Translation Type].Description AS TranslationType, [Translation].English, [Translation].LanguageCode, [Translation].[Translation] FROM ([Translation] INNER JOIN\t[Translation Type] ON [Translation].[TranslationTypeID] = [Translation Type].[TranslationTypeID])");
        }
    }

    public class TranslationTypeTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new TranslationTypeData(dr);
        }
    }

    public class TranslationTypeData : XMLROW
    {
        public int TranslationTypeID;
        public string Description;
        public TranslationTypeData() { }

        public TranslationTypeData(DataRow dr)
        {
            TranslationTypeID = Convert.ToInt32(dr["TranslationTypeID"]);
            Description = dr["Description"].ToString();
        }
    }

    public class TranslationTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new TranslationData(dr);
        }
    }

    public class TranslationData : XMLROW
    {
        public string TranslationType;
        public string English;
        public string LanguageCode;
        public string Translation;

        public TranslationData() { }

        public TranslationData(DataRow dr)
        {
            TranslationType = dr["TranslationType"].ToString();
            English = dr["English"].ToString();
            LanguageCode = dr["LanguageCode"].ToString();
            Translation = dr["Translation"].ToString();
        }
    }

    public class LanguageTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return new LanguageData(dr);
        }
    }

    public class LanguageData : XMLROW
    {
        public string LanguageCode;
        public string Description;
        public string BetfairLanguageCode;

        public LanguageData() { }

        public LanguageData(DataRow dr)
        {
            LanguageCode = dr["LanguageCode"].ToString();
            Description = dr["Description"].ToString();
            BetfairLanguageCode = dr["BetfairLanguageCode"].ToString();
        }

        /// <summary>
        /// List controls show items by calling ToString, so a LanguageData placed in one displays
        /// its Description.
        /// </summary>
        public override string ToString()
        {
          return Description;
        }
    }

    /// <summary>
    /// Holds three tables, and none of them builds rows from SQL. Content comes from a loaded file
    /// or from code that adds rows.
    /// </summary>
    [XmlInclude(typeof(VersionsData))]
    [XmlInclude(typeof(SplashPageData))]
    [XmlInclude(typeof(ExchangeSplashPageData))]
    public class VersionsFile : XMLFile<VersionsFile>
    {
        public string ForumQuestion;
        public VersionsTable versionsTable = new VersionsTable();
        public SplashPageTable splashPageTable = new SplashPageTable();
        public ExchangeSplashPageTable exchangeSplashPageTable = new ExchangeSplashPageTable();

        public VersionsFile(int versionStamp) : base("Versions.xml", versionStamp)
        {
        }

        public VersionsFile() : base("Versions.xml", 0)
        {
            
        }

        /// <summary>
        /// Left empty, so saving this type writes the in-memory tables as they are.
        /// </summary>
        public override void LoadData()
        {
        }
    }

    #region Versions File
    /// <summary>
    /// Its NewRow returns null, so the rows are built in code with VersionsData's two-argument
    /// constructor or come from a loaded file.
    /// </summary>
    public class VersionsTable : XMLTable
    {
        protected override XMLROW NewRow(DataRow dr)
        {
            return null;
        }

        /// <summary>
        /// When Ids repeat, the last matching row is returned, and null when there is none.
        /// </summary>
        public VersionsData FindById(string Id)
        {
            VersionsData ftpData = null;

            foreach (VersionsData data in Rows)
            {
                if (data.Id == Id)
                {
                    ftpData = data;
                }
            }

            return ftpData;
        }

        /// <summary>
        /// Increments every row whose Id matches, so duplicate Ids are all bumped. An Id with no
        /// row changes nothing.
        /// </summary>
        public void IncrementById(string Id)
        {
            foreach (VersionsData versionsData in Rows)
            {
                if (versionsData.Id == Id)
                {
                    versionsData.Version = versionsData.Version + 1;
                }
            }
        }
    }

    public class VersionsData : XMLROW
    {
        public string Id;
        public int Version;

        public VersionsData(){}

        public VersionsData(string Id, int Version)
        {
            this.Id = Id;
            this.Version = Version;
        }
    }

    public class SplashPageTable : XMLTable
    {
        public bool LanguageFlag;

        protected override XMLROW NewRow(DataRow dr)
        {
            return null;
        }

        public SplashPageData FindByLanguageCode(string LanguageCode)
        {
            SplashPageData Data = null;

            foreach (SplashPageData SplashData in Rows)
            {
                if (SplashData.LanguageCode == LanguageCode)
                {
                    Data = SplashData;
                }
            }

            return Data;
        }
    }

    public class SplashPageData : XMLROW
    {
        public string LanguageCode;
        public string SplashPage;

        public SplashPageData(){}

        public SplashPageData(string LanguageCode, string SplashPage)
        {
            this.LanguageCode = LanguageCode;
            this.SplashPage = SplashPage;
        }
    }

    public class ExchangeSplashPageTable : XMLTable
    {
        public bool ExchangeLanguageFlag;

        protected override XMLROW NewRow(DataRow dr)
        {
            return null;
        }

        /// <summary>
        /// Searches the rows of one exchange and prefers the exact language. It falls back to the
        /// first "EN" row seen before the exact match. For rows X/EN, X/FR: asking for FR returns
        /// X/FR, asking for DE returns X/EN, and asking for an exchange with no rows returns null.
        /// </summary>
        public ExchangeSplashPageData FindByExchangeLanguageCode(string Exchange, string LanguageCode)
        {
            ExchangeSplashPageData exchangeSplashPageData = null;

            foreach (ExchangeSplashPageData Data in Rows)
            {
                if (Data.Exchange == Exchange)
                {
                    // The null check keeps the first English row as the fallback. Later English
                    // rows do not replace it.
                    if (Data.LanguageCode == "EN" && exchangeSplashPageData == null)
                    {
                        exchangeSplashPageData = Data;
                    }

                    // An exact match replaces any fallback and stops the loop, so the first exact
                    // match is returned. Asking for "EN" matches on the first English row.
                    if (Data.LanguageCode == LanguageCode)
                    {
                        exchangeSplashPageData = Data;
                        break;
                    }
                }
            }

            return exchangeSplashPageData;
        }
    }

    public class ExchangeSplashPageData : XMLROW
    {
        public string Exchange;
        public string LanguageCode;
      public string SplashPage;

        public ExchangeSplashPageData(){}

        public ExchangeSplashPageData(string Exchange, string LanguageCode, string SplashPage)
        {
            this.Exchange = Exchange;
            this.LanguageCode = LanguageCode;
            this.SplashPage = SplashPage;
        }
    }
    #endregion
}
