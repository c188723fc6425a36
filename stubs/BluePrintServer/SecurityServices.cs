// Stands in for the security system's web services: Authenticate, GetPossibleSystems, GetPossibleRoles.
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ellavio.SOA.ServiceAgent.BluePrintAuthentication;
using Ellavio.SOA.ServiceAgent.BluePrintGetPossibleRolesService;
using Ellavio.SOA.ServiceAgent.BluePrintGetPossibleSystems;

namespace BluePrintServer
{
    [WebService(Namespace = "http://EllaVio.com/SecuritySystem/AuthenticateService")]
    [WebServiceBinding(Name = "AuthenticateServiceSoap", Namespace = "http://EllaVio.com/SecuritySystem/AuthenticateService")]
    public class AuthenticateService : WebService
    {
        /// <summary>A user's name and password give its employee ID and a new token; anything else a reason.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/SecuritySystem/AuthenticateService/Authenticate", RequestNamespace = "http://EllaVio.com/SecuritySystem/AuthenticateService", ResponseNamespace = "http://EllaVio.com/SecuritySystem/AuthenticateService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("AuthenticationDetails")]
        public AuthenticateResponse Authenticate(AuthenticateRequest AuthenticationInfo)
        {
            XElement user = Data.All("Users").FirstOrDefault(u => string.Equals((string)u.Attribute("Name"), AuthenticationInfo.UserName, StringComparison.OrdinalIgnoreCase)
                && (string)u.Attribute("Password") == AuthenticationInfo.Password);
            if (user == null)
                return new AuthenticateResponse { FailureReason = "The user name or password is incorrect." };
            return new AuthenticateResponse { UserID = (int)user.Attribute("EmployeeID"), AuthToken = Guid.NewGuid().ToString() };
        }
    }

    [WebService(Namespace = "http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    [WebServiceBinding(Name = "GetPossibleSystemsServiceSoap", Namespace = "http://EllaVio.com/SecuritySystem/GetPossibleSystemsService")]
    public class GetPossibleSystemsService : WebService
    {
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/SecuritySystem/GetPossibleSystemsService/GetPossibleSystems", RequestNamespace = "http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", ResponseNamespace = "http://EllaVio.com/SecuritySystem/GetPossibleSystemsService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("PossibleSystemsDetail")]
        public GetPossibleSystemsResponse GetPossibleSystems()
        {
            return new GetPossibleSystemsResponse { Systems = Data.All("Systems").Select(Data.Read<GetPossibleSystemsResponseSystem>).ToArray() };
        }
    }

    [WebService(Namespace = "http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    [WebServiceBinding(Name = "GetPossibleRolesServiceSoap", Namespace = "http://EllaVio.com/SecuritySystem/GetPossibleRolesService")]
    public class GetPossibleRolesService : WebService
    {
        /// <summary>The systems where the employee has roles, each with those roles.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/SecuritySystem/GetPossibleRolesService/GetPossibleRoles", RequestNamespace = "http://EllaVio.com/SecuritySystem/GetPossibleRolesService", ResponseNamespace = "http://EllaVio.com/SecuritySystem/GetPossibleRolesService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("PossibleRolesDetail")]
        public GetPossibleRolesResponse GetPossibleRoles(GetPossibleRolesRequest Employee)
        {
            XElement employee = Data.Find("Employees", Employee.ID);
            return new GetPossibleRolesResponse
            {
                Employee = new GetPossibleRolesResponseEmployee { ID = Employee.ID },
                Systems = (employee == null ? Enumerable.Empty<XElement>() : employee.Elements("Role")).GroupBy(r => (string)r.Attribute("SystemID")).Select(g =>
                {
                    GetPossibleRolesResponseSystem system = Data.Read<GetPossibleRolesResponseSystem>(Data.Find("Systems", g.Key));
                    system.SystemRoles = g.Select(r => Data.Read<GetPossibleRolesResponseSystemRole>(Data.Find("Roles", (string)r.Attribute("RoleID")))).ToArray();
                    return system;
                }).ToArray()
            };
        }
    }
}
