/*
 * Queries a remote SOAP operation with one search string, NameOrID, and returns the employee data
 * the service finds. Two client classes share the binding: one builds on Microsoft.Web.Services2
 * and one on SoapHttpClientProtocol. Each has a blocking FindEmployee and a Begin/End pair. The
 * reply can carry a single detailed Employee, with manager, department and reportees, and an array
 * of shorter Employees entries. The serializer fills whichever elements the reply contains and
 * leaves the rest null or at their defaults.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintFindEmployee {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// The contract is the same as FindEmployeeService below; only the base class differs, and it
    /// lets the Microsoft.Web.Services2 pipeline handle the messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FindEmployeeServiceSoap", Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public FindEmployeeServiceWse() {
            // This value is set at construction. Each call reads Url when it runs, so reassigning
            // it reaches another host.
            this.Url = "http://ellavio-dev:10006/Employee Services/FindEmployeeService.asmx";
        }

        /// <summary>
        /// Under the wrapped style the parameter name FindDetails becomes the request element name,
        /// and the return attribute reads the reply from the FindResultDetails element. Invoke
        /// finds these attributes through the name string, which must equal this method's name.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("FindResultDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/HRSystem/FindEmployeeService/FindEmployee", RequestNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", ResponseNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FindEmployeeResponse FindEmployee(FindEmployeeRequest FindDetails) {
            object[] results = this.Invoke("FindEmployee", new object[] {
                        FindDetails});
            // A SOAP fault throws before this cast, so this line is reached only on a normal
            // reply.
            return ((FindEmployeeResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginFindEmployee(FindEmployeeRequest FindDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FindEmployee", new object[] {
                        FindDetails}, callback, asyncState);
        }
        
        /// <summary>
        /// This must get the IAsyncResult from BeginFindEmployee, and errors of the call are thrown
        /// here.
        /// </summary>
        public FindEmployeeResponse EndFindEmployee(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((FindEmployeeResponse)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FindEmployeeServiceSoap", Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public FindEmployeeService() {
            this.Url = "http://ellavio-dev:10006/Employee Services/FindEmployeeService.asmx";
        }

        [return: System.Xml.Serialization.XmlElementAttribute("FindResultDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/HRSystem/FindEmployeeService/FindEmployee", RequestNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", ResponseNamespace="http://EllaVio.com/HRSystem/FindEmployeeService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FindEmployeeResponse FindEmployee(FindEmployeeRequest FindDetails) {
            object[] results = this.Invoke("FindEmployee", new object[] {
                        FindDetails});
            return ((FindEmployeeResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginFindEmployee(FindEmployeeRequest FindDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FindEmployee", new object[] {
                        FindDetails}, callback, asyncState);
        }
        
        public FindEmployeeResponse EndFindEmployee(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((FindEmployeeResponse)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeRequest {
        
        /// <summary>
        /// One string carries either a name or an id. Nothing here parses it, so the service
        /// decides how it is matched.
        /// </summary>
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
        /// When the reply leaves out an element, ints here default to 0 and strings to null.
        /// </summary>
        public int ID;
        
        public string Title;
        
        public string FirstName;
        
        public string LastName;
        
        public string Email;
        
        public string BusinessPhone;
        
        /// <summary>
        /// Manager and Department are nested elements and stay null when the reply has none.
        /// </summary>
        public FindEmployeeResponseEmployeeManager Manager;
        
        public FindEmployeeResponseEmployeeDepartment Department;
        
        /// <summary>
        /// Reportees reads a wrapper element whose Employee children each become one array entry.
        /// IsNullable false means entries are not written as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Employee", IsNullable=false)]
        public FindEmployeeResponseEmployeeEmployee[] Reportees;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeResponse {
        
        public FindEmployeeResponseEmployee Employee;
        
        /// <summary>
        /// Employees wraps child elements that are also named Employees, one per entry. This array
        /// and the Employee field above are separate and either may be null, so code reading a
        /// reply should check both.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Employees", IsNullable=false)]
        public FindEmployeeResponseEmployees[] Employees;
    }
}
