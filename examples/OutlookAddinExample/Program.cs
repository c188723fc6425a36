// Does Outlook's part for the Ellavio add-in (005 + 006) against BluePrintServer on localhost
// (port 8080, or the first argument), after the tray program's part: the add-in's setting (where
// its pages are) written to the registry, the service agent pointed at the server and the user
// logged in; the user's earlier work in the review form and the expense workbook is saved through
// the service too. Outlook loads the add-in; the user adds two tasks to the Ellavio Tasks folder, edits
// one and deletes the other; another client adds a task through the service; the user opens the
// Ellavio folder, whose Today page is rendered as its script does. It prints the task folder, the
// user's tasks as the server has them, and the page.
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Ellavio.Common;
using Ellavio.OutlookAddin;
using Ellavio.OutlookAddin.Today;
using Ellavio.ServiceAgent.Client;
using Extensibility;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

static class Program
{
    static void Main(string[] args)
    {
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Ellavio\Outlook AddIn").SetValue("InstallDir", AppDomain.CurrentDomain.BaseDirectory);
        ServiceAgentProxy tray = new ServiceAgentProxy();
        tray.Initialize("NotificationApp");
        ServiceAgentConfiguration config = new ServiceAgentConfiguration();
        foreach (FieldInfo system in typeof(DefaultSystemIndentifiers).GetFields())
        {
            config.SystemInfo.AddSystemInfoRow((string)system.GetValue(null), "localhost", args.Length > 0 ? int.Parse(args[0]) : 8080);
            config.CacheInfo.AddCacheInfoRow((string)system.GetValue(null), 30);
        }
        tray.SetConfiguration(config);
        tray.Login("dokafor", "daniel-02");
        tray.SaveReview(Xml(Review(tray.GetCurrentReviewId())));
        tray.SubmitExpenseReport(Xml(Report(tray.GetCurrentExpenseReportId())));

        Outlook.Application outlook = new Outlook.Application();
        EllavioOutlookAddin addin = new EllavioOutlookAddin();
        Array custom = new object[0];
        addin.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, addin, ref custom);
        addin.OnStartupComplete(ref custom);

        Outlook.MAPIFolder folder = EllavioOutlookAddin.EllavioTaskFolder;
        Outlook.TaskItem offsite = NewTask(folder, "Book the team offsite", 14);
        Outlook.TaskItem priceLists = NewTask(folder, "Order the new price lists", 7);
        offsite.Status = Outlook.OlTaskStatus.olTaskInProgress;
        offsite.Body = "Two days in May, 12 people";
        offsite.Save();
        priceLists.Delete();
        tray.AddTask("Approve Tom's mileage", "From the Portland trip", DateTime.Today.AddDays(3));

        Outlook.Explorer explorer = outlook.ActiveExplorer();
        explorer.CurrentFolder = EllavioOutlookAddin.EllavioRootFolder;
        explorer.HTMLDocument = Load(explorer.CurrentFolder.WebViewURL);

        Console.WriteLine("Folder " + folder.FolderPath + ":");
        foreach (Outlook.TaskItem task in folder.Items)
            Console.WriteLine("  {0,4}  {1:d}  {2,-16}  {3} ({4})", task.UserProperties["SOATaskId"].Value, task.DueDate, task.Status, task.Subject, task.Body);
        Console.WriteLine("Tasks on the server:");
        tray.ClearUserCache();
        foreach (TaskInfo.TaskRow row in tray.GetTasksDS().Task)
            Console.WriteLine("  {0,4}  {1:d}  {2,-16}  {3} ({4})", row.TaskId, row.DueDate, (TaskStatus)row.Status, row.Subject, row.Description);
        Console.WriteLine("Today page " + explorer.CurrentFolder.WebViewURL + ":");
        Console.WriteLine(((mshtml.HTMLDocumentClass)explorer.HTMLDocument).documentElement.outerHTML);

        addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        tray.Logoff();
        tray.Dispose();
    }

    /// <summary>A review of Priya Raman as the manager's review form saves it.</summary>
    static ReviewInfo Review(int id)
    {
        ReviewInfo info = new ReviewInfo();
        ReviewInfo.ReviewRow review = info.Review.AddReviewRow(id, 0, "", true, DateTime.Today, DateTime.MinValue, "", "A strong year", 0m, info.ReviewList.AddReviewListRow());
        info.Employee.AddEmployeeRow(3, "Priya", "Raman", review);
        info.ReviewItem.AddReviewItemRow(1, "Sales", "Close 12 deals", 0, 100, true, "", "", info.ItemList.AddItemListRow(review));
        return info;
    }

    /// <summary>An expense report of one flight as the expense workbook submits it.</summary>
    static ExpenseReportInfo Report(int id)
    {
        ExpenseReportInfo info = new ExpenseReportInfo();
        ExpenseReportInfo.ReportRow report = info.Report.AddReportRow(id, "Customer visit, San Francisco", info.ExpenseReports.AddExpenseReportsRow());
        info.Status.AddStatusRow(0, "", report);
        ExpenseReportInfo._ItemRow item = info._Item.Add_ItemRow(0, "Flight SEA-SFO", 0m, "Customer visit", 100m, 412.60m, info.Items.AddItemsRow(report));
        item.SetDailyRateNull();
        info.ItemType.AddItemTypeRow(1, "Airfare", item);
        info.ItemDates.AddItemDatesRow(1, DateTime.Today.AddDays(-12), DateTime.Today.AddDays(-10), item);
        info.Receipts.AddReceiptsRow(false, true, true, item);
        info.Mileage.AddMileageRow(0, 0m, item);
        return info;
    }

    static XmlDocument Xml(System.Data.DataSet data)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(data.GetXml());
        return document;
    }

    /// <summary>The user fills in a new task of the folder and saves it.</summary>
    static Outlook.TaskItem NewTask(Outlook.MAPIFolder folder, string subject, int dueInDays)
    {
        Outlook.TaskItem task = (Outlook.TaskItem)folder.Items.Add(Outlook.OlItemType.olTaskItem);
        task.Subject = subject;
        task.DueDate = DateTime.Today.AddDays(dueInDays);
        task.Save();
        return task;
    }

    /// <summary>
    /// Loads a folder's home page as Outlook does: the page's script (htm\today.vbs) makes the
    /// add-in's wrapper by its ProgId and, on load, fills each list the page has from it.
    /// </summary>
    static mshtml.HTMLDocumentClass Load(string url)
    {
        TodayProxyWrapper wrapper = new TodayProxyWrapper();
        string html = File.ReadAllText(url), page = Regex.Match(html, "<body id=\"(.*?)\"").Groups[1].Value;
        int id = wrapper.EmployeeId;
        mshtml.HTMLDocumentClass document = new mshtml.HTMLDocumentClass();
        document.write(Regex.Replace(html, "<div id=\"(.*?)\">", list => list.Value + (list.Groups[1].Value switch
        {
            "tasks" => wrapper.GetTasksAsHtml(),
            "reviews" => wrapper.GetReviewsAsHtml(id, false, page),
            "employee-reviews" => wrapper.GetReviewsAsHtml(id, true, page),
            "expenses" => wrapper.GetExpenseReportsAsHtml(id, false, page),
            "employee-expenses" => wrapper.GetExpenseReportsAsHtml(id, true, page),
            _ => ""
        })));
        return document;
    }
}
