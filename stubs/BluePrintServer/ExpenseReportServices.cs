// Stands in for the expense report orchestration's web services (item types, reports, save, authorize)
// and the payroll system's GetTransactions. Reports are kept in memory with their items; status numbers
// and names are 004's ExpenseReportStatus.
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgent.BluePrintGetTransactions;

namespace BluePrintServer
{
    /// <summary>The reports clients saved: Report{ID, Title, EmployeeID, Status, dates, reason} with Item children.</summary>
    static class ExpenseReports
    {
        public static readonly XElement All = new XElement("ExpenseReports");
        public const string Ns = "http://Ellavio.ExpenseReports/";

        public static XElement Find(int id) { return All.Elements().FirstOrDefault(report => (int)report.Attribute("ID") == id); }

        public static ExpenseReportStatus Status(XElement report) { return (ExpenseReportStatus)(int)report.Attribute("Status"); }

        /// <summary>
        /// Whether the employee acts on the report in this role now: as a Manager the employee's manager
        /// on a submitted report, as an Accountant one (of the expense report system) on another's
        /// manager-approved report.
        /// </summary>
        public static bool ActsOn(XElement report, int employeeId, string role)
        {
            int owner = (int)report.Attribute("EmployeeID");
            if (role == "Manager")
                return Status(report) == ExpenseReportStatus.Submitted && (int?)Data.Find("Employees", owner).Attribute("ManagerID") == employeeId;
            string system = Data.SystemId("ExpenseReportSystem");
            return role == "Accountant" && Status(report) == ExpenseReportStatus.ManagerApproved && owner != employeeId
                && Data.Find("Employees", employeeId).Elements("Role").Any(employeeRole => (string)employeeRole.Attribute("SystemID") == system && (int)employeeRole.Attribute("RoleID") == (int)EmployeeRole.Accountant);
        }

        public static DateTime? Date(XElement element, string name) { return element.Attribute(name) == null ? (DateTime?)null : (DateTime)element.Attribute(name); }

