/*
 * Drives the expense-report calls of the shared agent singleton against the server fixture,
 * switching users between steps. As closes any open session, logs in and clears the user cache, so
 * the next read comes from the server. Listed pairs As with Find to show a report as one user's
 * list holds it. NewReport builds the one-item dataset that each save, submit and accountant
 * decision sends. Dispose unsubscribes and logs off so the singleton is left offline for the next
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellavio.Common;
using Ellavio.Tests;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// Expense reports through the remote object against the local server: an employee saves and
    /// submits, the manager approves or declines, an accountant approves; what the server says is
    /// read back by logging in afresh (which clears the previous user's cached reports).
    /// </summary>
    [Collection("ServiceAgent")]
    public class ExpenseReportTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>
            { { "praman", "priya-03" }, { "dokafor", "daniel-02" }, { "anasser", "ahmed-08" }, { "ksmithson", "karen-09" } };

        /// <summary>
        /// Every test class here uses this same instance. The shared xUnit collection keeps them
        /// from running at once, and each test's constructor re-points the instance at the fixture.
        /// </summary>
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;
        readonly ArrayList messages = new ArrayList();
        readonly BluePrintServerFixture server;

        public ExpenseReportTests(BluePrintServerFixture server)
        {
            this.server = server;
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
            // xUnit makes a new instance per test, so each test adds a handler here. Dispose
            // removes it; otherwise earlier instances' lists would keep filling from the
            // singleton.
            agent.OnMessage += OnMessage;
        }

        public void Dispose()
        {
            agent.OnMessage -= OnMessage;
            if (agent.IsOnline)
                agent.Logoff("test");
        }

        void OnMessage(object sender, MessageEventArgs e) { messages.Add(e); }

        /// <summary>
        /// Last with a predicate throws InvalidOperationException when no expense-report message
        /// has arrived yet, so tests call it only after such a call.
        /// </summary>
        MessageEventArgs LastMessage() { return messages.Cast<MessageEventArgs>().Last(m => m.Category == RequestCategory.ExpenseReportAgent); }

        void As(string user)
        {
            // The singleton may still hold the previous user's session, so that session is closed
            // before logging in as the next user.
            if (agent.IsOnline)
                agent.Logoff("test");
            agent.Login("test", user, Passwords[user]);
            // Cleared after Login, so anything cached for this user is dropped and the following
            // Get call is answered by the server.
            agent.ClearUserCache("test");
        }

        /// <summary>The report as the user's list shows it, fresh from the server.</summary>
        ExpenseReportInfo.ReportRow Listed(string user, int id)
        {
            As(user);
            return Find(agent.GetExpenseReports("test"), id);
        }

        /// <summary>
        /// Gives null when the list lacks the id, which tests use to assert that a report is hidden
        /// from a role. SingleOrDefault throws if two rows share the id.
        /// </summary>
        static ExpenseReportInfo.ReportRow Find(ExpenseReportInfo info, int id) { return info.Report.Cast<ExpenseReportInfo.ReportRow>().SingleOrDefault(r => r.Id == id); }

        /// <summary>A report as a client builds it: title, a status row and one airfare item.</summary>
        internal static ExpenseReportInfo NewReport(int id, string title)
        {
            ExpenseReportInfo info = new ExpenseReportInfo();
            // Each row is tied to its parent through the last argument. The report hangs off a new
            // ExpenseReports row, status and items off the report, and type, dates, receipts and
            // mileage off the item, so the typed Get...Rows navigation finds them.
            ExpenseReportInfo.ReportRow report = info.Report.AddReportRow(id, title, info.ExpenseReports.AddExpenseReportsRow());
            info.Status.AddStatusRow(0, "", report);
            ExpenseReportInfo._ItemRow item = info._Item.Add_ItemRow(0, "Flight SEA-SFO", 0m, "Customer visit", 100m, 412.60m, info.Items.AddItemsRow(report));
            item.SetDailyRateNull();
            info.ItemType.AddItemTypeRow(1, "Airfare", item);
            info.ItemDates.AddItemDatesRow(1, DateTime.Today.AddDays(-12), DateTime.Today.AddDays(-10), item);
            info.Receipts.AddReceiptsRow(false, true, true, item);
            info.Mileage.AddMileageRow(0, 0m, item);
            return info;
        }

        int Submitted(string title)
        {
            As("praman");
            // As runs first, so the id comes from the employee's fresh session, and the agent is
            // left logged in as the employee.
            return agent.SubmitExpenseReport("test", NewReport(agent.GetCurrentExpenseReportId("test"), title));
        }

        [Fact]
        public void ItemTypesComeFromTheServer()
        {
            As("praman");

            ExpReportItemTypes types = agent.GetExpenseReportItemTypes("test");

            Assert.Equal(8, types.ItemType.Count);
            Assert.Equal("Airfare", types.ItemType[0].Name);
            Assert.Null(LastMessage().FailureReason);
        }

        [Fact]
        public void TransactionsAreTheUsersOfTheLastThreeMonths()
        {
            As("praman");

            ExpReportTransactionInfo transactions = agent.GetExpenseReportTransactions("test");

            Assert.Equal(new[] { 250.00m, 389.00m, 412.60m }, transactions.Transaction.Cast<ExpReportTransactionInfo.TransactionRow>().Select(t => t.Amount).OrderBy(a => a));
        }

        [Fact]
        public void SaveCreatesAReportThenUpdatesIt()
        {
            As("praman");
            int id = agent.SaveExpenseReport("test", NewReport(agent.GetCurrentExpenseReportId("test"), "SF trip"));
            Assert.True(id > 0);
            // Making the saved id current and loading the list means the next NewReport carries
            // that id. The second save is therefore expected to update the same report and return
            // its id.
            agent.SetCurrentExpenseReportId("test", id);
            agent.GetExpenseReports("test");

            Assert.Equal(id, agent.SaveExpenseReport("test", NewReport(agent.GetCurrentExpenseReportId("test"), "SF customer trip")));

            // Read without clearing the cache, so this checks the agent's cached copy after the
            // update; Listed below checks the server's copy.
            ExpenseReportInfo.ReportRow cached = Find(agent.GetExpenseReports("test"), id);
            Assert.Equal("SF customer trip", cached.Title);
            Assert.Equal("Priya Raman", cached.GetEmployeeRows()[0].Name);
            Assert.Single(cached.GetItemsRows()[0].GetItemRows());
            ExpenseReportInfo.ReportRow listed = Listed("praman", id);
            Assert.Equal("SF customer trip", listed.Title);
            Assert.Equal("Saved", listed.GetStatusRows()[0].StatusText);
            Assert.Equal("Airfare", listed.GetItemsRows()[0].GetItemRows()[0].GetItemTypeRows()[0].TypeText);
            // 312.60 is the item's 412.60 less the 100 also passed in NewReport's Add_ItemRow
            // call.
            Assert.Equal(312.60m, listed.GetPaymentRows()[0].Amount);
        }

        [Fact]
        public void AReportSavedOfflineJoinsTheCachedListWithItsItems()
        {
            As("praman");
            agent.GetExpenseReports("test");
            server.Stop();
            BluePrintServerFixture.WaitFor(() => !agent.IsOnline);

            // Passes -1 rather than GetCurrentExpenseReportId; the test then finds the report by
            // whatever id the save returns.
            int id = agent.SaveExpenseReport("test", NewReport(-1, "Boston trip"));

            ExpenseReportInfo.ReportRow cached = Find(agent.GetExpenseReports("test"), id);
            Assert.Equal("Boston trip", cached.Title);
            Assert.Equal("Flight SEA-SFO", cached.GetItemsRows().Single().GetItemRows().Single().Description);
            server.Start();
            // Waiting for the queue to drain lets the queued save reach the server before the next
            // test uses the same agent.
            BluePrintServerFixture.WaitFor(() => agent.IsOnline && OfflineBlockBuilder.Instance.QueueManager.Size == 0);
        }

        [Fact]
        public void ReportsAreListedForEachRoleTheUserActsIn()
        {
            As("praman");
            int saved = agent.SaveExpenseReport("test", NewReport(-1, "Draft"));
            int submitted = Submitted("Denver trip");

            Assert.NotNull(Find(agent.GetExpenseReports("test"), saved));
            // The manager's list leaves out the report that was only saved but includes the
            // submitted one, listed under the Manager role.
            Assert.Null(Listed("dokafor", saved));
            ExpenseReportInfo.ReportRow toApprove = Listed("dokafor", submitted);
            Assert.Equal("Submitted", toApprove.GetStatusRows()[0].StatusText);
            Assert.Equal("Priya Raman", toApprove.GetEmployeeRows()[0].Name);
            Assert.Equal((int)EmployeeRole.Manager, toApprove.GetRoleRows()[0].RoleId);
            Assert.Equal(DateTime.Today, toApprove.GetDatesRows()[0].Submitted.Date);
            // This login holds the Accountant role in RemoteObjectTests, yet a report the manager
            // hasn't decided isn't in its list.
            Assert.Null(Listed("anasser", submitted));
        }

        [Fact]
        public void ReportGoesFromSavedToApproved()
        {
            As("praman");
            int id = agent.SaveExpenseReport("test", NewReport(-1, "SF trip"));
            agent.SubmitExpenseReport("test", NewReport(id, "SF trip"));
            Assert.Equal("Submitted", Listed("praman", id).GetStatusRows()[0].StatusText);

            // The returned row is discarded. The call logs the manager in and loads the list
            // before deciding, since ManagerAuthorizeExpenseReport takes only the id.
            Listed("dokafor", id);
            agent.ManagerAuthorizeExpenseReport("test", id, true, null);
            Assert.False(Find(agent.GetExpenseReports("test"), id).GetDatesRows()[0].IsManagerApprovedNull());

            ExpenseReportInfo.ReportRow toPay = Listed("ksmithson", id);
            Assert.Equal("ManagerApproved", toPay.GetStatusRows()[0].StatusText);
            toPay.GetItemsRows()[0].GetItemRows()[0].GetReceiptsRows()[0].Verified = true;
            // The accountant sends the whole dataset that holds the listed row, with its receipt
            // marked verified. The employee's fresh list below shows that flag stored.
            agent.AccountantAuthorizeExpenseReport("test", (ExpenseReportInfo)toPay.Table.DataSet, true, null);

            ExpenseReportInfo.ReportRow approved = Listed("praman", id);
            Assert.Equal("Approved", approved.GetStatusRows()[0].StatusText);
            Assert.False(approved.GetDatesRows()[0].IsManagerApprovedNull());
            Assert.False(approved.GetDatesRows()[0].IsAccountingApprovedNull());
            Assert.True(approved.GetItemsRows()[0].GetItemRows()[0].GetReceiptsRows()[0].Verified);
        }

        [Fact]
        public void ManagerDeclinesWithAReason()
        {
            int id = Submitted("Team dinner");

            Listed("dokafor", id);
            agent.ManagerAuthorizeExpenseReport("test", id, false, "No receipt for the dinner");

            Assert.Equal("ManagerAccountingRejected", Listed("praman", id).GetStatusRows()[0].StatusText);
        }

        [Fact]
        public void RoleCheckAsksTheServerOnceTheCachedEmployeeHasExpired()
        {
            int id = Submitted("Client lunch");
            Listed("dokafor", id);
            // With the cached employee gone, the role check before authorizing has to read the
            // employee from the server.
            OfflineBlockBuilder.Instance.ReferenceDataCache.Remove("CurrentEmployee"); // as its expiry does

            agent.ManagerAuthorizeExpenseReport("test", id, true, null);

            Assert.Equal("ManagerApproved", Listed("praman", id).GetStatusRows()[0].StatusText);
        }

        [Fact]
        public void AuthorizingIsRefusedOutsideTheRoleOrOnceDecided()
        {
            int id = Submitted("Taxi");
            Assert.Throws<ServiceAgentException>(() => agent.ManagerAuthorizeExpenseReport("test", id, true, null));

            Listed("dokafor", id);
            Assert.Throws<ServiceAgentException>(() => agent.AccountantAuthorizeExpenseReport("test", NewReport(id, "Taxi"), true, null));
            agent.ManagerAuthorizeExpenseReport("test", id, true, null);

            // A second decision on a decided report is refused and the failure is reported in a
            // message. Both the cached status and the server's status stay ManagerApproved.
            Assert.Throws<ServiceAgentException>(() => agent.ManagerAuthorizeExpenseReport("test", id, false, "Changed my mind"));
            Assert.NotNull(LastMessage().FailureReason);
            Assert.Equal("ManagerApproved", Find(agent.GetExpenseReports("test"), id).GetStatusRows()[0].StatusText);
            Assert.Equal("ManagerApproved", Listed("praman", id).GetStatusRows()[0].StatusText);
        }

        [Fact]
        public void SavingASubmittedReportIsRefusedWithTheServersReason()
        {
            int id = Submitted("Hotel");

            ServiceAgentException e = Assert.Throws<ServiceAgentException>(() => agent.SaveExpenseReport("test", NewReport(id, "Hotel")));

            // The server's text sits two InnerExceptions below the thrown ServiceAgentException.
            Assert.Contains("can't be changed", e.InnerException.InnerException.Message);
        }
    }
}
