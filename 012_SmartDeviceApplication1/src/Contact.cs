/*
 * Wraps a native contact object reached through the shim's exported functions. The private
 * constructor creates the application object, logs on and creates an empty contact. The public
 * constructor then copies an employee record's fields into that contact through the property
 * setters. Each setter writes the value to the native contact first and stores it in its field
 * only once ThrowExceptionForHR has let it pass, so a getter returns the last value the native
 * side accepted. Save and Display act on the same contact handle. Both handles stay owned by the
 * instance until Dispose releases them.
 */
using System;
namespace SmartDeviceApplication1
{
	public class Contact : IDisposable
	{
		
		/// <summary>
		/// Application handle filled by CreateOutlookApp; it stays zero if creation fails before
		/// writing it.
		/// </summary>
		private nint pApp;
		/// <summary>
		/// Contact handle filled by CreateContact; every setter, Save and Display pass it to the
		/// shim.
		/// </summary>
		private nint pContact;
		private string fName;
		private string lName;
		private string title;
		private string dept;
		private string teleNum;
		private string email;

        /// <summary>
        /// Create, Logon and CreateContact throw on failure; what was created before a failure is
        /// released first.
        /// </summary>
        private Contact() {
			NativeMethods.ThrowExceptionForHR(NativeMethods.CreateOutlookApp(ref pApp));
			try {
				NativeMethods.ThrowExceptionForHR(NativeMethods.Logon(pApp, 0));
				if (pApp != IntPtr.Zero) {
					NativeMethods.ThrowExceptionForHR(NativeMethods.CreateContact(pApp, ref pContact));
				}
			} catch {
				Dispose();
				throw;
			}
		}

        public Contact(SmartDeviceApplication1.FindEmployeeProxy.FindEmployeeResponseEmployee employee)
            : this() {
			try {
				// The setters run in this order and each may throw, so a failed field stops the
				// copy and leaves later fields unset.
				FirstName = employee.FirstName;
				Lastname = employee.LastName;
				JobTitle = employee.Title;
				// employee.Department must be non-null or this throws, after releasing the native
				// objects already created.
				Department = employee.Department.Name;
				TelephoneNumber = employee.BusinessPhone;
				EmailAddress = employee.Email;
			} catch {
				Dispose();
				throw;
			}
		}

		protected void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
		}
		void IDisposable.Dispose() {
				this.Dispose();
		}
		
		/// <summary>
		/// The contact and then the application are released; both fields are zeroed afterwards so a
		/// second Dispose does not release again.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
            // The native objects are released only on an explicit Dispose, not when disposing is
            // false.
            if (disposing) {
                if (pContact != IntPtr.Zero) {
                    NativeMethods.ReleaseComObject(pContact);
                }
                if (pApp != IntPtr.Zero) {
                    NativeMethods.ReleaseComObject(pApp);
                }
            }
			pContact = default(nint);
			pApp = default(nint);
		}

		public void Save() {
			NativeMethods.ThrowExceptionForHR(NativeMethods.SaveContact(pContact));
		}
		public void Display() {
			NativeMethods.ThrowExceptionForHR(NativeMethods.DisplayContact(pContact));
		}
		public string FirstName {
			get { return fName; }
			set {
				// If the native write fails, the exception skips the assignment below, so fName
				// keeps its previous value.
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetFirstName(pContact, value));
				fName = value;
			}
		}
		public string Lastname {
			get { return lName; }
			set {
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetLastName(pContact, value));
				lName = value;
			}
		}
		public object JobTitle {
			get { return title; }
			set {
				// JobTitle accepts any object; StringType.FromObject turns it into the string that
				// is sent to the shim and also kept in title.
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetJobTitle(pContact, Microsoft.VisualBasic.CompilerServices.StringType.FromObject(value)));
				title = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(value);
			}
		}
		public string Department {
			get { return dept; }
			set {
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetDepartment(pContact, value));
				dept = value;
			}
		}
		public string EmailAddress {
			get { return email; }
			set {
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetEmailAddress(pContact, value));
				email = value;
			}
		}
		public object TelephoneNumber {
			get { return teleNum; }
			set {
				// Same conversion as JobTitle, so the native business number and teleNum hold the
				// same string.
				NativeMethods.ThrowExceptionForHR(NativeMethods.SetBusinessNumber(pContact, Microsoft.VisualBasic.CompilerServices.StringType.FromObject(value)));
				teleNum = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(value);
			}
		}
	}
}
