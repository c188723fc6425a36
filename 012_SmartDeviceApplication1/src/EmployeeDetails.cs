using System.Drawing;
using System.Windows.Forms;
namespace SmartDeviceApplication1
{
	/// <summary>
	/// Details of the employee a lookup by ID returned. The search form keeps one instance and shows
	/// it for every row clicked, so closing it only hides it.
	/// </summary>
	public class EmployeeDetails : System.Windows.Forms.Form
	{
		private Label[] Fields = new Label[5];

		public FindEmployeeProxy.FindEmployeeResponse EmployeeResponse {
			get; set;
		}

		public EmployeeDetails()
		{
			for (int i = 0; i < Fields.Length; i++) {
				Fields[i] = new Label();
				Fields[i].Location = new Point(8, 8 + 20 * i);
				Fields[i].Size = new Size(224, 18);
				this.Controls.Add(Fields[i]);
			}
			Fields[0].Font = new Font("Tahoma", 9f, FontStyle.Bold);
			this.BackColor = Color.FromArgb(135, 169, 91);
			this.Text = "Employee Details";
		}

		/// <summary>
		/// Shows EmployeeResponse.Employee: name, title, department, phone and e-mail.
		/// </summary>
		public void RefreshEmployee()
		{
			FindEmployeeProxy.FindEmployeeResponseEmployee employee = EmployeeResponse.Employee;
			Fields[0].Text = employee.FirstName + " " + employee.LastName;
			Fields[1].Text = employee.Title;
			Fields[2].Text = employee.Department.Name;
			Fields[3].Text = "T: " + employee.BusinessPhone;
			Fields[4].Text = "E: " + employee.Email;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing) {
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
