namespace Ellavio.OutlookAddin
{	// namespace declaration

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

	/// <summary>
	/// This is a hidden form used to perform synchronization.
	/// </summary>
	public class SynchroForm : System.Windows.Forms.Form
	{	// class declaration
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SynchroForm()	// constructor
		{	// constructor body
			// The form has no border or control box, has zero opacity and is absent from the
			// taskbar, so it is never visible to the user.
			InitializeComponent();
		}	// constructor body

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{	// method body
			if (disposing)
			{	// if body
				if (components != null)
				{	// if body
					components.Dispose();
				}	// if body
			}	// if body
			// The base call must always run so the window handle is released even when only
			// unmanaged cleanup applies.
			base.Dispose(disposing);
		}	// method body

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{	// method body
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(32, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Used for synchronization only.";
			// 
			// SynchroForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(240, 70);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SynchroForm";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.Text = "SynchroForm";
			this.ResumeLayout(false);
		}	// method body
		#endregion
	}	// class declaration
}	// namespace declaration
