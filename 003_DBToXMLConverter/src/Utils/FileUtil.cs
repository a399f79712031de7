using System;
using System.IO;
using System.Net;
using System.IO.Compression;
using Ionic.Zip;
using ZipFile = Ionic.Zip.ZipFile;

namespace DB_To_XML_Converter.Utils
{
    /// <summary>
    /// Provides static operations that can be applied to a file.
    /// </summary>
    public class FileUtil
    {
        //______________________
        // Timeout control

        private class ExtendedWebClient : WebClient
        {
            private int Timeout;

            public ExtendedWebClient( int timeout )
            {
                // The constructor takes seconds, but WebRequest.Timeout is in milliseconds. For
                // example, 15 becomes 15000.
                this.Timeout = 1000 * timeout;
            }

            /// <summary>
            /// WebClient exposes no timeout setting of its own, so every request it creates is
            /// intercepted here to apply the value given in the constructor.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest w = base.GetWebRequest( address );
                w.Timeout = this.Timeout;
                return w;
            }
        }
        
        //______________________
        // FTP File Methods
        //

        /// <summary>
        /// Upload file to ftp location.
        /// </summary>
        /// <param name="filename">Filename to upload.</param>
        /// <param name="ftpId">Id of ftp settings.</param>
        public static bool UploadFile( string filename, string ftpId )
        {
            FtpWebRequest request = CreateFtpWebRequest( filename, ftpId );

            // We want to upload a file to FTP:
            request.Method = WebRequestMethods.Ftp.UploadFile;

            // Read the file from disk:
            FileStream fileStream = File.OpenRead( filename );            
            // The whole file is held in memory, and the single Read assumes it returns every byte.
            // Large files cost memory equal to their size.
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read( buffer, 0, buffer.Length );
            fileStream.Close();

            // Write file to ftp:
            Stream requestStream = request.GetRequestStream();
            requestStream.Write( buffer, 0, buffer.Length );
            requestStream.Close();

            // Throws WebException on FTP error replies rather than returning false. The false path
            // covers only replies that complete with a different status code.
            FtpWebResponse response = (FtpWebResponse) request.GetResponse();
            
            FtpStatusCode result = response.StatusCode;
            response.Close();

            // ClosingData (226) is the reply that marks a completed transfer.
            if( result == FtpStatusCode.ClosingData )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Upload file to ftp location.
        /// </summary>
        /// <param name="filename">Filename to upload.</param>
        /// <param name="ftpId">Id of ftp settings.</param>
        public static bool UploadFile(string filename, string ftpId, int Timeout)
        {
            FtpWebRequest request = CreateFtpWebRequest(filename, ftpId, Timeout);

            // We want to upload a file to FTP:
            request.Method = WebRequestMethods.Ftp.UploadFile;

            // Read the file from disk:
            FileStream fileStream = File.OpenRead(filename);
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, buffer.Length);
            fileStream.Close();

            // Write file to ftp:
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(buffer, 0, buffer.Length);
            requestStream.Close();

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();

            FtpStatusCode result = response.StatusCode;
            response.Close();

            if (result == FtpStatusCode.ClosingData)
            { 
                return true;
            }

            return false;
        }


