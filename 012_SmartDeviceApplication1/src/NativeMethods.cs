/*
 * Declares the entry points of ContactsShim.dll that Contact uses to create, fill, show, save and
 * release a native contact. Each call that returns an int gives a result code that callers hand to
 * ThrowExceptionForHR. That method asks the shim's own failure test whether the code is a failure
 * and throws if so. Objects cross the boundary as nint handles: Create and CreateContact fill them
 * through ref parameters, and ReleaseComObject frees them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace SmartDeviceApplication1
{
	public class NativeMethods {
		
		/// <summary>
		/// Returns nonzero when the shim judges the result code a failure; ThrowExceptionForHR
		/// relies on that meaning.
		/// </summary>
		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_IsFailure")]
		public static extern int Failed(int hResult);
		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_ReleaseComObject")]
		public static extern int ReleaseComObject(nint pObject);
		[DllImport("ContactsShim.dll", EntryPoint = "BSTR_SysFreeString")]
		public static extern void SysFreeString(nint bstr);
		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_Create")]
		public static extern int CreateOutlookApp(ref nint pApp);
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_Logon")]
		public static extern int Logon(nint pApp, int hwnd);
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_Logoff")]
		public static extern int Logoff(nint pApp);
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_CreateContact")]
		public static extern int CreateContact(nint pApp, ref nint rpContact);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_Display")]
		public static extern int DisplayContact(nint pContact);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_Save")]
		public static extern int SaveContact(nint pContact);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_FirstName")]
		public static extern int SetFirstName(nint pContact, string zFirstName);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_LastName")]
		public static extern int SetLastName(nint pContact, string zLastName);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_JobTitle")]
		public static extern int SetJobTitle(nint pContact, string zJobTitle);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_Department")]
		public static extern int SetDepartment(nint pContact, string zDepartment);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_Email1Address")]
		public static extern int SetEmailAddress(nint pContact, string zEmail1Address);
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_BusinessTelephoneNumber")]
		public static extern int SetBusinessNumber(nint pContact, string zBusinessTelephoneNumber);
		
		/// <summary>
		/// A failed result becomes a plain Exception with no code or message, so callers only learn
		/// that a call failed.
		/// </summary>
		public static void ThrowExceptionForHR(int hr) {
			if (Failed(hr) != 0) {
				throw new Exception();
			}
		}
	}
}
