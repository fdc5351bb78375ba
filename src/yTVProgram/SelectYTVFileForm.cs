/*
 * Modal picker for downloaded schedule files. FillListBox adds each path's file name without
 * extension in list order, so SelectedIndex is also an index into the caller's list. Load selects
 * the first item when there is one, so pressing OK without touching the list returns 0; OK and
 * Cancel set DialogResult and close.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace yTVProgram
{
	/// <summary>
	/// Summary description for SelectYTVFileForm.
	/// </summary>
	public class SelectYTVFileForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ListBox listBox;

		/// <summary>
		/// -1 when the list is empty.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				return listBox.SelectedIndex;
			}
		}
		/// <summary>
		/// Call before ShowDialog, so that Load's preselection sees the items.
		/// </summary>
		public void FillListBox(System.Collections.ArrayList arrayList)
		{
			for(int i = 0; i < arrayList.Count; i++)
				listBox.Items.Add(Path.GetFileNameWithoutExtension((string)arrayList[i]));
		}

		public SelectYTVFileForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.listBox = new System.Windows.Forms.ListBox();
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Size = new System.Drawing.Size(224, 64);
			this.label1.Text = "Если Вы сразу хотите открыть один из полученных файлов, выберете его в списке и нажмите кн. \"ОК\". В противном случае кн. \"Отмена\"";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnOK.Location = new System.Drawing.Point(152, 216);
			this.btnOK.Text = "ОК";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new System.Drawing.Point(72, 216);
			this.btnCancel.Text = "Отмена";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.listBox.Location = new System.Drawing.Point(8, 88);
			this.listBox.Size = new System.Drawing.Size(224, 119);
			// 
			// SelectYTVFileForm
			// 			
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Text = "Открыть yTV-файл";
			this.Load += new System.EventHandler(this.SelectYTVFileForm_Load);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void SelectYTVFileForm_Load(object sender, System.EventArgs e)
		{
			if(listBox.Items.Count > 0)
				listBox.SelectedIndex = 0;
		}
	}
}
