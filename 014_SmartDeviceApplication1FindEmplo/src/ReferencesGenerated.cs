#pragma warning disable 1591

namespace SmartDeviceApplication1.FindEmployeeProxy {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="FindEmployeeServiceSoap", Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class FindEmployeeService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The endpoint is fixed here, but Url is read on every call, so callers can reassign it
        /// before invoking.
        /// </summary>
        public FindEmployeeService() {
            this.Url = "http://10.100.110.2:5000/HRSystem/Employee Services/FindEmployeeService.asmx";
        }
        
        /// <summary>
        /// Wrapped, literal style puts FindDetails inside one request element, shaped by the
        /// XmlSerializer attributes on the request type, under the shown namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/HRSystem/FindEmployeeService/FindEmployee", RequestNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", ResponseNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("FindResultDetails")]
        public FindEmployeeResponse FindEmployee(FindEmployeeRequest FindDetails) {
            // Invoke returns the return value first, followed by any out parameters. There are
            // none, so index 0 holds the response. A SOAP fault from the server surfaces as a
            // SoapException.
            object[] results = this.Invoke("FindEmployee", new object[] {
                        FindDetails});
            return ((FindEmployeeResponse)(results[0]));
        }
        
        /// <summary>
        /// Returns at once. Callers must pass the returned IAsyncResult to EndFindEmployee to get
        /// the result or any error the call raised.
        /// </summary>
        public System.IAsyncResult BeginFindEmployee(FindEmployeeRequest FindDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FindEmployee", new object[] {
                        FindDetails}, callback, asyncState);
        }
        
        public FindEmployeeResponse EndFindEmployee(System.IAsyncResult asyncResult) {
            // Blocks until the call finishes and rethrows any failure from the request.
            object[] results = this.EndInvoke(asyncResult);
            return ((FindEmployeeResponse)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeRequest {
        
        public string NameOrID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponseEmployees {
        
        public int ID;
        
        public string FirstName;
        
        public string LastName;
        
        public string Email;
        
        public string Phone;
        
        public string Location;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponseEmployeeEmployee {
        
        public int ID;
        
        public string FirstName;
        
        public string LastName;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponseEmployeeDepartment {
        
        public int ID;
        
        public string Name;
        
        public string CostCenter;
        
        public string StreetAddress1;
        
        public string StreetAddress2;
        
        public string City;
        
        public string State;
        
        public string Zip;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponseEmployeeManager {
        
        public int ID;
        
        public string Name;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponseEmployee {
        
        /// <summary>
        /// If the reply omits ID, XmlSerializer leaves it at 0, so 0 can mean "not sent".
        /// </summary>
        public int ID;
        
        public string Title;
        
        public string FirstName;
        
        public string LastName;
        
        public string Email;
        
        public string BusinessPhone;
        
        public FindEmployeeResponseEmployeeManager Manager;
        
        public FindEmployeeResponseEmployeeDepartment Department;
        
        /// <summary>
        /// Reportees is written as a wrapper element with one "Employee" child per entry. Null
        /// entries are left out rather than sent as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Employee", IsNullable=false)]
        public FindEmployeeResponseEmployeeEmployee[] Reportees;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponse {
        
        public FindEmployeeResponseEmployee Employee;
        
        /// <summary>
        /// Each array item element is named "Employees", the same as the wrapper, so the XML nests
        /// Employees inside Employees.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Employees", IsNullable=false)]
        public FindEmployeeResponseEmployees[] Employees;
    }
}

#pragma warning restore 1591
