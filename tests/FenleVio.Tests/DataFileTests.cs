/*
 * Round-trips the data-file classes through temporary folders. BulkFile and TranslationFile are
 * saved as XML and loaded back, the versions table is searched and incremented in memory, and
 * FileUtil's gzip helpers are tried on good and bad input. Each test makes its own random folder
 * under the temp path, so no two tests share files.
 */
using System.IO;
using DB_To_XML_Converter;
using DB_To_XML_Converter.Utils;
using Ionic.Zip;
using Xunit;

namespace FenleVio.Tests
{
    public class DataFileTests
    {
        private static string NewFolder()
        {
            // The trailing separator lets callers append a file name directly, as in folder +
            // "Bulk.xml".
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void BulkFileSavesLoadsAndFindsRows()
        {
            string folder = NewFolder();
            BulkFile bulk = new BulkFile(7);
            bulk.IconTable.Rows.Add(new IconData { Id = 1, Category = "Sport", DisplayName = "Soccer" });
            bulk.IconTable.Rows.Add(new IconData { Id = 2, Category = "Sport", DisplayName = "Tennis" });
            bulk.HelpAndUsefulLinksTable.Rows.Add(new HelpAndUsefulLinksData { Name = "Help", Link = "help.html", StartupDefault = true });
            bulk.Save(folder);

            // Load fills the fresh instance from the file Save wrote; the version stamp 7 given to
            // the constructor must come back.
            BulkFile loaded = BulkFile.Load(new BulkFile(), folder + "Bulk.xml");
            Assert.Equal(7, loaded.VersionStamp);
            Assert.Equal("Tennis", loaded.IconTable.FindById(2).DisplayName);
            // FindById gives null for an id that has no row.
            Assert.Null(loaded.IconTable.FindById(3));

            loaded.IconTable.FindById(2).DisplayName = "Darts";
            // Saving again overwrites Bulk.xml, so the edited display name is what the reload
            // finds.
            loaded.Save(folder);
            Assert.Equal("Darts", BulkFile.Load(new BulkFile(), folder + "Bulk.xml").IconTable.FindById(2).DisplayName);
        }

        [Fact]
        public void VersionsTableFindsAndIncrements()
        {
            VersionsFile versions = new VersionsFile();
            versions.versionsTable.Rows.Add(new VersionsData("Bulk.xml", 4));
            versions.versionsTable.Rows.Add(new VersionsData("Icon.xml", 9));

            versions.versionsTable.IncrementById("Bulk.xml");
            // An unknown id adds no row and throws nothing; the known row goes from 4 to 5.
            versions.versionsTable.IncrementById("Unknown.xml");

            Assert.Equal(5, versions.versionsTable.FindById("Bulk.xml").Version);
            Assert.Equal(9, versions.versionsTable.FindById("Icon.xml").Version);
            Assert.Null(versions.versionsTable.FindById("Unknown.xml"));
        }

        [Fact]
        public void TranslationFileLoadsFromDat()
        {
            string folder = NewFolder();
            TranslationFile translation = new TranslationFile();
            translation.LanguageTable.Rows.Add(new LanguageData { LanguageCode = "EN", Description = "English", BetfairLanguageCode = "en" });
            translation.TranslationTable.Rows.Add(new TranslationData { TranslationType = "Menu", English = "Back", LanguageCode = "EN", Translation = "Back" });
            translation.Save(folder);
            // Packs the saved XML into a password-protected zip as the .dat file, with the entry
            // at the archive root under a lowercase name, the form LoadFromDat reads.
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = "<ZIP_PASSWORD>";
                zip.AddFile(folder + "Translation.xml", "").FileName = "translation.xml";
                zip.Save(folder + "xl.dat");
            }

            TranslationFile loaded = TranslationFile.LoadFromDat(new TranslationFile(), folder + "xl.dat");

            // LanguageData's ToString gives its Description.
            Assert.Equal("English", loaded.LanguageTable.Rows[0].ToString());
            Assert.Equal("Back", ((TranslationData)loaded.TranslationTable.Rows[0]).English);
        }

        [Fact]
        public void GZipCompressAndDecompressRoundTrip()
        {
            string file = NewFolder() + "Icon.xml";
            File.WriteAllText(file, "<IconFile>data</IconFile>");

            FileUtil.GZipCompress(file);
            // The compressed output goes to a new file with .gz appended to the name.
            Assert.NotEqual("<IconFile>data</IconFile>", File.ReadAllText(file + ".gz"));
            FileUtil.GZipDecompress(file + ".gz");

            // The .gz path is read again, so GZipDecompress is expected to leave the plain text in
            // that same file.
            Assert.Equal("<IconFile>data</IconFile>", File.ReadAllText(file + ".gz"));
        }

        [Fact]
        public void GZipDecompressOfABadFileKeepsItsBytes()
        {
            string file = NewFolder() + "Icon.bak.gz";
            File.WriteAllText(file, "<IconFile>not gzip</IconFile>");

            // ThrowsAny accepts any exception type, so the test does not depend on which stream
            // error the bad data raises.
            Assert.ThrowsAny<System.Exception>(() => FileUtil.GZipDecompress(file));

            // After the failed decompress the file must still hold its original text.
            Assert.Equal("<IconFile>not gzip</IconFile>", File.ReadAllText(file));
        }
    }
}
