/*
 * A form that searches employees by name or ID through EllaVioCommunications and lists the matches
 * in a grid. The Load handler creates the service wrapper and the four-column "employees" table
 * the grid is bound to, so both click handlers depend on Load having run. Search_Click refills
 * that table from each response and sorts it by last name. DataGrid1_Click reads the clicked row's
 * EmployeeID cell, searches again with it, and hands a single-employee response to one
 * EmployeeDetails form that is created in the constructor and reused. The Search and DataGrid1
 * setters attach the Click handlers when InitializeComponent assigns the controls.
 */
using System;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
namespace SmartDeviceApplication1
{
	public class EmployeeSearch : System.Windows.Forms.Form
	{
		private Button _Search;
		private DataGrid _DataGrid1;

		private EllaVioCommunications FindEmpService;

		private FindEmployeeProxy.FindEmployeeRequest FindEmployeeRequest {
            get; set;
        }
        private FindEmployeeProxy.FindEmployeeResponse FindEmployeeResponse {
            get; set;
        }
        
		private DataSet EmployeeDataSet {
            get; set;
        }
		
		private DataTable EmployeeTable {
            get; set;
        }

        private EmployeeDetails EmployeeDetailsForm {
            get; set;
        }
		
		/// <summary>
		/// Position of the EmployeeID column, which is added fourth in EmployeeSearch_Load; the
		/// click handler reads the ID cell by it.
		/// </summary>
		private const int columnNumberofID = 3;

		public static void Main()
		{
			// Runs the message loop with this form as the main window until the form closes.
			System.Windows.Forms.Application.Run(new EmployeeSearch());
		}
		
		internal virtual TextBox TextBox1 {
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		
		internal virtual MainMenu MainMenu1 {
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}

		public EmployeeSearch()
		{
			// Subscribed before InitializeComponent; the table and service exist only after Load
			// fires, not right after construction.
			Load += EmployeeSearch_Load;
            EmployeeDetailsForm = new EmployeeDetails();
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		
		internal virtual Button Search {
			get { return _Search; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
                // The handler is taken off the old button before the new one is hooked, so a
                // replaced button stops firing Search_Click and the handler is never attached
                // twice.
                if (_Search != null) {
                    _Search.Click -= Search_Click;
                }
				_Search = value;
				if (_Search != null) {
					_Search.Click += Search_Click;
				}
			}
		}
		
		internal virtual PictureBox PictureBox1 {
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}
		
		internal virtual DataGrid DataGrid1 {
			get { return _DataGrid1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
                if (_DataGrid1 != null) {
                    _DataGrid1.Click -= DataGrid1_Click;
                }
				_DataGrid1 = value;
				if (_DataGrid1 != null) {
					_DataGrid1.Click += DataGrid1_Click;
				}
			}
		}
		
		internal virtual Label Label1 {
			get;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set;
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(SmartDeviceApplication1.EmployeeSearch));
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.TextBox1 = new System.Windows.Forms.TextBox();
			this.Search = new System.Windows.Forms.Button();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			this.DataGrid1 = new System.Windows.Forms.DataGrid();
			this.Label1 = new System.Windows.Forms.Label();
			this.TextBox1.BackColor = System.Drawing.Color.FromArgb(215, 225, 200);
			this.TextBox1.Location = new System.Drawing.Point(112, 32);
			this.TextBox1.Size = new System.Drawing.Size(120, 26);
			this.TextBox1.Text = "";
			this.Search.Location = new System.Drawing.Point(160, 64);
			this.Search.Text = "Search";
			this.PictureBox1.Image = (System.Drawing.Image)resources.GetObject("PictureBox1.Image");
			this.PictureBox1.Location = new System.Drawing.Point(8, 8);
			this.PictureBox1.Size = new System.Drawing.Size(100, 96);
			this.DataGrid1.Location = new System.Drawing.Point(8, 104);
			this.DataGrid1.Size = new System.Drawing.Size(224, 160);
			this.DataGrid1.Text = "DataGrid1";
			// Sorted by last name only, as on the device: Mono's header sort moves rows under the open cell editor.
			this.DataGrid1.AllowSorting = false;
			this.Label1.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
			this.Label1.Location = new System.Drawing.Point(112, 8);
			this.Label1.Size = new System.Drawing.Size(112, 16);
			this.Label1.Text = "Enter Name:";
			this.BackColor = System.Drawing.Color.FromArgb(135, 169, 91);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.DataGrid1);
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.Search);
			this.Controls.Add(this.TextBox1);
			this.Menu = this.MainMenu1;
			this.Text = "Employee Search";
		}

