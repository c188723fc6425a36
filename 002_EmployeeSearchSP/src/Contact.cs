/*
 * Wraps one native contact object behind managed properties. Construction creates a native
 * application handle, logs it on and asks it for a new contact handle. Each property setter pushes
 * its value into that contact before caching it in a backing field. Save and Display then act on
 * the same contact handle. Dispose releases both handles, and the finalizer releases them if
 * Dispose was never called.
 */
using System;
using EmployeeSearchSP.FindEmployeeProxy;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for Contact.
	/// </summary>
	public class Contact : IDisposable
	{
		// native handles
   		IntPtr pApp = IntPtr.Zero;
		IntPtr pContact = IntPtr.Zero;

		// backing fields
		string firstName;
		string lastName;
		string jobTitle;
		string dept;
		string teleNum;
		string email;

		/// <summary>
		/// Order matters: Logon and CreateContact need the handle that CreateOutlookApp writes into
		/// pApp, and any failing HRESULT throws and stops construction.
		/// </summary>
		private Contact()
		{
			NativeMethods.ThrowExceptionForHR(NativeMethods.CreateOutlookApp(ref pApp));
			NativeMethods.ThrowExceptionForHR(NativeMethods.Logon(pApp, 0));
			// A failed CreateContact throws too; the finalizer releases the application.
			if (pApp != IntPtr.Zero)
				NativeMethods.ThrowExceptionForHR(NativeMethods.CreateContact(pApp, ref pContact));
		}

		/// <summary>
		/// The chained private constructor runs first, so the native contact exists before the
		/// setters below call into it. employee.Department must be non-null because its Name is
		/// read.
		/// </summary>
		public Contact(FindEmployeeResponseEmployee employee) : this()
		{
			this.FirstName = employee.FirstName;
			this.LastName = employee.LastName;
			this.JobTitle = employee.Title;
			this.Department = employee.Department.Name;
			this.TelephoneNumber = employee.BusinessPhone;
			this.EmailAddress = employee.Email;
		}
		

		#region Destructor / Disposal

		public void Dispose() 
		{
			Dispose(true);
			// After Dispose(true) nothing is left for the finalizer to release, so finalization is
			// skipped.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// pContact and then pApp are released here. After this call both handles are zero, so a
		/// later call releases nothing twice.
		/// </summary>
		protected void Dispose(bool disposing) 
		{
			// we can release unmanaged resources here
			// but cannot touch managed objects!
			if (disposing && pContact != IntPtr.Zero)
				NativeMethods.ReleaseComObject(pContact);
			if (disposing && pApp != IntPtr.Zero)
				NativeMethods.ReleaseComObject(pApp);
			// The handles are zeroed even when disposing is false, so the finalizer's call here
			// only clears handles it has already released.
			pContact = IntPtr.Zero;
			pApp = IntPtr.Zero;
		}

		~Contact()
		{
			// destructor cleans up unmanaged code
			if (pContact != IntPtr.Zero)
				NativeMethods.ReleaseComObject(pContact);
			if (pApp != IntPtr.Zero)
				NativeMethods.ReleaseComObject(pApp);
			Dispose(false);
		}

		#endregion

		#region Facade to Native OOP Layer
		public void Save()
		{
			NativeMethods.ThrowExceptionForHR(NativeMethods.SaveContact(pContact));
		}

		public void Display()
		{
			NativeMethods.ThrowExceptionForHR(NativeMethods.DisplayContact(pContact));
		}

		public string FirstName
		{
			get { return firstName; }
			// The backing field changes only after the native call succeeds, so after a throw the
			// getter still returns the previous value; the same holds for every setter below.
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetFirstName(pContact, value));
				 firstName = value;
			}
		}

		public string LastName
		{
			get { return lastName; }
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetLastName(pContact, value));
				lastName = value;
			}
		}

		public string JobTitle
		{
			get { return jobTitle; }
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetJobTitle(pContact, value));
				jobTitle = value;
			}
		}

		public string Department
		{
			get { return dept; }
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetDepartment(pContact, value));
				dept = value;
			}
		}

		public string EmailAddress
		{
			get { return email; }
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetEmailAddress(pContact, value));
				email = value;
			}
		}

		public string TelephoneNumber
		{
			get { return teleNum; }
			set
			{
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetBusinessNumber(pContact, value));
				teleNum = value;
			}
		}
		#endregion
	}
}
