// Does Excel's part for 003's workbook, through the Excel stand-in. The server keeps only the
// reports clients write, so an employee (Priya Raman) first submits two through the client proxy;
// then her manager logs in (the workbook doesn't), the workbook opens and its code behind starts, and
// the user opens both reports from Review, answers YES with comments on the first and NO on the
// second, first without comments, clicking the button after each NO. Last, the employee's reports
// as the server now has them. Message boxes are answered as a user would: their text printed, OK
// pressed. Args: [port] of the server on localhost (8080).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;
using ExpenseReportSolution;
using Microsoft.Vbe.Interop.Forms;
using Excel = Microsoft.Office.Interop.Excel;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		ServiceAgentProxy agent = new ServiceAgentProxy();
		agent.Initialize("ExpenseReportExample", false);
		ServiceAgentConfiguration config = new ServiceAgentConfiguration();
		foreach (FieldInfo system in typeof(DefaultSystemIndentifiers).GetFields())
		{
			config.SystemInfo.AddSystemInfoRow((string)system.GetValue(null), "localhost", args.Length > 0 ? int.Parse(args[0]) : 8080);
			config.CacheInfo.AddCacheInfoRow((string)system.GetValue(null), 30);
		}
		agent.SetConfiguration(config);
		agent.Login("praman", "priya-03");
		Console.WriteLine("Submitted report " + agent.SubmitExpenseReport(Report("Denver customer visit", 412.60m, 86.45m)));
		Console.WriteLine("Submitted report " + agent.SubmitExpenseReport(Report("Team dinner", 243.10m)));
		agent.Logoff();
		agent.Login("dokafor", "daniel-02");

		Timer user = new Timer { Interval = 100 };
		user.Tick += delegate { AnswerMessageBox(); };
		user.Start();

		Excel.Application excel = new Excel.Application();
		Excel.Workbook book = new Excel.Workbook(excel, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpenseReportUI.xls"));
		OfficeCodeBehind code = new OfficeCodeBehind();
		code._Startup(excel, book);
		book.RaiseOpen();
		foreach (Excel.Worksheet sheet in book.Sheets)
			PrintLists(sheet);

		Excel.Worksheet review = (Excel.Worksheet)book.Worksheets["Review"];
		List<Excel.Worksheet> reports = new List<Excel.Worksheet>();
		foreach (Excel.Hyperlink employee in review.Hyperlinks)
			if (!employee.Range.Hidden && reports.Count < 2)
			{
				employee.Follow();
				reports.Add((Excel.Worksheet)excel.ActiveSheet);
			}
		Decide(reports[0], "Approved, thanks.", "YES");
		Decide(reports[1], null, "NO");
		Click(review);
		Decide(reports[1], "Receipts missing.", "NO");
		Click(review);
		PrintLists(review);

		book.Close();
		code._Shutdown();
		agent.Logoff();
		agent.Login("praman", "priya-03");
		foreach (ExpenseReportInfo.ReportRow report in agent.GetExpenseReportsDS().Report)
			Console.WriteLine("Server: report " + report.Id + " " + report.GetStatusRows()[0].StatusText);
		agent.Logoff();
	}

	// A new report with one airfare item per total.
	static XmlDocument Report(string title, params decimal[] totals)
	{
		ExpenseReportInfo info = new ExpenseReportInfo();
		ExpenseReportInfo.ReportRow report = info.Report.AddReportRow(-1, title, info.ExpenseReports.AddExpenseReportsRow());
		info.Status.AddStatusRow(0, "", report);
		ExpenseReportInfo.ItemsRow items = info.Items.AddItemsRow(report);
		foreach (decimal total in totals)
		{
			ExpenseReportInfo._ItemRow item = info._Item.Add_ItemRow(0, title, 0m, "Customer visit", 0m, total, items);
			info.ItemType.AddItemTypeRow(1, "Airfare", item);
			info.ItemDates.AddItemDatesRow(1, DateTime.Today.AddDays(-10), DateTime.Today.AddDays(-10), item);
			info.Receipts.AddReceiptsRow(false, true, true, item);
			info.Mileage.AddMileageRow(0, 0m, item);
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(info.GetXml());
		return doc;
	}

	static void Decide(Excel.Worksheet report, string comments, string answer)
	{
		Console.WriteLine(report.Name + ": " + answer + (comments == null ? "" : ", comments: " + comments));
		report.get_Range("Manager_Comments", Missing.Value).set_Value(Missing.Value, comments);
		foreach (Excel.Hyperlink link in report.Hyperlinks)
			if (link.TextToDisplay == answer)
			{
				link.Follow();
				return;
			}
	}

	static void Click(Excel.Worksheet sheet)
	{
		CommandButton button = (CommandButton)((Excel.OLEObject)sheet.OLEObjects("approveButton")).Object;
		Console.WriteLine("Click: " + button.Caption);
		button.PerformClick();
	}

	static void AnswerMessageBox()
	{
		foreach (Form box in Application.OpenForms)
			if (box.GetType().Name == "MessageBoxForm")
			{
				Console.WriteLine("Message box: " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
				foreach (Control button in box.Controls)
					if (button.Text == "OK")
						((Button)button).PerformClick();
				return;
			}
	}

	// Each list's visible rows, cells separated by " | ".
	static void PrintLists(Excel.Worksheet sheet)
	{
		for (int i = 1; i <= sheet.ListObjects.Count; i++)
		{
			Excel.Range list = sheet.ListObjects[i].Range;
			Console.WriteLine("[" + sheet.Name + "] " + sheet.ListObjects[i].Name);
			for (int row = 1; row <= list.Rows.Count; row++)
			{
				if (list[row, 1].Hidden)
					continue;
				List<string> cells = new List<string>();
				for (int column = 1; column <= list.Count / list.Rows.Count; column++)
					cells.Add(Convert.ToString(list[row, column].get_Value(Missing.Value)));
				Console.WriteLine("  " + string.Join(" | ", cells));
			}
		}
	}
}
