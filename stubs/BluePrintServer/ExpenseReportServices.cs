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
using ER = Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReport;
using IT = Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReportItemTypes;
using GR = Ellavio.SOA.ServiceAgent.BluePrintGetExpenseReports;
using SR = Ellavio.SOA.ServiceAgent.BluePrintSaveReport;
using AR = Ellavio.SOA.ServiceAgent.BluePrintAuthorizeReport;
using Ellavio.SOA.ServiceAgent.BluePrintGetTransactions;

namespace BluePrintServer
{
    /// <summary>The reports clients saved: Report{ID, Title, EmployeeID, Status, dates, reason} with Item children.</summary>
    static class ExpenseReports
    {
        public static readonly XElement All = new XElement("ExpenseReports");
        public const string Ns = "http://Ellavio.ExpenseReports/", HR = "http://EllaVio.HRSystem";

        public static XElement Find(int id) { return All.Elements().FirstOrDefault(r => (int)r.Attribute("ID") == id); }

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
            return role == "Accountant" && Status(report) == ExpenseReportStatus.ManagerApproved && owner != employeeId
                && Data.Find("Employees", employeeId).Elements("Role").Any(r => (string)r.Attribute("SystemID") == "6" && (int)r.Attribute("RoleID") == (int)EmployeeRole.Accountant);
        }

        public static DateTime? Date(XElement e, string name) { return e.Attribute(name) == null ? (DateTime?)null : (DateTime)e.Attribute(name); }

        public static int NextId(System.Collections.Generic.IEnumerable<XElement> elements) { return elements.Select(e => (int)e.Attribute("ID")).DefaultIfEmpty(0).Max() + 1; }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortSoap", Namespace = ExpenseReports.Ns)]
    public class ItemTypesService : WebService
    {
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPort/GetItemTypes", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("listOfItemTypes", Namespace = ExpenseReports.HR)]
        public IT.listOfItemTypes GetItemTypes([XmlElement(Namespace = "http://ExpenseReportOrchestration.getItemTypes")] IT.getItemTypes getItemTypes)
        {
            return new IT.listOfItemTypes { ItemTypes = Data.All("ItemTypes").Select(Data.Read<IT.ItemType>).ToArray() };
        }
    }

