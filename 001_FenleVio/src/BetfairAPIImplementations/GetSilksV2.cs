/*
 * Fetches display details, including racing silks, for a market and turns each silk into a
 * SilkImage bitmap. OnSuccess walks each display detail, loads its silk images unless the market's
 * country is "USA", then passes the detail to Market.SetSilks. LoadImage picks a loader by
 * BetdaqFlag.Value: the Betfair loader builds the address from the endpoint, the Betdaq loader
 * caches files and crops one icon from a sprite sheet, and the Matchbook loader scales the whole
 * image to 34 by 25. These three loaders write to SilksDir and swallow failures, leaving SilkImage
 * unset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

namespace BetfairAPIImplementations
{
    public class GetSilksV2 : GetSilksV2Task
    {
        /// <summary>
        /// Market whose silks are filled in; it also supplies the country check and receives
        /// SetSilks.
        /// </summary>
        private Market Market;

        public GetSilksV2(Market market)
            : base(market.MarketKey.Exchange, market.MarketKey.MarketId, market.ParentEventId)
        {
            Market = market;
        }

        #region Event Handlers
        protected override void OnSuccess()
        {
            // A null detail list skips all work but still finishes the task.
            if (Response.marketDisplayDetails != null)
            {
                foreach (MarketDisplayDetailV2 marketDetails in Response.marketDisplayDetails)
                {
                    // Images are skipped for "USA" markets, yet SetSilks below still runs for
                    // them.
                    if (marketDetails.racingSilks != null && Market.CountryISO3 != "USA")
                    {
                        foreach (RacingSilkV2 silk in marketDetails.racingSilks)
                        {
                            LoadImage((RacingSilkV2)silk);
                        }
                    }

                    Market.SetSilks(marketDetails);
                }

                LoadRequestArray(null);
            }

            MarkFinished();
        }

        /// <summary>
        /// Single-method loader: tries the cached file, downloads on a miss, and for
        /// ProductExchange.Betdaq crops a 34 by 25 icon at an offset read from the URL text after
        /// '#'.
        /// </summary>
        protected static void LoadImageOld(RacingSilkV2 silk)
        {
            string fileName = FenleVio.frmMain.SilksDir + silk.FileName;
            string downloadString = "https://content-cache.cdnbf.net/feeds_images/Horses/SilkColours/" + silk.silksURL;

            if (BetdaqFlag.Value == ProductExchange.Betdaq)
            {
                downloadString = silk.silksURL;
                // File name is the text between the last '/' and the '#': "dir/silk.png#0 -50px"
                // gives "silk.png".
                fileName = FenleVio.frmMain.SilksDir + System.IO.Path.DirectorySeparatorChar + downloadString.Substring(((string)downloadString).LastIndexOf('/') + 1, ((string)downloadString).IndexOf('#') - ((string)downloadString).LastIndexOf('/') - 1);
            }
            else if (BetdaqFlag.Value == ProductExchange.Matchbook)
                downloadString = silk.silksURL;

            System.Drawing.Image image = null;
            try
            {
                // The cached file is tried first; the download below runs only when loading it
                // throws.
                image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            }
            catch
            {
                try
                {
                    //Possibility that URL is blank
                    if (silk.silksURL == null || silk.silksURL.Trim().Length == 0)
                        return;
                    System.Net.WebClient client = new System.Net.WebClient();
                    client.DownloadFile(downloadString, fileName);
                    client.Dispose();//we dont need the client anymore so dispose it
                }
                catch (Exception)
                {
                    return;
                }
            }

            try
            {
                image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            }
            catch
            {
            }

            if (image != null)
            {
                if (BetdaqFlag.Value == ProductExchange.Betdaq)
                {
                    string offString = downloadString.Substring(((string)downloadString).LastIndexOf('#') + 1);
                    int xOffset = 0;
                    // Vertical offset is the number between the first space and the last 'p', made
                    // positive: "0 -50px" gives 50.
                    int yOffset = Math.Abs(Int32.Parse(offString.Substring(offString.IndexOf(' ') + 1, offString.LastIndexOf('p') - offString.IndexOf(' ') - 1)));

                    //build our silks placeholder
                    Bitmap imageBMP = new Bitmap(image);
                    // Copies a 34 by 25 block from the sheet, starting at column 0 and the parsed
                    // row.
                    Bitmap portion = new Bitmap(34, 25);

                    for (int x = 0; x < portion.Width; x++)
                        for (int y = 0; y < portion.Height; y++)
                            portion.SetPixel(x, y, imageBMP.GetPixel(x + xOffset, y + yOffset));

                    silk.SilkImage = new System.Drawing.Bitmap(portion);

                    imageBMP.Dispose();
                }
                else
                    silk.SilkImage = new System.Drawing.Bitmap(image);

                // Disposing the loaded image after copying releases the lock Image.FromFile keeps
                // on the file.
                image.Dispose();
            }
        }

        protected static void LoadImage(RacingSilkV2 silk)
        {
            // Any other exchange value loads no image.
            switch (BetdaqFlag.Value)
            {
                case ProductExchange.Betfair:
                    LoadImageBetfair(silk);
                    break;
                case ProductExchange.Betdaq:
                    LoadImageBetdaq(silk);
                    break;
                case ProductExchange.Matchbook:
                    LoadImageMatchbook(silk);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Image Loaders

        /// <summary>
        /// Images here are sprite sheets cached under SilksDir by the URL's last path segment; a
        /// miss downloads the sheet, and if both load and download fail it returns with SilkImage
        /// unset.
        /// </summary>
        private static void LoadImageBetdaq(RacingSilkV2 silk)
        {
            if (silk == null || silk.silksURL == null || silk.silksURL.Trim().Length == 0)
                return;

            try
            {
                string downloadString = silk.silksURL;
                // Start is one past the last '/', so "a/b/silks_1_30.png" yields "silks_1_30.png";
                // with no '/' the whole URL is used.
                int start = downloadString.LastIndexOf('/') + 1;
                int length = downloadString.Length - start;
                string fileName = FenleVio.frmMain.SilksDir + downloadString.Substring(start, length); // This read as a 'silks_1_30.png' form of filename.

                System.Drawing.Image image = null;
                try
                {
                    image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                }
                catch
                {
                    try
                    {
                        System.Net.WebClient myclient = new System.Net.WebClient();
                        myclient.DownloadFile(downloadString, fileName);
                        myclient.Dispose();//we dont need the client anymore so dispose it
                        image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }

                if (image != null)
                {
                    try
                    {
                        int xOffset = 0;
                        // Rows are chosen by index: IconIndex 3 with iconHeight 25 starts at row
                        // 75 and copies rows 75 to 99.
                        int yOffset = ((RacingSilk)silk).IconIndex * ((RacingSilk)silk).iconHeight;

                        //build our silks placeholder
                        Bitmap imageBMP = new Bitmap(image);
                        Bitmap portion = new Bitmap(((RacingSilk)silk).iconWidth, ((RacingSilk)silk).iconHeight); //34, 25 are the size of the icon. Usually 34x25
                        for (int x = 0; x < portion.Width; x++)
                            for (int y = 0; y < portion.Height; y++)
                                portion.SetPixel(x, y, imageBMP.GetPixel(x + xOffset, y + yOffset));

                        // A fresh Bitmap is kept so imageBMP and portion can be disposed; a crop
                        // that throws is swallowed and leaves SilkImage unset.
                        silk.SilkImage = new System.Drawing.Bitmap(portion);
                        imageBMP.Dispose();
                        portion.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    image.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads on every call, overwriting any cached file, then loads it; NewZealand and
        /// Brasil endpoints get their own host and any other endpoint value gets the default.
        /// </summary>
        private static void LoadImageBetfair(RacingSilkV2 silk)
        {
            //HorseImages/images_horse_JungleRiver34.png
            if (silk == null || silk.silksURL == null || silk.silksURL.Trim().Length == 0)
                return;

            try
            {
                string downloadString = "https://content.betfair.com/feeds_images/Horses/SilkColours/" + silk.silksURL;
                string fileName = FenleVio.frmMain.SilksDir + silk.FileName;
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        downloadString = "https://content.betfair.com.au/feeds_images/Horses/SilkColours/" + silk.silksURL;
                        break;
                    case BetfairEndPoint.Brasil:
                        downloadString = "https://content.betfair.bet.br/feeds_images/Horses/SilkColours/" + silk.silksURL;
                        break;
                    default: //Should be World
                        downloadString = "https://content.betfair.com/feeds_images/Horses/SilkColours/" + silk.silksURL;
                        break;
                }

                //Download the image by hand here
                System.Net.WebClient myclient = new System.Net.WebClient();
                myclient.DownloadFile(downloadString, fileName);
                myclient.Dispose();//we dont need the client anymore so dispose it

                System.Drawing.Image image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));

                if (image != null)
                {
                    // Copying into a new Bitmap lets the loaded image be disposed, freeing the
                    // file for a later download under the same name.
                    silk.SilkImage = new System.Drawing.Bitmap(image);
                    image.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses silksURL as the full address and stores the file under silk.FileName; the result is
        /// scaled to 34 by 25 rather than cropped.
        /// </summary>
        private static void LoadImageMatchbook(RacingSilkV2 silk)
        {
            if (silk == null || silk.silksURL == null || silk.silksURL.Trim().Length == 0)
                return;

            try
            {
                string downloadString = silk.silksURL;
                string fileName = FenleVio.frmMain.SilksDir + silk.FileName;

                //Download the image by hand here
                System.Net.WebClient myclient = new System.Net.WebClient();
                myclient.DownloadFile(downloadString, fileName);
                myclient.Dispose();//we dont need the client anymore so dispose it

                System.Drawing.Image image = System.Drawing.Image.FromFile(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar));

                if (image != null)
                {
                    silk.SilkImage = new System.Drawing.Bitmap(image, new Size(34, 25));
                    image.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
