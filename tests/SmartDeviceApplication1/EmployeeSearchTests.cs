/*
 * Drives the device app's EmployeeSearch form in-process against the fixture's FindEmployeeService
 * URL. Run shows the form, then uses reflection to replace its private FindEmpService with an
 * EllaVioCommunications aimed at a given URL, runs the test and closes the form. Helpers search by
 * setting the text box and clicking Search, then read grid column 1. They simulate grid clicks by
 * setting the current row and invoking Control.OnClick, and they answer the modal message box from
 * a timer. Details reads the private EmployeeDetailsForm property so tests can check that one
 * details form is reused.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Ellavio.Tests;
using Xunit;

namespace SmartDeviceApplication1.Tests
{
    /// <summary>012's jobs through its search form, pointed at the test server once loaded.</summary>
    [Collection("Forms")]
    public class EmployeeSearchTests : IClassFixture<BluePrintServerFixture>
    {
        /// <summary>
        /// Private instance members, reached through reflection by the helpers below.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly string url;

        /// <summary>
        /// The service path contains a space in one segment and is used as written.
        /// </summary>
        public EmployeeSearchTests(BluePrintServerFixture server) { url = server.BaseUrl + "/HRSystem/Employee Services/FindEmployeeService.asmx"; }

        // Shows the search form (its Load reads the URL setting), points it at the test server, runs the test on it.
        void Run(Action<EmployeeSearch> test)
        {
            EmployeeSearch form = new EmployeeSearch();
            form.Show();
            try
            {
                // This must follow Show, because Load reads the URL setting; replacing the service
                // afterwards keeps the test server.
                UseService(form, url);
                test(form);
            }
            finally
            {
                // Closing in finally means a failed assertion still closes the form.
                form.Close();
            }
        }

        static void UseService(EmployeeSearch form, string at) { typeof(EmployeeSearch).GetField("FindEmpService", Private).SetValue(form, new EllaVioCommunications(at)); }

        static EmployeeDetails Details(EmployeeSearch form) { return (EmployeeDetails)typeof(EmployeeSearch).GetProperty("EmployeeDetailsForm", Private).GetValue(form); }

        static string[] Shown(EmployeeDetails details) { return details.Controls.OfType<Label>().Select(l => l.Text).ToArray(); }

        // Searches and gives the grid's LastName column, top to bottom.
        static string[] Search(EmployeeSearch form, string text)
        {
            form.TextBox1.Text = text;
            form.Search.PerformClick();
            DataGrid grid = form.DataGrid1;
            // The row count comes from the DataTable behind the grid, and column 1 of each row is
            // read as the last name.
            return Enumerable.Range(0, ((DataTable)grid.DataSource).Rows.Count).Select(i => (string)grid[i, 1]).ToArray();
        }

        // A mouse click on the grid: the row under the pointer becomes current, then Click.
        static void Click(DataGrid grid, Point at)
        {
            // HitTest gives row -1 when the point is not over a row, as on an empty grid, and then
            // the current row is left unchanged.
            int row = grid.HitTest(at).Row;
            if (row >= 0)
                grid.CurrentRowIndex = row;
            // The real pointer is moved over the point as well, as a mouse click would leave it.
            Cursor.Position = grid.PointToScreen(at);
            // OnClick is protected, so reflection is used to raise the grid's Click event.
            typeof(Control).GetMethod("OnClick", Private).Invoke(grid, new object[] { EventArgs.Empty });
        }

        // Clicks, and reads and closes with OK the message box the click shows, as a user would.
        static string ClickAndAnswer(DataGrid grid, Point at)
        {
            string text = null;
            // The message box is modal, so Click returns only after it closes; this timer's ticks
            // run inside that modal loop every 50 ms.
            Timer user = new Timer { Interval = 50 };
            user.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                // Polling continues until the box appears.
                if (box == null)
                    return;
                // The timer stops at the first box found, so later boxes are not answered.
                user.Dispose();
                text = (string)box.GetType().GetField("msgbox_text", Private).GetValue(box);
                box.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            user.Start();
            Click(grid, at);
            // Returns null if no message box appeared during the click.
            return text;
        }

        /// <summary>
        /// A point 5 pixels inside the top-left corner of the row's first cell, so HitTest lands on
        /// that row.
        /// </summary>
        static Point Cell(DataGrid grid, int row) { Rectangle cell = grid.GetCellBounds(row, 0); return new Point(cell.X + 5, cell.Y + 5); }

        [Fact]
        public void SearchFillsTheGridSortedByLastName()
        {
            Run(form =>
            {
                // "a" matches eight employees, listed by last name, and the empty search returns
                // nine.
                Assert.Equal(new[] { "Meyer", "Nasser", "Okafor", "Raman", "Santos", "Smith", "Smithson", "Whitfield" }, Search(form, "a"));
                Assert.Equal(new[] { "Okafor" }, Search(form, "okafor"));
                Assert.Equal(9, Search(form, "").Length);
            });
        }

        [Fact]
        public void ClickingARowShowsThatEmployeeInTheOneDetailsForm()
        {
            Run(form =>
            {
                Search(form, "a");
                EmployeeDetails details = Details(form);

                // Row 1 is the second name in the sorted list, and the message box shows that
                // employee's job title.
                Assert.Equal("Finance Manager", ClickAndAnswer(form.DataGrid1, Cell(form.DataGrid1, 1)));
                Assert.True(details.Visible);
                Assert.Contains("Ahmed Nasser", Shown(details));

                details.Close();
                Assert.Equal("HR Manager", ClickAndAnswer(form.DataGrid1, Cell(form.DataGrid1, 5)));
                // After the details form is closed, the next click shows the same instance again.
                Assert.Same(details, Details(form));
                Assert.True(details.Visible);
                Assert.Contains("Laura Smith", Shown(details));
                details.Close();
            });
        }

        [Fact]
        public void ClickingTheEmptyGridLooksNothingUp()
        {
            Run(form =>
            {
                // With no search the grid is empty, so the click selects no row and no details
                // appear.
                Click(form.DataGrid1, Cell(form.DataGrid1, 0));

                Assert.False(Details(form).Visible);
            });
        }

        [Fact]
        public void SearchWithTheServiceDownThrows()
        {
            Run(form =>
            {
                // The service is repointed at an address where nothing answers, and the
                // WebException reaches the caller of Search.
                UseService(form, "http://localhost:9/Down.asmx");

                Assert.Throws<WebException>(() => Search(form, "smith"));
            });
        }
    }
}
