/*
 * Exercises the expense-report workbook's code behind from a manager's account against the
 * fixture's server. The constructor sets up a service-agent proxy on the fixture's port and starts
 * a 50 ms timer that records the text of each open message box and presses its OK, so code that
 * shows a box can carry on. Each test submits reports under the submitting account through
 * Submitted. Open then logs on as the manager, loads the workbook file, starts the code behind and
 * raises the workbook's Open event. The other helpers read the Review list or act on the
 * per-report sheets. Dispose stops the timer, shuts the code behind down and logs off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;
using Ellavio.SOA.ServiceAgent;
using Ellavio.SOA.ServiceAgent.Tests;
using Ellavio.Tests;
using Microsoft.Vbe.Interop.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExpenseReportSolution.Tests
{
    /// <summary>
    /// The workbook's jobs as Daniel Okafor does them on Priya Raman's submitted reports: Excel's part
    /// through the stand-in, the code behind reaching the local server through the client proxy.
    /// Message boxes are answered with OK and their texts kept.
    /// </summary>
    [Collection("ServiceAgent")]
    public class WorkbookTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        readonly ServiceAgentProxy client = new ServiceAgentProxy();
        readonly OfficeCodeBehind code = new OfficeCodeBehind();
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on this thread only while messages are being pumped, as they
        /// are while a message box is open.
        /// </summary>
        readonly Timer user = new Timer { Interval = 50 };
        Excel.Workbook book;
        Excel.Worksheet review;

        public WorkbookTests(BluePrintServerFixture server)
        {
            client.Initialize("test", false);
            client.SetConfiguration(AgentFixture.PointAt(new Uri(server.BaseUrl).Port));
            user.Tick += delegate
            {
                // The box is found by its type name and its text is read from the private field
                // msgbox_text through reflection, so both names must match the message-box class.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            user.Start();
        }

        public void Dispose()
        {
            user.Dispose();
            code._Shutdown();
            // Logoff is called only while online; a test can end logged on under either account.
            if (EllavioRemoteObject.Instance.IsOnline)
                client.Logoff();
            client.Dispose();
        }

        /// <summary>Priya Raman submits a report with one item per total.</summary>
        int Submitted(string title, params decimal[] totals)
        {
            // The report row is given Id -1; the int that SubmitExpenseReport returns is what the
            // tests use as the report's Id in Review and in sheet names.
            ExpenseReportInfo info = new ExpenseReportInfo();
            ExpenseReportInfo.ReportRow report = info.Report.AddReportRow(-1, title, info.ExpenseReports.AddExpenseReportsRow());
            info.Status.AddStatusRow(0, "", report);
            ExpenseReportInfo.ItemsRow items = info.Items.AddItemsRow(report);
            // Each total becomes one item with the same title, one airfare type, today's dates,
            // receipt flags and zero mileage; Submitted("Denver trip", 10.50m, 2.25m) gives two
            // items that add up to 12.75.
            foreach (decimal total in totals)
            {
                ExpenseReportInfo._ItemRow item = info._Item.Add_ItemRow(0, title, 0m, "Customer visit", 0m, total, items);
                info.ItemType.AddItemTypeRow(1, "Airfare", item);
                info.ItemDates.AddItemDatesRow(1, DateTime.Today, DateTime.Today, item);
                info.Receipts.AddReceiptsRow(false, true, true, item);
                info.Mileage.AddMileageRow(0, 0m, item);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(info.GetXml());
            // The report is submitted under the submitting account, so every call to Submitted
            // leaves the proxy logged on as that account.
            As("praman", "priya-03");
            return client.SubmitExpenseReport(doc);
        }

        void As(string user, string password)
        {
            if (EllavioRemoteObject.Instance.IsOnline)
                client.Logoff();
            client.Login(user, password);
            // The user cache is cleared after every switch of account.
            client.ClearUserCache();
        }

        void Open(string file = "ExpenseReportUI.xls")
        {
            As("dokafor", "daniel-02");
            // The workbook is loaded from the test output folder unless another file name is
            // passed.
            book = new Excel.Workbook(new Excel.Application(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            // _Startup runs before RaiseOpen, so the code behind is attached by the time the Open
            // event fires.
            code._Startup(book.Application, book);
            book.RaiseOpen();
            review = (Excel.Worksheet)book.Worksheets["Review"];
        }

        /// <summary>The report's Review row, column 1 its Id.</summary>
        Excel.Range Row(int id)
        {
            // Scans the Review table's data rows from the first one until column 1 equals id; the
            // loop has no upper bound and ends only by returning.
            Excel.Range rows = review.ListObjects[1].DataBodyRange;
            for (int i = 1; ; i++)
                if (Convert.ToInt32(rows[i, 1].get_Value(Missing.Value)) == id)
                    return rows[i, 1];
        }

        /// <summary>The workbook, its map's schema at <paramref name="schema"/>, and a sheet more if named.</summary>
        static void SaveWith(string path, string schema, string sheet)
        {
            XmlDocument saved = new XmlDocument();
            saved.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpenseReportUI.xls"));
            ((XmlElement)saved.SelectSingleNode("/workbook/map")).SetAttribute("schema", schema);
            // A sheet element is added only when a name is given; the reopen test uses this to put
            // the report's sheet in the file ahead of Open.
            if (sheet != null)
                ((XmlElement)saved.DocumentElement.AppendChild(saved.CreateElement("sheet"))).SetAttribute("name", sheet);
            saved.Save(path);
        }

        /// <summary>
        /// Indexes relative to the row's first cell, so Cell(id, 6) is that row's sixth column, the
        /// total.
        /// </summary>
        object Cell(int id, int column) { return Row(id)[1, column].get_Value(Missing.Value); }

        /// <summary>Comments typed on the report's sheet, then its YES or NO link followed.</summary>
        void Decide(int id, string comments, string answer)
        {
            // Each report has its own sheet, named after the submitter's display name followed by
            // "_" and the Id.
            Excel.Worksheet report = (Excel.Worksheet)book.Worksheets["Priya Raman_" + id];
            report.get_Range("Manager_Comments", Missing.Value).set_Value(Missing.Value, comments);
            // Takes the first link whose text is exactly answer; following it is what sets the
            // decision that the tests later read in column 7.
            report.Hyperlinks.Cast<Excel.Hyperlink>().First(link => link.TextToDisplay == answer).Follow();
        }

        /// <summary>
        /// Presses the ActiveX command button named approveButton on the Review sheet, reached
        /// through its OLE object.
        /// </summary>
        void Submit() { ((CommandButton)((Excel.OLEObject)review.OLEObjects("approveButton")).Object).PerformClick(); }

        string ServerStatus(int id)
        {
            // Reads the status back under the submitting account, so the proxy stays logged on as
            // that account after this call.
            As("praman", "priya-03");
            return client.GetExpenseReportsDS().Report.Cast<ExpenseReportInfo.ReportRow>().Single(r => r.Id == id).GetStatusRows()[0].StatusText;
        }

        [Fact]
        public void OpenListsPendingReportsWithTotalsAndADetailSheetEach()
        {
            // 10.50 + 2.25 = 12.75, the total expected in Review column 6 and in the detail
            // sheet's C9.
            int id = Submitted("Denver trip", 10.50m, 2.25m);

            Open();

            Assert.False(Row(id).Hidden);
            // Columns 2, 3, 4 and 6 hold submitter, title, status and total; Row matches on column
            // 1, and column 5 is not checked.
            Assert.Equal(new object[] { "Priya Raman", "Denver trip", "Submitted", 12.75m }, new[] { 2, 3, 4, 6 }.Select(c => Cell(id, c)));
            Excel.Worksheet detail = (Excel.Worksheet)book.Worksheets["Priya Raman_" + id];
            Assert.Equal(2, detail.ListObjects[1].ListRows.Count);
            // The expected value is a double here, while Review's column 6 is compared with a
            // decimal; object equality does not treat the two types as equal.
            Assert.Equal(12.75, detail.get_Range("C9", Missing.Value).get_Value(Missing.Value));
            Excel.PivotTable pivot = (Excel.PivotTable)((Excel.Worksheet)book.Worksheets["Analysis"]).PivotTables(1);
            // The pivot's source must start at A1 and span five columns; the last row is left open
            // because it grows with the reports listed.
            Assert.StartsWith("$A$1:$E$", (string)pivot.PivotCache().SourceData);
            Assert.Empty(messages);
        }

        [Fact]
        public void ReopeningASavedWorkbookKeepsItsDetailSheetAndAddsNoOther()
        {
            int id = Submitted("Hotel", 180m);
            string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SavedExpenseReportUI.xls");
            // The saved copy already holds the report's sheet, so Open has to reuse it and not add
            // one.
            SaveWith(saved, "Data/ExpenseReportInfo.xsd", "Priya Raman_" + id);
            try
            {
                Open("SavedExpenseReportUI.xls");
            }
            finally
            {
                // The copy is deleted as soon as Open returns, so the assertions rely on what Open
                // loaded.
                File.Delete(saved);
            }

            Assert.Empty(messages);
            Assert.Single(book.Sheets.Cast<Excel.Worksheet>(), s => s.Name == "Priya Raman_" + id);
            // A copy of a sheet named Template would get a name starting "Template (", and none
            // may appear.
            Assert.DoesNotContain(book.Sheets.Cast<Excel.Worksheet>(), s => s.Name.StartsWith("Template ("));
        }

        [Fact]
        public void OpenWithoutTheSchemaBesideTheWorkbookStillProtectsReviewAndTurnsScreenUpdatingBackOn()
        {
            // The workbook's own map keeps its schema; the folder it was copied to has no Data\.
            string folder = Path.Combine(Path.GetTempPath(), "Workbook-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The copy goes to a new temp folder, and its map names the schema by its full path in
            // the test folder.
            SaveWith(Path.Combine(folder, "ExpenseReportUI.xls"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ExpenseReportInfo.xsd"), null);
            As("dokafor", "daniel-02");
            book = new Excel.Workbook(new Excel.Application(), Path.Combine(folder, "ExpenseReportUI.xls"));
            code._Startup(book.Application, book);
            try
            {
                // Opening is inside try so the temp folder is deleted even if the Open event
                // throws.
                book.RaiseOpen();
            }
            finally
            {
                Directory.Delete(folder, true);
            }

            // The map error must be the first message, and the protected Review sheet and restored
            // ScreenUpdating show that Open carried on past it.
            Assert.StartsWith("Error adding XML Map:", messages.First());
            Assert.True(((Excel.Worksheet)book.Worksheets["Review"]).ProtectContents);
            Assert.True(book.Application.ScreenUpdating);
        }

        [Fact]
        public void SubmitSendsTheDecisionsAndTheServerHasTheNewStatuses()
        {
            // Both reports are submitted before Open, so both are listed in Review and each has
            // its own sheet.
            int approved = Submitted("Flight", 412.60m), declined = Submitted("Dinner", 86.45m);
            Open();
            Decide(approved, "Fine.", "YES");
            Decide(declined, "No receipt.", "NO");

            Submit();

            // A single box reports both decisions as one count.
            Assert.Equal(new[] { "2 expense report approvals were submitted to the server!" }, messages);
            // Locally column 7 shows Declined, while the server stores the declined report as
            // ManagerAccountingRejected.
            Assert.Equal(new object[] { "ManagerApproved", "Declined" }, new[] { Cell(approved, 7), Cell(declined, 7) });
            Assert.Equal("ManagerApproved", ServerStatus(approved));
            Assert.Equal("ManagerAccountingRejected", ServerStatus(declined));
        }

        [Fact]
        public void NoWithoutCommentsIsRefused()
        {
            int id = Submitted("Taxi", 25m);
            Open();
            // Passing null leaves the Manager_Comments cell empty.
            Decide(id, null, "NO");

            Submit();

            // The refusal names the report's Id; column 7 keeps NO and the server still says
            // Submitted, so nothing was sent.
            Assert.Equal(new[] { "You need to supply comments for report Id#" + id + "!" }, messages);
            Assert.Equal("NO", Cell(id, 7));
            Assert.Equal("Submitted", ServerStatus(id));
        }
    }
}
