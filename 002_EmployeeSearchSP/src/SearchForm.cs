/*
 * Main search window: sends the text in SearchField to the service client and opens a results or
 * details dialog depending on the response. FindEmployee runs from the Search menu item or from
 * Enter in the text box. Enter is ignored when the box is empty, but the menu item sends whatever
 * text is there. A response with an Employees list opens SearchResults, one with a single Employee
 * opens ContactDetails, and anything else shows a warning. After the Options dialog closes, the
 * client reloads its configuration so a newly saved URL is used for the next search.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for SearchForm.
	/// </summary>
	public class SearchForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu SearchMenu;
		private System.Windows.Forms.MenuItem SearchBtn;
		private System.Windows.Forms.TextBox SearchField;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.MenuItem ConfigMenu;
		private System.Windows.Forms.MenuItem OptionsBtn;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem DoneBtn;
		/// <summary>
		/// Created once in the constructor and reused for every search; its configuration is
		/// refreshed only in OptionsBtn_Click.
		/// </summary>
		private ServiceClient client;

		public SearchForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            client = new ServiceClient();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SearchForm));
            this.SearchMenu = new System.Windows.Forms.MainMenu();
            this.SearchBtn = new System.Windows.Forms.MenuItem();
            this.ConfigMenu = new System.Windows.Forms.MenuItem();
            this.OptionsBtn = new System.Windows.Forms.MenuItem();
            this.SearchField = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.DoneBtn = new System.Windows.Forms.MenuItem();
            this.SearchMenu.MenuItems.Add(this.DoneBtn);
            this.SearchMenu.MenuItems.Add(this.ConfigMenu);
            this.SearchBtn.Text = "Search";
            this.SearchBtn.Click += new System.EventHandler(this.SearchBtn_Click);
            this.ConfigMenu.MenuItems.Add(this.SearchBtn);
            this.ConfigMenu.MenuItems.Add(this.menuItem1);
            this.ConfigMenu.MenuItems.Add(this.OptionsBtn);
            this.ConfigMenu.Text = "Menu";
            this.OptionsBtn.Text = "Options";
            this.OptionsBtn.Click += new System.EventHandler(this.OptionsBtn_Click);
            this.SearchField.AcceptsReturn = true;
            this.SearchField.Location = new System.Drawing.Point(12, 112);
            this.SearchField.Size = new System.Drawing.Size(152, 25);
            this.SearchField.Text = "";
            this.SearchField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchField_KeyDown);
            this.label1.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(12, 88);
            this.label1.Size = new System.Drawing.Size(152, 19);
            this.label1.Text = "Enter the Name or ID:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Size = new System.Drawing.Size(176, 58);
            this.panel2.BackColor = System.Drawing.Color.Blue;
            this.panel2.Location = new System.Drawing.Point(0, 57);
            this.panel2.Size = new System.Drawing.Size(176, 1);
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Size = new System.Drawing.Size(150, 56);
            this.menuItem1.Text = "-";
            this.DoneBtn.Text = "Done";
            this.DoneBtn.Click += new System.EventHandler(this.DoneBtn_Click);
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SearchField);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.SearchMenu;
            this.Text = "Contact Search";
        }
		#endregion

		private void DoneBtn_Click(object sender, System.EventArgs e)
		{
			// Close the application 
			Application.Exit();
		}

		private void SearchBtn_Click(object sender, System.EventArgs e)
		{
            FindEmployee();		
		}

        public void FindEmployee()
        {
            Cursor.Current = Cursors.WaitCursor;
            FindEmployeeProxy.FindEmployeeResponse resp = client.Search(SearchField.Text);
            Cursor.Current = Cursors.Default;

            // The list is checked before the single employee, so a response that carries both
            // opens the results list.
            if (resp.Employees != null)
            {
                SearchResults resultsForm = new SearchResults(resp.Employees);

                resultsForm.ShowDialog();
                resultsForm.Dispose();
            }
            else if (resp.Employee != null)
            {
				Contact contact = new Contact(resp.Employee);
                ContactDetails detailsForm = new ContactDetails(contact);

                detailsForm.ShowDialog();
                detailsForm.Dispose();
            }
            else
            {
                MessageBox.Show("No employees found. Please consider revising the search criteria.", "No results", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }		
        }

		private void SearchField_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Enter:
					{
						if(SearchField.Text != String.Empty)
							FindEmployee();
					}break;

				default:
					{
                        
					}break;
			}
		}

		private void OptionsBtn_Click(object sender, System.EventArgs e)
		{
			Options optionsForm = new Options();

			optionsForm.ShowDialog();
			optionsForm.Dispose();
            // Runs after the dialog has closed and been disposed, so any file written by Save is
            // read back here.
            client.ReloadConfig();
        }
    }
}
