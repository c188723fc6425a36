/*
 * Shows one Contact on a form. The constructor copies the contact's name, department, title, phone
 * and email into labels. Back closes the form with DialogResult.OK, and Save Contact stores the
 * contact through Contact.Save.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for ContactDetails.
	/// </summary>
	public class ContactDetails : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu DetailsMenu;
		private System.Windows.Forms.MenuItem DoneBtn;
		private System.Windows.Forms.Panel hr;
		private System.Windows.Forms.Label EmailAddress;
		private System.Windows.Forms.Label BusinessTelephone;
		private System.Windows.Forms.Label Department;
		private System.Windows.Forms.Label JobTitle;
		private System.Windows.Forms.Label Name;
		private System.Windows.Forms.MenuItem SaveBtn;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox pictureBox1;

		private Contact employee;

		/// <summary>
		/// InitializeComponent must run first, since it creates the labels; their designer text is
		/// then overwritten with the contact's values.
		/// </summary>
		public ContactDetails(Contact employee)
		{
			InitializeComponent();
			this.employee = employee;

			Name.Text = string.Format("{0} {1}", this.employee.FirstName, this.employee.LastName);
			Department.Text = this.employee.Department;
			JobTitle.Text = this.employee.JobTitle;
			BusinessTelephone.Text = this.employee.TelephoneNumber;
			EmailAddress.Text = this.employee.EmailAddress;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the base form is disposed here; this form does not dispose the Contact passed
			// to its constructor.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ContactDetails));
			this.DetailsMenu = new System.Windows.Forms.MainMenu();
			this.DoneBtn = new System.Windows.Forms.MenuItem();
			this.hr = new System.Windows.Forms.Panel();
			this.EmailAddress = new System.Windows.Forms.Label();
			this.BusinessTelephone = new System.Windows.Forms.Label();
			this.Department = new System.Windows.Forms.Label();
			this.JobTitle = new System.Windows.Forms.Label();
			this.Name = new System.Windows.Forms.Label();
			this.SaveBtn = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			// 
			// DetailsMenu
			// 
			this.DetailsMenu.MenuItems.Add(this.DoneBtn);
			this.DetailsMenu.MenuItems.Add(this.SaveBtn);
			// 
			// DoneBtn
			// 
			this.DoneBtn.Text = "Back";
			this.DoneBtn.Click += new System.EventHandler(this.DoneBtn_Click);
			// 
			// hr
			// 
			this.hr.BackColor = System.Drawing.Color.Gray;
			this.hr.Location = new System.Drawing.Point(0, 112);
			this.hr.Size = new System.Drawing.Size(180, 1);
			// 
			// EmailAddress
			// 
			this.EmailAddress.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.EmailAddress.Location = new System.Drawing.Point(8, 136);
			this.EmailAddress.Size = new System.Drawing.Size(168, 16);
			this.EmailAddress.Text = @"E: jane.doe@mail.example";
			// 
			// BusinessTelephone
			// 
			this.BusinessTelephone.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.BusinessTelephone.Location = new System.Drawing.Point(8, 120);
			this.BusinessTelephone.Size = new System.Drawing.Size(168, 16);
			this.BusinessTelephone.Text = @"T: 555-010-0199";
			// 
			// Department
			// 
			this.Department.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.Department.Location = new System.Drawing.Point(8, 96);
			this.Department.Size = new System.Drawing.Size(168, 16);
			this.Department.Text = "Production";
			// 
			// JobTitle
			// 
			this.JobTitle.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.JobTitle.Location = new System.Drawing.Point(8, 80);
			this.JobTitle.Size = new System.Drawing.Size(168, 16);
			this.JobTitle.Text = "Software Consultant";
			// 
			// Name
			// 
			this.Name.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Bold);
			this.Name.Location = new System.Drawing.Point(8, 64);
			this.Name.Size = new System.Drawing.Size(168, 16);
			this.Name.Text = "Jane Doe";
			// 
			// SaveBtn
			// 
			this.SaveBtn.Text = "Save Contact";
			this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Size = new System.Drawing.Size(176, 58);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Blue;
			this.panel2.Location = new System.Drawing.Point(0, 57);
			this.panel2.Size = new System.Drawing.Size(176, 1);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = (System.Drawing.Image)(resources.GetObject("pictureBox1.Image"));
			this.pictureBox1.Size = new System.Drawing.Size(176, 56);
			// 
			// ContactDetails
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.hr);
			this.Controls.Add(this.EmailAddress);
			this.Controls.Add(this.BusinessTelephone);
			this.Controls.Add(this.Department);
			this.Controls.Add(this.JobTitle);
			this.Controls.Add(this.Name);
			this.Menu = this.DetailsMenu;
			this.Text = "Contact Details";
		}
		#endregion

		private void DoneBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void SaveBtn_Click(object sender, System.EventArgs e)
		{
			// Save throws when the native call fails, so the message below appears only after a
			// successful save.
			employee.Save();

			MessageBox.Show(
				"Employee succesfully saved to your Contacts.",
				"Save Complete",
				MessageBoxButtons.OK,
				MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1);
		}
	}
}
