/*
 * Fetches each address typed into the multiline box into the folder held in StoragePath, naming
 * each saved file after the last segment of its URL path. The full path of each file that arrived
 * is appended to the list behind ListDownloadedFiles, which callers read after the dialog closes.
 * A failing address is reported and skipped; once a non-empty address list and folder are given,
 * the dialog closes with OK.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace yTVProgram
{
	/// <summary>
	/// Загрузка файлов телепрограммы из WWW в папку StoragePath
	/// </summary>
	public class DownloadForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblUrls;
		private System.Windows.Forms.TextBox txtUrls;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnDownload;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Entries are only ever added, so a second click in the same dialog appends to the files
		/// of the first.
		/// </summary>
		private ArrayList alstDownloadedFiles = new ArrayList();

		public string StoragePath
		{
			get{ return txtPath.Text; }
			set{ txtPath.Text = value; }
		}

		/// <summary>
		/// Full names of the files saved, in the order of the addresses.
		/// </summary>
		public ArrayList ListDownloadedFiles
		{
			get{ return alstDownloadedFiles; }
		}

		public DownloadForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblUrls = new System.Windows.Forms.Label();
			this.txtUrls = new System.Windows.Forms.TextBox();
			this.lblPath = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnDownload = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblUrls.Location = new System.Drawing.Point(8, 8);
			this.lblUrls.Size = new System.Drawing.Size(264, 16);
			this.lblUrls.Text = "Адреса файлов (по одному в строке):";
			this.txtUrls.Location = new System.Drawing.Point(8, 26);
			this.txtUrls.Multiline = true;
			this.txtUrls.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtUrls.Size = new System.Drawing.Size(264, 120);
			this.lblPath.Location = new System.Drawing.Point(8, 152);
			this.lblPath.Size = new System.Drawing.Size(264, 16);
			this.lblPath.Text = "Папка для сохранения:";
			this.txtPath.Location = new System.Drawing.Point(8, 170);
			this.txtPath.Size = new System.Drawing.Size(264, 20);
			this.btnDownload.Location = new System.Drawing.Point(196, 216);
			this.btnDownload.Text = "Загрузить";
			this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(116, 216);
			this.btnCancel.Text = "Отмена";
			// 
			// DownloadForm
			// 
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnDownload);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.lblPath);
			this.Controls.Add(this.txtUrls);
			this.Controls.Add(this.lblUrls);
			this.Text = "Загрузить из WWW";
		}
		#endregion

		/// <summary>
		/// A failed address is reported and the rest are still fetched; the dialog then closes
		/// with OK.
		/// </summary>
		private void btnDownload_Click(object sender, System.EventArgs e)
		{
			// Splitting on both CR and LF with RemoveEmptyEntries turns "a\r\n\r\nb" into two
			// addresses and drops the blank lines between them.
			string[] alstUrls = txtUrls.Text.Split(new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
			if(alstUrls.Length == 0 || StoragePath.Trim().Length == 0)
			{
				MessageBox.Show("Укажите адреса файлов и папку для сохранения");
				return;
			}
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			WebClient client = new WebClient();
			foreach(string sUrl in alstUrls)
			{
				try
				{
					// CreateDirectory does nothing when the folder already exists.
					Directory.CreateDirectory(StoragePath);
					string sFileName = Path.GetFullPath(Path.Combine(StoragePath, Path.GetFileName(new Uri(sUrl.Trim()).LocalPath)));
					client.DownloadFile(sUrl.Trim(), sFileName);
					alstDownloadedFiles.Add(sFileName);
				}
				catch(Exception exp)
				{
					MessageBox.Show(String.Format("Ошибка загрузки [{0}]: {1}", sUrl, exp.Message));
				}
			}
			client.Dispose();
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