        public static int NextId(System.Collections.Generic.IEnumerable<XElement> elements) { return elements.Select(element => (int)element.Attribute("ID")).DefaultIfEmpty(0).Max() + 1; }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortSoap", Namespace = ExpenseReports.Ns)]
    public class ItemTypesService : WebService
    {
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort/GetItemTypes", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("listOfItemTypes", Namespace = Data.HRSystemNamespace)]
        public Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes.listOfItemTypes GetItemTypes([XmlElement(Namespace = "http://ExpenseReportOrchestration.getItemTypes")] Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes.getItemTypes getItemTypes)
        {
            return new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes.listOfItemTypes { ItemTypes = Data.All("ItemTypes").Select(Data.Read<Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes.ItemType>).ToArray() };
        }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_GetReports_WSGetReportsPortSoap", Namespace = ExpenseReports.Ns)]
    public class ReportsService : WebService
    {
        /// <summary>An employee's own reports, or those a manager or accountant acts on now.</summary>
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_GetReports_WSGetReportsPort/GetReports", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("listOfReports", Namespace = Data.HRSystemNamespace)]
        public Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports.listOfReports GetReports([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports.getReports getReports)
        {
            int employeeId = getReports.EmployeeID;
            string role = getReports.EmployeeIDType.ToString();
            lock (Data.Root)
                return new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports.listOfReports
                {
                    Reports = ExpenseReports.All.Elements().Where(report => role == "Employee" ? (int)report.Attribute("EmployeeID") == employeeId : ExpenseReports.ActsOn(report, employeeId, role)).Select(report => new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports.Report
                    {
                        ID = (int)report.Attribute("ID"), Title = (string)report.Attribute("Title"), Status = ExpenseReports.Status(report).ToString(),
                        SubmittedDate = ExpenseReports.Date(report, "Submitted") ?? DateTime.MinValue
                    }).ToArray()
                };
        }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortSoap", Namespace = ExpenseReports.Ns)]
    public class ExpenseReportService : WebService
    {
        const string SingleNs = "http://EllaVio.HRSystem.singleReport";

        /// <summary>One report whole: employee, status, dates, payment (the items' totals less prepaid) and items.</summary>
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPort/GetExpenseReport", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("singleReport", Namespace = SingleNs)]
        public Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.singleReport GetExpenseReport([XmlElement(Namespace = SingleNs)] Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.getExpenseReport getExpenseReport)
        {
            lock (Data.Root)
            {
                XElement report = ExpenseReports.Find(getExpenseReport.ID);
                if (report == null)
                    throw new SoapException("No expense report " + getExpenseReport.ID, SoapException.ClientFaultCode);
                XElement employee = Data.Find("Employees", (int)report.Attribute("EmployeeID"));
                ExpenseReportStatus status = ExpenseReports.Status(report);
                DateTime? manager = ExpenseReports.Date(report, "ManagerApproved"), accounting = ExpenseReports.Date(report, "AccountingApproved");
                return new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.singleReport
                {
                    ID = (int)report.Attribute("ID"),
                    Title = (string)report.Attribute("Title"),
                    Employee = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.Employee { ID = (int)employee.Attribute("ID"), Name = employee.Attribute("FirstName").Value + " " + employee.Attribute("LastName").Value },
                    Status = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.Status { ID = (int)status, StatusText = status.ToString() },
                    ReportDates = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.ReportDates
                    {
                        Submitted = ExpenseReports.Date(report, "Submitted") ?? DateTime.MinValue,
                        ManagerApproved = manager ?? DateTime.MinValue, ManagerApprovedSpecified = manager != null,
                        AccountingApproved = accounting ?? DateTime.MinValue, AccountingApprovedSpecified = accounting != null
                    },
                    Payment = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.Payment { ReferenceNumber = (string)report.Attribute("ReferenceNumber"), Amount = report.Elements().Sum(item => (decimal)item.Attribute("Total") - ((decimal?)item.Attribute("Prepaid") ?? 0)) },
                    Items = report.Elements().Select(item => new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.SingleReportItem
                    {
                        ID = (int)item.Attribute("ID"), TypeID = (int)item.Attribute("TypeID"), TypeText = (string)Data.Find("ItemTypes", (int)item.Attribute("TypeID"))?.Attribute("Name"),
                        Description = (string)item.Attribute("Description"), Justification = (string)item.Attribute("Justification"),
                        Dates = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.ItemDates { From = (DateTime)item.Attribute("From"), To = ExpenseReports.Date(item, "To") ?? DateTime.MinValue, ToSpecified = item.Attribute("To") != null, Days = (int)item.Attribute("Days") },
                        DailyRate = (decimal?)item.Attribute("DailyRate") ?? 0, Total = (decimal)item.Attribute("Total"), Prepaid = (decimal?)item.Attribute("Prepaid") ?? 0,
                        Receipts = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.Receipts { Verified = (bool)item.Attribute("Verified"), Required = (bool)item.Attribute("Required"), Available = (bool)item.Attribute("Available") },
                        Mileage = new Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport.Mileage { Miles = (int)item.Attribute("Miles"), Rate = (decimal)item.Attribute("Rate") }
                    }).ToArray()
                };
            }
        }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_SaveRepot_WSSaveReportPortSoap", Namespace = ExpenseReports.Ns)]
    public class SaveReportService : WebService
    {
        /// <summary>No ID makes a new report; an ID the employee's saved or rejected report. A SubmittedDate other than 0001-01-01 submits it.</summary>
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_SaveRepot_WSSaveReportPort/SaveReport", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("reportConfirmation", Namespace = Data.HRSystemNamespace)]
        public Ellavio.SOA.ServiceAgent.BluePrintSaveReport.reportConfirmation SaveReport([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintSaveReport.saveReport saveReport)
        {
            lock (Data.Root)
            {
                XElement report = ExpenseReports.Find(saveReport.ID);
                if (saveReport.IDSpecified && (report == null || (int)report.Attribute("EmployeeID") != saveReport.EmployeeID
                    || (ExpenseReports.Status(report) != ExpenseReportStatus.Saved && ExpenseReports.Status(report) != ExpenseReportStatus.ManagerAccountingRejected)))
                    throw new SoapException("Expense report " + saveReport.ID + " can't be changed by employee " + saveReport.EmployeeID, SoapException.ClientFaultCode);
                if (!saveReport.IDSpecified)
                    ExpenseReports.All.Add(report = new XElement("Report", new XAttribute("ID", ExpenseReports.NextId(ExpenseReports.All.Elements())), new XAttribute("EmployeeID", saveReport.EmployeeID)));
                int nextItem = ExpenseReports.NextId(ExpenseReports.All.Elements().Elements());
                bool submitted = saveReport.SubmittedDate != DateTime.MinValue;
                report.ReplaceNodes((saveReport.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintSaveReport.SaveReportItem[0]).Select(item => new XElement("Item",
                    new XAttribute("ID", item.ID > 0 ? item.ID : nextItem++), new XAttribute("TypeID", item.TypeID), new XAttribute("Description", item.Description ?? ""),
                    new XAttribute("Justification", item.Justification ?? ""), new XAttribute("Total", item.Total),
                    item.DailyRateSpecified ? new XAttribute("DailyRate", item.DailyRate) : null, item.PrepaidSpecified ? new XAttribute("Prepaid", item.Prepaid) : null,
                    new XAttribute("From", item.Dates?.From ?? DateTime.MinValue), item.Dates != null && item.Dates.ToSpecified ? new XAttribute("To", item.Dates.To) : null, new XAttribute("Days", item.Dates?.Days ?? 0),
                    new XAttribute("Verified", false), new XAttribute("Required", item.Receipts?.Required ?? false), new XAttribute("Available", item.Receipts?.Available ?? false),
                    new XAttribute("Miles", item.Mileage?.Miles ?? 0), new XAttribute("Rate", item.Mileage?.Rate ?? 0))));
                report.SetAttributeValue("Title", saveReport.Title);
                report.SetAttributeValue("Status", (int)(submitted ? ExpenseReportStatus.Submitted : ExpenseReportStatus.Saved));
                report.SetAttributeValue("Submitted", submitted ? (object)saveReport.SubmittedDate : null);
                foreach (string cleared in new[] { "DeclinationReason", "ManagerApproved", "AccountingApproved" })
                    report.SetAttributeValue(cleared, null);
                return new Ellavio.SOA.ServiceAgent.BluePrintSaveReport.reportConfirmation { ID = (int)report.Attribute("ID"), Title = saveReport.Title };
            }
        }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortSoap", Namespace = ExpenseReports.Ns)]
    public class AuthorizeReportService : WebService
    {
        /// <summary>
        /// The employee's manager approves (ManagerApproved) or declines a submitted report; then an
        /// accountant approves (Approved, with the receipts verified per item) or rejects it. A refusal
        /// keeps its reason and sets ManagerAccountingRejected.
        /// </summary>
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPort/AuthorizeReport", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("reportConfirmation", Namespace = Data.HRSystemNamespace)]
        public Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.reportConfirmation AuthorizeReport([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.authorizeReport authorizeReport)
        {
            Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.Authorization authorization = authorizeReport.Authorization;
            lock (Data.Root)
            {
                XElement report = ExpenseReports.Find(authorizeReport.ID);
                bool manager = authorization.EmployeeIDType == Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.EmployeeTypeEnum.Manager;
                if (report == null || !ExpenseReports.ActsOn(report, authorization.EmployeeID, authorization.EmployeeIDType.ToString()))
                    throw new SoapException("Expense report " + authorizeReport.ID + " can't be authorized by " + authorization.EmployeeIDType + " " + authorization.EmployeeID, SoapException.ClientFaultCode);
                if (authorization.Status == Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.ReportStatusEnum.Declined)
                {
                    report.SetAttributeValue("Status", (int)ExpenseReportStatus.ManagerAccountingRejected);
                    report.SetAttributeValue("DeclinationReason", authorization.DeclinationReason);
                }
                else
                {
                    report.SetAttributeValue("Status", (int)(manager ? ExpenseReportStatus.ManagerApproved : ExpenseReportStatus.Approved));
                    report.SetAttributeValue(manager ? "ManagerApproved" : "AccountingApproved", DateTime.Now);
                    if (!manager)
                        foreach (Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.AuthorizeReportItem item in authorizeReport.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.AuthorizeReportItem[0])
                            report.Elements().Where(element => (int)element.Attribute("ID") == item.ID).ToList().ForEach(element => element.SetAttributeValue("Verified", item.ReceiptsVerified));
                }
                return new Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport.reportConfirmation { ID = (int)report.Attribute("ID"), Title = (string)report.Attribute("Title") };
            }
        }
    }

    [WebService(Namespace = "http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    [WebServiceBinding(Name = "GetTransactionsServiceSoap", Namespace = "http://EllaVio.com/PayrollSystem/GetTransactionsService")]
    public class GetTransactionsService : WebService
    {
        /// <summary>The employee's payroll transactions dated within From..To; seed dates are days before today.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/PayrollSystem/GetTransactionsService/GetTransactions", RequestNamespace = "http://EllaVio.com/PayrollSystem/GetTransactionsService", ResponseNamespace = "http://EllaVio.com/PayrollSystem/GetTransactionsService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlArray("ListOfTransactions"), XmlArrayItem("Transaction", IsNullable = false)]
        public GetTransactionsResponseTransaction[] GetTransactions(GetTransactionsRequest TransactionDetails)
        {
            return Data.All("Transactions").Where(transaction => (int)transaction.Attribute("EmployeeID") == TransactionDetails.Employee.ID)
                .Select(transaction => new GetTransactionsResponseTransaction { Date = DateTime.Today.AddDays(-(int)transaction.Attribute("DaysAgo")), Description = (string)transaction.Attribute("Description"), Amount = (decimal)transaction.Attribute("Amount") })
                .Where(transaction => transaction.Date >= TransactionDetails.Dates.From.Date && transaction.Date <= TransactionDetails.Dates.To).ToArray();
        }
    }
}
