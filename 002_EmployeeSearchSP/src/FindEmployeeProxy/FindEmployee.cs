/*
 * Client proxy for a SOAP web service with one operation, FindEmployee, plus the XML-serialized
 * types it sends and receives. A FindEmployeeRequest carries a single NameOrID string. The
 * FindEmployeeResponse holds one detailed Employee, with title, phone, manager, department and
 * reportees, and an Employees array of brief records with ID, name, email, phone and location.
 * Both the synchronous call and the Begin/End pair go through SoapHttpClientProtocol. It
 * serializes the request with the attribute settings shown (document/literal, wrapped) and
 * deserializes the reply.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace EmployeeSearchSP.FindEmployeeProxy 
{
	/// <remarks/>
	[System.Web.Services.WebServiceBindingAttribute(Name="FindEmployeeServiceSoap", Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	public class FindEmployeeService : System.Web.Services.Protocols.SoapHttpClientProtocol {
		
		/// <remarks/>
		public FindEmployeeService() {
			// The endpoint is fixed at construction; setting Url afterwards, before a call, sends
			// requests to another server.
			this.Url = "http://hrserver.example:5000/HRSystem/Employee Services/FindEmployeeService.asmx";
		}
		
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/HRSystem/FindEmployeeService/FindEmployee", RequestNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", ResponseNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute("FindResultDetails")]
		public FindEmployeeResponse FindEmployee(FindEmployeeRequest FindDetails) {
			// The operation name passed to Invoke must match this method's name, since the base
			// class reads the SOAP attributes from the method with that name.
			object[] results = this.Invoke("FindEmployee", new object[] {
																			FindDetails});
			// The wrapped reply has one return element, FindResultDetails, so the result array
			// holds a single object at index 0; transport errors and SOAP faults throw from Invoke
			// instead of returning.
			return ((FindEmployeeResponse)(results[0]));
		}
		
		/// <remarks/>
		public System.IAsyncResult BeginFindEmployee(FindEmployeeRequest FindDetails, System.AsyncCallback callback, object asyncState) {
			// Starts the same call without blocking. The callback runs when the reply arrives, and
			// asyncState is handed back through the returned IAsyncResult.
			return this.BeginInvoke("FindEmployee", new object[] {
																	 FindDetails}, callback, asyncState);
		}
		
		/// <remarks/>
		public FindEmployeeResponse EndFindEmployee(System.IAsyncResult asyncResult) {
			// This needs the IAsyncResult returned by BeginFindEmployee. EndInvoke waits for
			// completion if needed and rethrows any failure from the call.
			object[] results = this.EndInvoke(asyncResult);
			return ((FindEmployeeResponse)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeRequest {
		
		/// <remarks/>
		public string NameOrID;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponseEmployees {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string FirstName;
		
		/// <remarks/>
		public string LastName;
		
		/// <remarks/>
		public string Email;
		
		/// <remarks/>
		public string Phone;
		
		/// <remarks/>
		public string Location;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponseEmployeeEmployee {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string FirstName;
		
		/// <remarks/>
		public string LastName;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponseEmployeeDepartment {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string Name;
		
		/// <remarks/>
		public string CostCenter;
		
		/// <remarks/>
		public string StreetAddress1;
		
		/// <remarks/>
		public string StreetAddress2;
		
		/// <remarks/>
		public string City;
		
		/// <remarks/>
		public string State;
		
		/// <remarks/>
		public string Zip;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponseEmployeeManager {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string Name;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponseEmployee {
		
		/// <remarks/>
		public int ID;
		
		/// <remarks/>
		public string Title;
		
		/// <remarks/>
		public string FirstName;
		
		/// <remarks/>
		public string LastName;
		
		/// <remarks/>
		public string Email;
		
		/// <remarks/>
		public string BusinessPhone;
		
		/// <remarks/>
		public FindEmployeeResponseEmployeeManager Manager;
		
		/// <remarks/>
		public FindEmployeeResponseEmployeeDepartment Department;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Employee", IsNullable=false)]
		public FindEmployeeResponseEmployeeEmployee[] Reportees;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
	public class FindEmployeeResponse {
		
		/// <remarks/>
		public FindEmployeeResponseEmployee Employee;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Employees", IsNullable=false)]
		public FindEmployeeResponseEmployees[] Employees;
	}
}
