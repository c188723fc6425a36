/*
 * Declares the entry points of the native ContactsShim library that Contact calls, and turns their
 * int HRESULT results into managed exceptions. The application functions are called in the order
 * create, log on, create contact. The contact functions then take the contact handle written by
 * CreateContact.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Exposes all native function calls to the underlying OOP layer
	/// The native OOP layer facades Outlook CDO within a simpler OO wrapper
	/// </summary>
	internal sealed class NativeMethods
	{
		#region Helpers
		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_IsFailure")]
		public static extern uint Failed(int hResult);

		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_ReleaseComObject")]
		public static extern uint ReleaseComObject(IntPtr pObject);

		[DllImport("ContactsShim.dll", EntryPoint = "BSTR_SysFreeString")]
		public static extern void SysFreeString(IntPtr bstr);

		/// <summary>
		/// Every HRESULT from the shim is checked through the library's own failure test. The
		/// thrown Exception carries no HRESULT, so callers learn only that the call failed.
		/// </summary>
		public static void ThrowExceptionForHR(int hr)
		{
			if (Failed(hr) != 0)
				throw new Exception();
		}
		#endregion
	
		#region Application

		/// <summary>
		/// Writes the new application handle through the ref parameter; the caller owns it and
		/// releases it with ReleaseComObject.
		/// </summary>
		[DllImport("ContactsShim.dll", EntryPoint = "ContactsShim_Create")]
		public static extern int CreateOutlookApp(ref IntPtr pApp);
		
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_Logon")]
		public static extern int Logon(IntPtr pApp, int hwnd);
		
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_Logoff")]
		public static extern int Logoff(IntPtr pApp);

		/// <summary>
		/// Writes the contact handle through rpContact; like the application handle, it is released
		/// with ReleaseComObject.
		/// </summary>
		[DllImport("ContactsShim.dll", EntryPoint = "IPOutlookApp_CreateContact")]
		public static extern int CreateContact(IntPtr pApp, ref IntPtr rpContact);

		#endregion

		#region Contact

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_Display")]
		public static extern int DisplayContact(IntPtr pContact);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_Save")]
		public static extern int SaveContact(IntPtr pContact);

		/// <summary>
		/// Each setter takes the contact handle and the new value; Contact calls these before
		/// updating its cached field.
		/// </summary>
		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_FirstName")]
		public static extern int SetFirstName(IntPtr pContact, string zFirstName);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_LastName")]
		public static extern int SetLastName(IntPtr pContact, string zLastName);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_JobTitle")]
		public static extern int SetJobTitle(IntPtr pContact, string zJobTitle);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_Department")]
		public static extern int SetDepartment(IntPtr pContact, string zDepartment);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_Email1Address")]
		public static extern int SetEmailAddress(IntPtr pContact, string zEmail1Address);

		[DllImport("ContactsShim.dll", EntryPoint = "IContact_put_BusinessTelephoneNumber")]
		public static extern int SetBusinessNumber(IntPtr pContact, string zBusinessTelephoneNumber);
		
		#endregion


	}
}
