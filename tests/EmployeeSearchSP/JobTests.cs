/*
 * Drives the employee-search program's forms against the fixture's test server and checks what
 * they show. The constructor keeps the User.config text found beside the program's assembly, then
 * points its Url at the fixture's find-employee service. Dispose writes the kept text back, so
 * every test starts from the shipped file and leaves it as it was. Modal forms are handled by
 * WhenShown, whose timer polls from inside the modal loop, runs the test's checks and closes the
 * form. Press sends key presses the way the message loop would.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Ellavio.Tests;
using Xunit;

namespace EmployeeSearchSP.Tests
{
    /// <summary>Tests that show windows: one at a time, after the others.</summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection { }

    /// <summary>002's jobs through its forms, with User.config pointing at the test server.</summary>
    [Collection("Forms")]
    public class JobTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        /// <summary>
        /// The file is looked for next to the assembly that defines UserConfig; Dispose restores
        /// this same file from shipped.
        /// </summary>
        readonly string path = Path.Combine(Path.GetDirectoryName(typeof(UserConfig).Assembly.Location), "User.config");
        readonly string shipped, url;

        public JobTests(BluePrintServerFixture server)
        {
            shipped = File.ReadAllText(path);
            url = server.BaseUrl + "/HRSystem/Employee Services/FindEmployeeService.asmx";
            SetUrl(url);
        }

        public void Dispose() { File.WriteAllText(path, shipped); }

        /// <summary>
        /// Loads the config, replaces only its Url and saves it; the assertions on WebException
        /// show that a search started afterwards reads the new value.
        /// </summary>
        static void SetUrl(string url)
        {
            UserConfig config = UserConfig.GetConfig();
            config.Url = url;
            config.SaveConfig();
        }

        /// <summary>
        /// Builds the search form without showing it and types into its one text box; Single throws
        /// if the form has any other number of text boxes.
        /// </summary>
        static SearchForm Searching(string text)
        {
            SearchForm form = new SearchForm();
            form.Controls.OfType<TextBox>().Single().Text = text;
            return form;
        }

        // A key press as the message loop hands it on: first to PreProcessMessage (the form's dialog
        // keys), then, if not taken there, to the control.
        static void Press(Control control, Keys key)
        {
            // The key code travels in wParam; lParam stays zero.
            Message down = Message.Create(control.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)key, IntPtr.Zero);
            // True means the form took the key as a dialog key, and the control must then not get
            // it a second time.
            if (!control.PreProcessMessage(ref down))
                control.WindowTarget.OnMessage(ref down);
        }

        /// <summary>
        /// Only labels that sit directly on the form are read, in control order; labels inside
        /// containers are not included.
        /// </summary>
        static string[] Shown(Form form) { return form.Controls.OfType<Label>().Select(l => l.Text).ToArray(); }

        // Once the modal loop shows a T, runs act on it and closes it as its Back does (after 10 s
        // without one, closes whatever dialog is open so that a failing test ends).
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            int ticks = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Only a visible T counts, so a form that is created but not yet shown by
                // ShowDialog is not acted on too early.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // ++ticks runs only on a miss, so ticks counts empty polls; on the 200th miss (200
                // × 50 ms) the handler falls through with form still null.
                if (form == null && ++ticks < 200) return;
                // Stopped before act runs, so act runs once even if it opens another modal form
                // whose loop would keep firing this timer.
                timer.Dispose();
                if (form == null)
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) open.Close();
                else
                    try { act(form); } finally { form.Close(); }
            };
            timer.Start();
        }

        [Fact]
        public void SeveralMatchesAreListedAndUpDownEnterOpenTheChosenOne()
        {
            string[] rows = null;
            string[] details = null;
            // Armed before FindEmployee, because FindEmployee blocks in the results form's modal
            // loop and returns only after that form is closed.
            WhenShown<SearchResults>(results =>
            {
                ContactsListView list = results.Controls.OfType<ContactsListView>().Single();
                rows = list.Items.Cast<FindEmployeeProxy.FindEmployeeResponseEmployees>().Select(e => e.LastName).ToArray();
                // Armed inside the results handler so that it catches the details form that the
                // Enter below opens.
                WhenShown<ContactDetails>(d => details = Shown(d));
                // With two rows listed, the three Downs run past the end and the Up then selects
                // the row whose details the assertion expects.
                foreach (Keys key in new[] { Keys.Down, Keys.Down, Keys.Down, Keys.Up, Keys.Enter })
                    Press(list, key);
            });
            Exception error = null;
            // An exception thrown in a handler during the modal loop goes to
            // Application.ThreadException instead of out of FindEmployee, so it is caught here and
            // asserted null afterwards.
            ThreadExceptionEventHandler caught = (s, e) => error = e.Exception;
            Application.ThreadException += caught;
            Searching("smith").FindEmployee();
            Application.ThreadException -= caught;

            Assert.Null(error);
            Assert.Equal(new[] { "Smith", "Smithson" }, rows);
            Assert.Contains("Laura Smith", details);
        }

        [Fact]
        public void OneMatchByNameOrIdOpensItsDetails()
        {
            string[] byName = null, byId = null;
            // Each search gets its own WhenShown just before it, because a timer disposes itself
            // after one form.
            WhenShown<ContactDetails>(d => byName = Shown(d));
            Searching("okafor").FindEmployee();
            WhenShown<ContactDetails>(d => byId = Shown(d));
            Searching("8").FindEmployee();

            Assert.Contains("Daniel Okafor", byName);
            Assert.Contains("Sales Manager", byName);
            Assert.Contains("Ahmed Nasser", byId);
        }

        [Fact]
        public void SaveContactWritesTheEmployeeToTheContactsStore()
        {
            // A new random folder means Contacts.txt starts out absent, so the assertion sees
            // exactly what this Save wrote.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("CONTACTS_DIR", dir);

            // What Save Contact on the details form calls (its confirmation box is modal).
            new Contact(new ServiceClient().Search("6").Employee).Save();

            // Fields are tab-separated in the order first name, last name, title, department,
            // mail, phone, and the line ends with a single \n.
            Assert.Equal("Laura\tSmith\tHR Manager\tHuman Resources\tlaura.smith@ellavio.example\t(503) 555-0106\n",
                File.ReadAllText(Path.Combine(dir, "Contacts.txt")));
        }

        [Fact]
        public void OptionsShowTheUrlAndTheNextSearchUsesTheSavedOne()
        {
            SearchForm form = Searching("smith");
            string shown = null;
            // Options' Save asks Yes/No in a modal box, so the test writes what Save then writes.
            WhenShown<Options>(options => { shown = options.Controls.OfType<TextBox>().Single().Text; SetUrl("http://localhost:9/Down.asmx"); });
            // The click returns only after WhenShown has closed Options, so shown is already set
            // when the next line runs.
            form.Menu.MenuItems[1].MenuItems[2].PerformClick();

            Assert.Equal(url, shown);
            // The form was built before the URL changed, yet it fails against the new one, so
            // FindEmployee reads the saved URL at search time.
            Assert.Throws<WebException>(() => form.FindEmployee());
        }

        [Fact]
        public void EnterSearchesOnlyWithText()
        {
            // From here on, any search throws WebException, which is how the test tells whether an
            // Enter started a search.
            SetUrl("http://localhost:9/Down.asmx");
            SearchForm form = Searching("");
            TextBox field = form.Controls.OfType<TextBox>().Single();
            // Showing the form creates the handles that Press needs.
            form.Show();

            // With the box empty, Enter must not search; if it did, this press would throw.
            Press(field, Keys.Enter);
            field.Text = "smith";
            Assert.Throws<WebException>(() => Press(field, Keys.Enter));
            form.Close();
        }

        [Fact]
        public void DoneEndsTheApplication()
        {
            SearchForm form = new SearchForm();
            // Done is clicked from Shown, so the click happens inside Application.Run's loop, and
            // Run returns only if that loop ends.
            form.Shown += delegate { form.Menu.MenuItems[0].PerformClick(); };

            Application.Run(form);

            Assert.True(form.IsDisposed);
        }
    }
}
