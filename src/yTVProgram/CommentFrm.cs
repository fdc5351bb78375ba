/*
 * Shows one programme's name in bold above its comment, which sits in a read-only, scrollable text
 * box. Callers fill ProgramName and Comment before showing the form, and the close button just
 * closes it.
 */
using System;
using System.Windows.Forms;

namespace yTVProgram
{
	/// <summary>
	/// Описание программы: название и комментарий
	/// </summary>
	public class CommentFrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Button btnClose;

		/// <summary>
		/// Both properties read and write the controls directly, so they work only after the
		/// constructor has run InitializeComponent.
		/// </summary>
		public string ProgramName
		{
			get{ return lblName.Text; }
			set{ lblName.Text = value; }
		}

		public string Comment
		{
			get{ return txtComment.Text; }
			set{ txtComment.Text = value; }
		}

		public CommentFrm()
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
			this.lblName = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Size = new System.Drawing.Size(264, 32);
			this.txtComment.Location = new System.Drawing.Point(8, 48);
			this.txtComment.Multiline = true;
			this.txtComment.ReadOnly = true;
			this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtComment.Size = new System.Drawing.Size(264, 160);
			this.btnClose.Location = new System.Drawing.Point(196, 216);
			this.btnClose.Text = "Закрыть";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// CommentFrm
			// 
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.lblName);
			this.Text = "Описание программы";
		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
