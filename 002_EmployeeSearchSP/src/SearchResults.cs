using System;
using System.Windows.Forms;
using System.Drawing;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for SearchResults.
	/// </summary>
	public class SearchResults : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu ResultsMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem ViewContactBtn;
        private FindEmployeeProxy.FindEmployeeService findEmployeeSvc;	
        private ContactsListView clv;

		/// <summary>
		/// The employees array must not be null, because the foreach would throw. FindEmployee only
		/// opens this form when the array is non-null.
		/// </summary>
		public SearchResults(FindEmployeeProxy.FindEmployeeResponseEmployees[] employees)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            clv = new ContactsListView();
            clv.Parent = this;

            // The list holds the proxy objects themselves, and FindAndViewEmployee casts them back
            // to that type.
            foreach (FindEmployeeProxy.FindEmployeeResponseEmployees employee in employees)
                clv.Items.Add(employee);
            // Set after Parent so the list fills this form's client area, and after the items so
            // its resize sizes the scroll range to them.
            clv.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);

            clv.KeyDown += new KeyEventHandler(clv_KeyDown);

            findEmployeeSvc = new FindEmployeeProxy.FindEmployeeService();
            findEmployeeSvc.Url = UserConfig.GetConfig().Url;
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
            this.ResultsMenu = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.ViewContactBtn = new System.Windows.Forms.MenuItem();
            this.ResultsMenu.MenuItems.Add(this.menuItem1);
            this.ResultsMenu.MenuItems.Add(this.ViewContactBtn);
            this.menuItem1.Text = "Back";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.ViewContactBtn.Text = "View Contact";
            this.ViewContactBtn.Click += new System.EventHandler(this.ViewContactBtn_Click);
            this.Menu = this.ResultsMenu;
            this.Text = "Search Results";
		}
		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Back and View Contact both return to FindEmployee, which ignores the dialog result.
			DialogResult = DialogResult.OK;
            Close();
		}

		private void ViewContactBtn_Click(object sender, System.EventArgs e)
		{
            FindAndViewEmployee();            
		}

        /// <summary>
        /// Runs a second search with the selected entry's ID to get one full employee record for
        /// the details form.
        /// </summary>
        public void FindAndViewEmployee()
        {
            //Get selected ID
            FindEmployeeProxy.FindEmployeeResponseEmployees employee
                = (FindEmployeeProxy.FindEmployeeResponseEmployees)clv.Items[clv.SelectedIndex];

            //Make request message
            FindEmployeeProxy.FindEmployeeRequest findEmployeeReq = new FindEmployeeProxy.FindEmployeeRequest();

            //Set search criteria
            findEmployeeReq.NameOrID = employee.ID.ToString();

            //Make the request
            FindEmployeeProxy.FindEmployeeResponse findEmployeeResp = findEmployeeSvc.FindEmployee(findEmployeeReq);

            // Only a single-employee response opens the details form. Any other response leaves
            // the list showing with no message.
            if (findEmployeeResp.Employee != null)
            {
                //Show details.
                Contact contact = new Contact(findEmployeeResp.Employee);
                ContactDetails detailsForm = new ContactDetails(contact);

                detailsForm.ShowDialog();
                detailsForm.Dispose();
            }            
        }

        private void clv_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // Enter on the list does the same as the View Contact menu item.
                        FindAndViewEmployee();
                    }break;

                default:
                    {

                    }break;
            }
        }
    }
}
