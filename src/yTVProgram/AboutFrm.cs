using System;
using System.Reflection;
using System.Windows.Forms;

namespace yTVProgram
{
	/// <summary>
	/// О программе: имя и версия сборки
	/// </summary>
	public class AboutFrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;

		public AboutFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			lblAbout.Text = String.Format("{0}\nВерсия {1}", name.Name, name.Version);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblAbout = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblAbout.Location = new System.Drawing.Point(8, 16);
			this.lblAbout.Size = new System.Drawing.Size(224, 48);
			this.lblAbout.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnOK.Location = new System.Drawing.Point(84, 72);
			this.btnOK.Text = "ОК";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// AboutFrm
			// 
			this.ClientSize = new System.Drawing.Size(240, 104);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblAbout);
			this.Text = "О программе";
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