        /// <summary>
        /// Upload file to ftp location.
        /// </summary>
        /// <param name="filename">Filename to upload.</param>
        /// <param name="ftpId">Id of ftp settings.</param>
        public static bool UploadUserManualFile( string tempFilename, string filename, string ftpId )
        {
            // The remote name comes from filename, while the bytes come from tempFilename. The
            // 50000 is in milliseconds, which is 50 seconds.
            FtpWebRequest request = CreateFtpWebRequest( filename, ftpId, 50000);

            // We want to upload a file to FTP:
            request.Method = WebRequestMethods.Ftp.UploadFile;

            // Read the file from disk:
            FileStream fileStream = File.OpenRead( tempFilename );            
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read( buffer, 0, buffer.Length );
            fileStream.Close();

            // Write file to ftp:
            Stream requestStream = request.GetRequestStream();
            requestStream.Write( buffer, 0, buffer.Length );
            requestStream.Close();

            FtpWebResponse response = (FtpWebResponse) request.GetResponse();
            
            FtpStatusCode result = response.StatusCode;
            response.Close();

            if( result == FtpStatusCode.ClosingData )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Downloads the file of filename from the download server.
        /// </summary>
        /// <param name="filename">Filename to download.</param>
        /// <param name="downloadDirectory">Location to download the file.</param>
        public static void DownloadFile( string filename, string downloadDirectory )
        {
            ExtendedWebClient client = new ExtendedWebClient(15);
            // downloadDirectory is concatenated without a separator, so it must end with one.
            // filename is appended unescaped to the fixed download path.
            client.DownloadFile( "https://www.downloads.example/Download/"+filename, downloadDirectory+filename );
        }


        /// <summary>
        /// Downloads a given file to a new filename.
        /// </summary>
        /// <param name="filename">Filename on server.</param>
        /// <param name="newFilename">Name of local file.</param>
        /// <param name="downloadDirectory">Local directory to save the file to.</param>
        public static void DownloadFile( string filename, string newFilename, string downloadDirectory )
        {
            ExtendedWebClient client = new ExtendedWebClient(15);
            // Here filename is the full URL. The timeout is 15 seconds per request.
            client.DownloadFile( filename, downloadDirectory+newFilename );
        }



        /// <summary>
        /// Renames a file on a ftp location.
        /// </summary>
        /// <param name="filename">Filename on ftp location to rename.</param>
        /// <param name="newFilename">New filename of the file.</param>
        /// <param name="ftpId">Id of ftp settings.</param>
        public static bool RenameFtpFile( string filename, string newFilename, string ftpId )
        {
            FtpWebRequest request = CreateFtpWebRequest( filename, ftpId );

            // We want to rename the file on FTP:
            request.Method = WebRequestMethods.Ftp.Rename;
            // RenameTo is applied relative to the server location of the source file.
            request.RenameTo = newFilename;

            FtpWebResponse response = (FtpWebResponse) request.GetResponse();
            
            FtpStatusCode result = response.StatusCode;
            response.Close();

            // Rename success is reported as FileActionOK (250). Any other completing status
            // returns false.
            if( result == FtpStatusCode.FileActionOK)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Deletes a file on a ftp location.
        /// </summary>
        /// <param name="filename">Filename on ftp location to delete.</param>
        /// <param name="ftpId">Id of ftp settings.</param>
        public static bool DeleteFtpFile( string filename, string ftpId )
        {
            FtpWebRequest request = CreateFtpWebRequest( filename, ftpId );

            // We want to delete the file on FTP:
            request.Method = WebRequestMethods.Ftp.DeleteFile;
            
            FtpWebResponse response = (FtpWebResponse) request.GetResponse();
            
            FtpStatusCode result = response.StatusCode;
            response.Close();

            if( result == FtpStatusCode.FileActionOK )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Creates common ftp request.
        /// </summary>
        /// <param name="filename">Filename of the destination file.</param>
        /// <param name="ftpId">Id of the ftp settings</param>
        private static FtpWebRequest CreateFtpWebRequest( string filename, string ftpId )
        {
            // The FTP settings file is reloaded from disk on every request, so edits to it take
            // effect on the next call. An unknown ftpId leaves ftpSecurityData without a usable
            // value, and the next line then fails.
            FtpSecurityData ftpSecurityData = XMLFile<FtpSecurityFile>.Load( new FtpSecurityFile(), FtpSecurityFile.FilePath ).FtpSecurityTable.FindById( ftpId );
            // Get the object used to communicate with the server:
            FtpWebRequest request = (FtpWebRequest) WebRequest.Create( ftpSecurityData.Url + Path.GetFileName(filename) );  

            // Network credidentials used to connect.
            request.Credentials = new NetworkCredential( ftpSecurityData.UserName, ftpSecurityData.Password );  

            // Configure request
            request.UsePassive = ftpSecurityData.Passive;
            request.UseBinary = ftpSecurityData.Binary;
            request.KeepAlive = ftpSecurityData.KeepAlive;
            // Fixed at 15000 ms, which is 15 seconds.
            request.Timeout = 15000;

            return request;
        }


        /// <summary>
        /// Creates common ftp request.
        /// </summary>
        /// <param name="filename">Filename of the destination file.</param>
        /// <param name="ftpId">Id of the ftp settings</param>
        /// <param name="Timeout">FTP Timeout</param>
        private static FtpWebRequest CreateFtpWebRequest(string filename, string ftpId, int Timeout)
        {
            FtpSecurityData ftpSecurityData = XMLFile<FtpSecurityFile>.Load(new FtpSecurityFile(), FtpSecurityFile.FilePath).FtpSecurityTable.FindById(ftpId);
            // Get the object used to communicate with the server:
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpSecurityData.Url + Path.GetFileName(filename));

            // Network credidentials used to connect.
            request.Credentials = new NetworkCredential(ftpSecurityData.UserName, ftpSecurityData.Password);

            // Configure request
            request.UsePassive = ftpSecurityData.Passive;
            request.UseBinary = ftpSecurityData.Binary;
            request.KeepAlive = ftpSecurityData.KeepAlive;
            // Here Timeout is passed straight to FtpWebRequest.Timeout, so callers must give
            // milliseconds. This differs from ExtendedWebClient, which takes seconds.
            request.Timeout = Timeout;

            return request;
        }



        //______________________
        // Zip File Operations
        //

        /// <summary>
        /// GZip compress a file.
        /// </summary>
        /// <param name="filename">Filename to compress.</param>
        public static void GZipCompress( string filename )
        {
            byte[] buffer = WriteFileToBuffer( filename );
            
            FileStream fsCompressedOut = new FileStream( filename + ".gz", FileMode.Create, FileAccess.Write, FileShare.Write );
            // leaveOpen is true, so closing the GZipStream flushes the gzip trailer but leaves the
            // file open. The FileStream must still be closed after it, and in that order, or the
            // trailer is not written to disk.
            GZipStream compressedOut = new GZipStream( fsCompressedOut, CompressionMode.Compress, true );
            compressedOut.Write( buffer, 0, buffer.Length );
            compressedOut.Close();
            fsCompressedOut.Close();
        }


        /// <summary>
        /// GZip compress a file with the given extension.
        /// </summary>
        /// <param name="filename">Filename to compress.</param>
        public static void GZipCompress(string filename, string extension)
        {
            byte[] buffer = WriteFileToBuffer(filename);

            // The extension is appended as given, so it has to include its own leading dot. For
            // example, "data.xml" with ".gzip" gives "data.xml.gzip".
            FileStream fsCompressedOut = new FileStream(filename + extension, FileMode.Create, FileAccess.Write, FileShare.Write);
            GZipStream compressedOut = new GZipStream(fsCompressedOut, CompressionMode.Compress, true);
            compressedOut.Write(buffer, 0, buffer.Length);
            compressedOut.Close();
            fsCompressedOut.Close();
        }

        
        /// <summary>
        /// GZip uncompress a file in place.
        /// </summary>
        /// <param name="filename">Filename of the file to uncompress.</param>
        public static void GZipDecompress(string filename)
        {
            byte[] buffer = WriteFileToBuffer(filename);

            MemoryStream memory = new MemoryStream();
            memory.Write( buffer, 0, buffer.Length );

            // The decompressor is built over the memory stream before the rewind. That order works
            // because GZipStream does not read until the first Read call, and the Position reset
            // comes before it.
            GZipStream zip = new GZipStream( memory, CompressionMode.Decompress );
            memory.Position = 0;

            // The output is collected in memory, and the source file is overwritten only once the
            // whole input has been decompressed.
            MemoryStream destination = new MemoryStream();
            
            int TotalSize = 0;
            int CurrentSize = 0;

            while (true)
            {
                // The compressed buffer is reused as the read buffer, so each pass yields at most
                // as many bytes as the compressed file holds. For example, a 2,000-byte .gz that
                // expands to 50,000 bytes takes 25 passes.
                int uncompressedLength = zip.Read(buffer, 0, buffer.Length);
                // A zero return is the end of the decompressed data. An empty input file gives a
                // zero-length buffer, and decompression then fails on the missing gzip header.
                if (uncompressedLength == 0)
                {
                    break;
                }
                destination.Write(buffer, 0, uncompressedLength);
                TotalSize += uncompressedLength;
                CurrentSize += uncompressedLength;

            }
            memory.Close();
            zip.Close();
            File.WriteAllBytes(filename, destination.ToArray());
            destination.Close();
        }

        
        /// <summary>
        /// Creates a zip file from a given directory.
        /// </summary>
        /// <param name="directory">Directory to use as content.</param>
        /// <param name="zipName">Name of zip file to create.</param>
        public static void ZipDirectory( string directory, string zipName )
        {
            using (ZipFile zip = new ZipFile())
            {
                // The folder's contents are added at the archive root, since no directory path
                // inside the archive is given.
                zip.AddDirectory( directory );
                // This fixed comment is written into every archive created by this method.
                zip.Comment = "Toy property settings";
                zip.Save( zipName);
            }
        }


        /// <summary>
        /// Creates a zip file from a given file.
        /// </summary>
        /// <param name="filename">File to use as content.</param>
        /// <param name="zipName">Name of zip file to create.</param>
        public static void ZipFile(string filename, string zipName)
        {
            using (ZipFile zip = new ZipFile())
            {
                // AddFile keeps the file's directory path inside the archive, so entries are
                // nested under that path rather than sitting at the root.
                zip.AddFile( filename );
                zip.Save(zipName);
            }
        }


        /// <summary>
        /// Reads the whole file in one Read call and returns null when fewer bytes than the file
        /// length come back. Callers use the result's Length directly, so a short read surfaces
        /// there as a NullReferenceException.
        /// </summary>
        private static byte[] WriteFileToBuffer( string filename )
        {
            FileStream source = new FileStream( filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[source.Length];
            int numRead = source.Read(buffer, 0, buffer.Length);
            source.Close();

            if (numRead != buffer.Length)
            {
                return null;
            }

            return buffer;
        }


        //______________________
        // General file methods
        //

        /// <summary>
        /// Downloads the contents of a string file.
        /// </summary>
        /// <param name="url">Url of the file.</param>
        /// <param name="timeout">Timeout in seconds.</param>
        /// <returns></returns>
        public static string DownloadString(string url, int timeout)
        {
            // The timeout is given in seconds and converted to milliseconds by ExtendedWebClient.
            ExtendedWebClient client = new ExtendedWebClient(timeout);
            string xml = client.DownloadString( url );
            // Dispose is skipped if DownloadString throws.
            client.Dispose();
            return xml;
        }
    }
}
