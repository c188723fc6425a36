/*
 * Lets the user view and change the web service URL kept in the user configuration. The
 * constructor reads the configuration once, and Options_Load copies its URL into the text box.
 * Save writes the edited text back through SaveConfig only after the user answers Yes. Both Save
 * and Done close the form with DialogResult.OK, so a caller cannot tell from the result whether
 * anything was saved.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox serviceUrl;
		private System.Windows.Forms.MainMenu OptionMenu;
		private System.Windows.Forms.MenuItem CloseOptionsBtn;
		private System.Windows.Forms.MenuItem SaveBtn;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox pictureBox1;

		private UserConfig config;

		public Options()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The configuration must be loaded here, before the Load event fires, because
            // Options_Load reads config.Url.
            config = UserConfig.GetConfig();		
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Options));
            this.serviceUrl = new System.Windows.Forms.TextBox();
            this.OptionMenu = new System.Windows.Forms.MainMenu();
            this.CloseOptionsBtn = new System.Windows.Forms.MenuItem();
            this.SaveBtn = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.serviceUrl.Location = new System.Drawing.Point(8, 112);
            this.serviceUrl.Size = new System.Drawing.Size(160, 25);
            this.serviceUrl.Text = "http://";
            this.OptionMenu.MenuItems.Add(this.CloseOptionsBtn);
            this.OptionMenu.MenuItems.Add(this.SaveBtn);
            this.CloseOptionsBtn.Text = "Done";
            this.CloseOptionsBtn.Click += new System.EventHandler(this.CloseOptionsBtn_Click);
            this.SaveBtn.Text = "Save";
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            this.label1.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(8, 88);
            this.label1.Size = new System.Drawing.Size(152, 22);
            this.label1.Text = "Enter WebService URL:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Size = new System.Drawing.Size(176, 58);
            this.panel2.BackColor = System.Drawing.Color.Blue;
            this.panel2.Location = new System.Drawing.Point(0, 57);
            this.panel2.Size = new System.Drawing.Size(176, 1);
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Size = new System.Drawing.Size(168, 56);
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.serviceUrl);
            this.Menu = this.OptionMenu;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.Options_Load);
        }
		#endregion

		private void SaveBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("This action will overwrite your current options. Do you wish to continue?", 
				"Options", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

			if(result.Equals(DialogResult.Yes))
			{
				// The text is stored exactly as typed; nothing checks that it is a URL before it
				// is written to the file.
				config.Url = serviceUrl.Text;
				config.SaveConfig();

				MessageBox.Show("Options have been updated.", 
					"Options", MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);

				DialogResult = DialogResult.OK;

				Close();
			}
		}

		private void Options_Load(object sender, System.EventArgs e)
		{			
			serviceUrl.Text = config.Url;
		}

		private void CloseOptionsBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
    }
}