    [WebService(Namespace = ExpenseReports.Ns)]
    [WebServiceBinding(Name = "ExpenseReportOrchestration_GetReports_WSGetReportsPortSoap", Namespace = ExpenseReports.Ns)]
    public class ReportsService : WebService
    {
        /// <summary>An employee's own reports, or those a manager or accountant acts on now.</summary>
        [WebMethod]
        [SoapDocumentMethod(ExpenseReports.Ns + "ExpenseReportOrchestration_GetReports_WSGetReportsPort/GetReports", RequestNamespace = ExpenseReports.Ns, ResponseNamespace = ExpenseReports.Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("listOfReports", Namespace = ExpenseReports.HR)]
        public GR.listOfReports GetReports([XmlElement(Namespace = ExpenseReports.HR)] GR.getReports getReports)
        {
            int id = getReports.EmployeeID;
            string role = getReports.EmployeeIDType.ToString();
            lock (Data.Root)
                return new GR.listOfReports
                {
                    Reports = ExpenseReports.All.Elements().Where(r => role == "Employee" ? (int)r.Attribute("EmployeeID") == id : ExpenseReports.ActsOn(r, id, role)).Select(r => new GR.Report
                    {
                        ID = (int)r.Attribute("ID"), Title = (string)r.Attribute("Title"), Status = ExpenseReports.Status(r).ToString(),
                        SubmittedDate = ExpenseReports.Date(r, "Submitted") ?? DateTime.MinValue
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
        public ER.singleReport GetExpenseReport([XmlElement(Namespace = SingleNs)] ER.getExpenseReport getExpenseReport)
        {
            lock (Data.Root)
            {
                XElement r = ExpenseReports.Find(getExpenseReport.ID);
                if (r == null)
                    throw new SoapException("No expense report " + getExpenseReport.ID, SoapException.ClientFaultCode);
                XElement employee = Data.Find("Employees", (int)r.Attribute("EmployeeID"));
                ExpenseReportStatus status = ExpenseReports.Status(r);
                DateTime? manager = ExpenseReports.Date(r, "ManagerApproved"), accounting = ExpenseReports.Date(r, "AccountingApproved");
                return new ER.singleReport
                {
                    ID = (int)r.Attribute("ID"),
                    Title = (string)r.Attribute("Title"),
                    Employee = new ER.Employee { ID = (int)employee.Attribute("ID"), Name = employee.Attribute("FirstName").Value + " " + employee.Attribute("LastName").Value },
                    Status = new ER.Status { ID = (int)status, StatusText = status.ToString() },
                    ReportDates = new ER.ReportDates
                    {
                        Submitted = ExpenseReports.Date(r, "Submitted") ?? DateTime.MinValue,
                        ManagerApproved = manager ?? DateTime.MinValue, ManagerApprovedSpecified = manager != null,
                        AccountingApproved = accounting ?? DateTime.MinValue, AccountingApprovedSpecified = accounting != null
                    },
                    Payment = new ER.Payment { ReferenceNumber = (string)r.Attribute("ReferenceNumber"), Amount = r.Elements().Sum(i => (decimal)i.Attribute("Total") - ((decimal?)i.Attribute("Prepaid") ?? 0)) },
                    Items = r.Elements().Select(i => new ER.SingleReportItem
                    {
                        ID = (int)i.Attribute("ID"), TypeID = (int)i.Attribute("TypeID"), TypeText = (string)Data.Find("ItemTypes", (int)i.Attribute("TypeID"))?.Attribute("Name"),
                        Description = (string)i.Attribute("Description"), Justification = (string)i.Attribute("Justification"),
                        Dates = new ER.ItemDates { From = (DateTime)i.Attribute("From"), To = ExpenseReports.Date(i, "To") ?? DateTime.MinValue, ToSpecified = i.Attribute("To") != null, Days = (int)i.Attribute("Days") },
                        DailyRate = (decimal?)i.Attribute("DailyRate") ?? 0, Total = (decimal)i.Attribute("Total"), Prepaid = (decimal?)i.Attribute("Prepaid") ?? 0,
                        Receipts = new ER.Receipts { Verified = (bool)i.Attribute("Verified"), Required = (bool)i.Attribute("Required"), Available = (bool)i.Attribute("Available") },
                        Mileage = new ER.Mileage { Miles = (int)i.Attribute("Miles"), Rate = (decimal)i.Attribute("Rate") }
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
        [return: XmlElement("reportConfirmation", Namespace = ExpenseReports.HR)]
        public SR.reportConfirmation SaveReport([XmlElement(Namespace = ExpenseReports.HR)] SR.saveReport saveReport)
        {
            lock (Data.Root)
            {
                XElement r = ExpenseReports.Find(saveReport.ID);
                if (saveReport.IDSpecified && (r == null || (int)r.Attribute("EmployeeID") != saveReport.EmployeeID
                    || (ExpenseReports.Status(r) != ExpenseReportStatus.Saved && ExpenseReports.Status(r) != ExpenseReportStatus.ManagerAccountingRejected)))
                    throw new SoapException("Expense report " + saveReport.ID + " can't be changed by employee " + saveReport.EmployeeID, SoapException.ClientFaultCode);
                if (!saveReport.IDSpecified)
                    ExpenseReports.All.Add(r = new XElement("Report", new XAttribute("ID", ExpenseReports.NextId(ExpenseReports.All.Elements())), new XAttribute("EmployeeID", saveReport.EmployeeID)));
                int nextItem = ExpenseReports.NextId(ExpenseReports.All.Elements().Elements());
                bool submitted = saveReport.SubmittedDate != DateTime.MinValue;
                r.ReplaceNodes((saveReport.Items ?? new SR.SaveReportItem[0]).Select(i => new XElement("Item",
                    new XAttribute("ID", i.ID > 0 ? i.ID : nextItem++), new XAttribute("TypeID", i.TypeID), new XAttribute("Description", i.Description ?? ""),
                    new XAttribute("Justification", i.Justification ?? ""), new XAttribute("Total", i.Total),
                    i.DailyRateSpecified ? new XAttribute("DailyRate", i.DailyRate) : null, i.PrepaidSpecified ? new XAttribute("Prepaid", i.Prepaid) : null,
                    new XAttribute("From", i.Dates?.From ?? DateTime.MinValue), i.Dates != null && i.Dates.ToSpecified ? new XAttribute("To", i.Dates.To) : null, new XAttribute("Days", i.Dates?.Days ?? 0),
                    new XAttribute("Verified", false), new XAttribute("Required", i.Receipts?.Required ?? false), new XAttribute("Available", i.Receipts?.Available ?? false),
                    new XAttribute("Miles", i.Mileage?.Miles ?? 0), new XAttribute("Rate", i.Mileage?.Rate ?? 0))));
                r.SetAttributeValue("Title", saveReport.Title);
                r.SetAttributeValue("Status", (int)(submitted ? ExpenseReportStatus.Submitted : ExpenseReportStatus.Saved));
                r.SetAttributeValue("Submitted", submitted ? (object)saveReport.SubmittedDate : null);
                foreach (string cleared in new[] { "DeclinationReason", "ManagerApproved", "AccountingApproved" })
                    r.SetAttributeValue(cleared, null);
                return new SR.reportConfirmation { ID = (int)r.Attribute("ID"), Title = saveReport.Title };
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
        [return: XmlElement("reportConfirmation", Namespace = ExpenseReports.HR)]
        public AR.reportConfirmation AuthorizeReport([XmlElement(Namespace = ExpenseReports.HR)] AR.authorizeReport authorizeReport)
        {
            AR.Authorization a = authorizeReport.Authorization;
            lock (Data.Root)
            {
                XElement r = ExpenseReports.Find(authorizeReport.ID);
                bool manager = a.EmployeeIDType == AR.EmployeeTypeEnum.Manager;
                if (r == null || !ExpenseReports.ActsOn(r, a.EmployeeID, a.EmployeeIDType.ToString()))
                    throw new SoapException("Expense report " + authorizeReport.ID + " can't be authorized by " + a.EmployeeIDType + " " + a.EmployeeID, SoapException.ClientFaultCode);
                if (a.Status == AR.ReportStatusEnum.Declined)
                {
                    r.SetAttributeValue("Status", (int)ExpenseReportStatus.ManagerAccountingRejected);
                    r.SetAttributeValue("DeclinationReason", a.DeclinationReason);
                }
                else
                {
                    r.SetAttributeValue("Status", (int)(manager ? ExpenseReportStatus.ManagerApproved : ExpenseReportStatus.Approved));
                    r.SetAttributeValue(manager ? "ManagerApproved" : "AccountingApproved", DateTime.Now);
                    if (!manager)
                        foreach (AR.AuthorizeReportItem i in authorizeReport.Items ?? new AR.AuthorizeReportItem[0])
                            r.Elements().Where(e => (int)e.Attribute("ID") == i.ID).ToList().ForEach(e => e.SetAttributeValue("Verified", i.ReceiptsVerified));
                }
                return new AR.reportConfirmation { ID = (int)r.Attribute("ID"), Title = (string)r.Attribute("Title") };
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
            return Data.All("Transactions").Where(t => (int)t.Attribute("EmployeeID") == TransactionDetails.Employee.ID)
                .Select(t => new GetTransactionsResponseTransaction { Date = DateTime.Today.AddDays(-(int)t.Attribute("DaysAgo")), Description = (string)t.Attribute("Description"), Amount = (decimal)t.Attribute("Amount") })
                .Where(t => t.Date >= TransactionDetails.Dates.From.Date && t.Date <= TransactionDetails.Dates.To).ToArray();
        }
    }
}
