// Stands in for the HR system's FindEmployee web service (called by the service agent and the device apps).
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using EmployeeSearchSP.FindEmployeeProxy;

namespace BluePrintServer
{
    [WebService(Namespace = "http://EllaVio.com/HRSystem/FindEmployeeService")]
    [WebServiceBinding(Name = "FindEmployeeServiceSoap", Namespace = "http://EllaVio.com/HRSystem/FindEmployeeService")]
    public class FindEmployeeService : WebService
    {
        /// <summary>A number finds that employee; a text the employees whose first or last name holds it (all for "").</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/HRSystem/FindEmployeeService/FindEmployee", RequestNamespace = "http://EllaVio.com/HRSystem/FindEmployeeService", ResponseNamespace = "http://EllaVio.com/HRSystem/FindEmployeeService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("FindResultDetails")]
        public FindEmployeeResponse FindEmployee(FindEmployeeRequest FindDetails)
        {
            string text = FindDetails.NameOrID ?? "";
            int id;
            XElement[] found = int.TryParse(text, out id)
                ? Data.All("Employees").Where(e => (int)e.Attribute("ID") == id).ToArray()
                : Data.All("Employees").Where(e => Has(e, "FirstName", text) || Has(e, "LastName", text)).ToArray();
            FindEmployeeResponse result = new FindEmployeeResponse();
            if (found.Length == 1)
                result.Employee = Details(found[0]);
            else if (found.Length > 1)
                result.Employees = found.Select(e =>
                {
                    FindEmployeeResponseEmployees item = Data.Read<FindEmployeeResponseEmployees>(e);
                    item.Phone = (string)e.Attribute("BusinessPhone");
                    return item;
                }).ToArray();
            return result;
        }

        static bool Has(XElement e, string name, string text)
        {
            return ((string)e.Attribute(name)).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static FindEmployeeResponseEmployee Details(XElement e)
        {
            FindEmployeeResponseEmployee employee = Data.Read<FindEmployeeResponseEmployee>(e);
            employee.Department = Data.Read<FindEmployeeResponseEmployeeDepartment>(Data.Find("Departments", (string)e.Attribute("DepartmentID")));
            XElement manager = Data.Find("Employees", (string)e.Attribute("ManagerID"));
            if (manager != null)
                employee.Manager = new FindEmployeeResponseEmployeeManager { ID = (int)manager.Attribute("ID"), Name = manager.Attribute("FirstName").Value + " " + manager.Attribute("LastName").Value };
            FindEmployeeResponseEmployeeEmployee[] reportees = Data.All("Employees").Where(r => (string)r.Attribute("ManagerID") == (string)e.Attribute("ID"))
                .Select(Data.Read<FindEmployeeResponseEmployeeEmployee>).ToArray();
            if (reportees.Length > 0)
                employee.Reportees = reportees;
            return employee;
        }
    }
}
