/*
 * Shows a small dialog while DataVersionOptions.UpdateDataFiles runs on a background thread. The
 * dialog closes when the thread raises a shared static completion event or when a 30-second timer
 * fires, whichever happens first. Closing sets a static Aborted flag, so an update that finishes
 * later raises no event. A separate static helper gunzips "name.gz" into "name".
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Windows.Forms;

using System.Threading;
using FenleVio.Options;

namespace FenleVio.Forms
{
	public class UpdatingData : Form
	{
        /// <summary>
        /// Each instance gets its own thread running the static UpdateDB, and a Thread can be
        /// started only once.
        /// </summary>
        private Thread updateThread = new Thread(UpdateDB);
        private readonly System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
        static char[] separator = new char[] { '|' };
        /// <summary>
        /// Static, so every open instance's close handler is subscribed to one shared event until
        /// the dialog closes.
        /// </summary>
        static VoidEvent DataUpdateFinished = new VoidEvent();

        /// <summary>
        /// Shared by every instance. Each constructor resets it to false, and OnClosing sets it to
        /// true.
        /// </summary>
        static bool Aborted = false;
		private System.ComponentModel.IContainer components;

        public UpdatingData()
		{
			Aborted = false;
			// Subscribes before the thread starts, so an update that finishes quickly still
			// reaches this dialog.
			DataUpdateFinished.EventHandlers += new VoidEvent.VoidDelegate(this.CloseOnUiThread);
			//
			// Required for Windows Form Designer support
			//            
			
			InitializeComponent();
			// The Portuguese caption is the default. Each check below overrides it only when
			// IsoCode equals that language code.
			this.Text = System.String.Concat("A verificar atualizações de dados");
			string IsoCode = "";

			if (IsoCode == "EN")
			{
				this.Text = System.String.Concat("Checking for data updates");
			}

			if (IsoCode == "CS" || IsoCode == "SK")
			{
				this.Text = System.String.Concat("Kontroluji dostupné aktualizace");
			}

			if (IsoCode == "DE")
			{
				this.Text = System.String.Concat("Suche nach daten-updates");
			}

			if (IsoCode == "ES")
			{
				this.Text = System.String.Concat("La comprobación de actualizaciones de datos");
			}

			if (IsoCode == "EL")
			{
				this.Text = System.String.Concat("Έλεγχος για ενημερώσεις των δεδομένων");

			}

			if (IsoCode == "IT")
			{
				this.Text = System.String.Concat("Controllo disponibilità aggiornamenti");
			}

			if (IsoCode == "PT")
			{
				this.Text = System.String.Concat("A verificar atualizações de dados");
			}

			if (IsoCode == "PL")
			{
				this.Text = System.String.Concat("Sprawdzanie aktualizacji danych");
			}

			if (IsoCode == "RU")
			{
				this.Text = System.String.Concat("Проверка на обновление данных");
			}

			if (IsoCode == "BG")
			{
				this.Text = System.String.Concat("Проверяване за обновления");
			}




			// 30000 ms gives the update 30 seconds before the dialog closes on its own.
			Timer.Interval = 30000;
			Timer.Start();
			// As a background thread it does not keep the process alive after the UI exits.
			this.updateThread.IsBackground = true;
            this.updateThread.Start();
            Timer.Tick+=new EventHandler(Timer_Tick);
        }

        /// <summary>
        /// Timeout path: closes the dialog and lets the update thread finish in the background.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            Timer.Stop();
            Close();
        }
        
        protected override void OnClosing(CancelEventArgs e)
        {
            Aborted = true;
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            DataUpdateFinished.EventHandlers -= new VoidEvent.VoidDelegate(this.CloseOnUiThread);
            Timer.Stop();
            base.OnClosing(e);
        }

        private void CloseOnUiThread()
        {
            // TriggerEvent calls this on the update thread, so BeginInvoke queues Close on the UI
            // thread without blocking the worker.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Close));
            }
            else
            {
                Close();
            }
        }
        
        private static void UpdateDB()
        {
            DataVersionOptions.UpdateDataFiles();
            if (!Aborted)
            {
                DataUpdateFinished.TriggerEvent();
            }
        
        }


		/// <summary>
		/// Reads the whole .gz file into memory, then reuses that buffer for decompressed chunks.
		/// For example, a 1000-byte archive is written out in pieces of up to 1000 bytes.
		/// </summary>
		public static void DecompressDatabase(string filename)	{


			FileStream sourceFile = new FileStream(filename+".gz", FileMode.Open,FileAccess.Read,FileShare.Read);

			byte[] _buffer = new byte[sourceFile.Length];
			// If a single Read returns fewer bytes than the file length, the method returns
			// without creating the output file.
			int bytesRead = sourceFile.Read(_buffer,0,_buffer.Length);

			if(bytesRead != _buffer.Length) {
				sourceFile.Close();
				return;
			}

			sourceFile.Close();
			
			MemoryStream ms = new MemoryStream();
			ms.Write(_buffer, 0, _buffer.Length);
			GZipStream unzipStream = new GZipStream(ms,CompressionMode.Decompress);
			// GZipStream reads nothing until its first Read, so rewinding the stream after
			// construction still lets it decompress from the start.
			ms.Position = 0;

			// FileMode.Create overwrites any existing uncompressed file.
			FileStream dataFile2 = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Write);
			int chunk = 0;
			int size = 0;
			while (true)
			{
				int theSize = unzipStream.Read(_buffer, 0, _buffer.Length);
				if (theSize == 0)
				{
					break;
				}

				dataFile2.Write(_buffer, 0, theSize);
				chunk += theSize;
				size += theSize;
			}

			dataFile2.Close();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            
			Timer.Dispose();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UpdatingData
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdatingData";
			this.Text = "UpdatingData";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