		private void EmployeeSearch_Load(object sender, EventArgs e)
		{
            FindEmpService =new EllaVioCommunications();
            FindEmployeeRequest = new FindEmployeeProxy.FindEmployeeRequest();
            EmployeeDataSet = new DataSet();
            EmployeeTable = new DataTable("employees");
			EmployeeTable.Columns.Add("FirstName", Type.GetType("System.String"));
			EmployeeTable.Columns.Add("LastName", Type.GetType("System.String"));
			EmployeeTable.Columns.Add("Phone", Type.GetType("System.String"));
			EmployeeTable.Columns.Add("EmployeeID", Type.GetType("System.String"));
			EmployeeDataSet.Tables.Add(EmployeeTable);
            // Binding the table directly means Clear and Rows.Add on it update the grid (Search_Click
            // still unbinds it while refilling, for Mono).
            DataGrid1.DataSource = EmployeeTable;
		}

		private void Search_Click(object sender, EventArgs e)
		{
            FindEmployeeResponse = (FindEmployeeProxy.FindEmployeeResponse)FindEmpService.EmployeeSearch(TextBox1.Text);
			// Unbound while refilled: Mono's grid would keep a scroll position past the new rows.
			DataGrid1.DataSource = null;
			// Clear drops the previous search's rows, so the grid shows only the current
			// response's matches.
			EmployeeTable.Clear();
			DataRow EmployeeRow;

            // A null Employees array is read as a single match returned in Employee, which carries
            // BusinessPhone instead of Phone; with neither there is no match.
            if (FindEmployeeResponse.Employees == null && FindEmployeeResponse.Employee == null) {
                MessageBox.Show("No employees found.", "EllaVio");
            } else if (FindEmployeeResponse.Employees == null) {
                EmployeeRow = EmployeeTable.NewRow();
                EmployeeRow["EmployeeID"] = FindEmployeeResponse.Employee.ID;
                EmployeeRow["FirstName"] = FindEmployeeResponse.Employee.FirstName;
                EmployeeRow["LastName"] = FindEmployeeResponse.Employee.LastName;
                EmployeeRow["Phone"] = FindEmployeeResponse.Employee.BusinessPhone;
                EmployeeTable.Rows.Add(EmployeeRow);
            } else {
                // last is Length - 1, so 3 employees give i = 0, 1, 2; an empty array gives last =
                // -1, which adds no rows and shows no message.
                for (int i = 0, last = FindEmployeeResponse.Employees.Length - 1; i <= last; i++) {
                    EmployeeRow = EmployeeTable.NewRow();
                    EmployeeRow["EmployeeID"] = FindEmployeeResponse.Employees[i].ID;
                    EmployeeRow["FirstName"] = FindEmployeeResponse.Employees[i].FirstName;
                    EmployeeRow["LastName"] = FindEmployeeResponse.Employees[i].LastName;
                    EmployeeRow["Phone"] = FindEmployeeResponse.Employees[i].Phone;
                    EmployeeTable.Rows.Add(EmployeeRow);
                }
            }

			// The grid shows the table through its DefaultView, so setting the sort there orders
			// the displayed rows by LastName without reordering the table's own rows.
			EmployeeTable.DefaultView.Sort = "LastName ASC";
			DataGrid1.DataSource = EmployeeTable;
			
		}

		private void DataGrid1_Click(object sender, EventArgs e)
		{
			// CurrentRowIndex is the grid's selected row, the row whose ID cell is read below.
			int currentrow = DataGrid1.CurrentRowIndex;
			// Only an employee's row has an ID to look up: an empty grid has no current row (-1, or
			// the new row on Mono's grid).
			if (currentrow < 0 || currentrow >= EmployeeTable.Rows.Count) {
				return;
			}
            // The cell in column columnNumberofID of the current row holds the EmployeeID; it is
            // converted to text and sent as a new search.
            FindEmployeeResponse = (FindEmployeeProxy.FindEmployeeResponse)FindEmpService.EmployeeSearch(Conversions.ToString(DataGrid1[currentrow, columnNumberofID]));

			if (FindEmployeeResponse == null || FindEmployeeResponse.Employee == null) {
				MessageBox.Show("Could not load employee information", "EllaVio Error");
				return;
			}
			
            else
            {
                // A successful lookup shows the employee's title in a message box before the
                // details form appears.
                MessageBox.Show(FindEmployeeResponse.Employee.Title);
            }
            // Only a single-employee response reaches the details form, which reads its Employee.
            EmployeeDetailsForm.EmployeeResponse = FindEmployeeResponse;
            EmployeeDetailsForm.Show();
            EmployeeDetailsForm.RefreshEmployee();
			
		}
	}
}
