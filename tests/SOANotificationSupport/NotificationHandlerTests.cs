/*
 * Drives the tray notification program against the fixture's server. Each test sets a MessageLoop
 * as this thread's synchronization context and then builds the NotificationHandler on an icon and
 * a TrayMenu. Menu items are clicked with PerformClick, dialogs are filled in by Answer's timer,
 * and notices are read by Notice, which waits until the notice is hidden. The clicks and notices
 * show the item order: login or logoff, clear cache, clear user cache, options, messages, exit.
 * Dispose stops the handler and logs off if still online.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgent;
using Ellavio.SOA.ServiceAgent.Tests;
using Ellavio.Tests;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace SOANotificationSupport.Tests
{
    /// <summary>
    /// The tray program against the local server: its menu items clicked as a click does, its
    /// dialogs answered as a user would, its notices read off the screen.
    /// </summary>
    [Collection("ServiceAgent")]
    public class NotificationHandlerTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        /// <summary>The tray's menu, opened as a right click on the icon opens it.</summary>
        class TrayMenu : ContextMenu
        {
            /// <summary>
            /// Raises Popup as a right click would, so the handler's Popup code has set the items,
            /// then returns each item's Enabled in menu order.
            /// </summary>
            public bool[] Open()
            {
                OnPopup(EventArgs.Empty);
                return MenuItems.Cast<MenuItem>().Select(item => item.Enabled).ToArray();
            }
        }

        /// <summary>
        /// The fixture's port, kept so the options test can write it into every system entry.
        /// </summary>
        readonly int port;
        readonly BluePrintServerFixture server;
        readonly NotifyIcon icon = new NotifyIcon();
        readonly TrayMenu menu = new TrayMenu();
        NotificationHandler handler;

        public NotificationHandlerTests(BluePrintServerFixture server)
        {
            this.server = server;
            port = new Uri(server.BaseUrl).Port;
            AgentFixture.PointAt(port);
        }

        public void Dispose()
        {
            // handler is set only in Start, which every test calls.
            handler.Stop();
            if (EllavioRemoteObject.Instance.IsOnline)
                EllavioRemoteObject.Instance.Logoff("test");
        }

        /// <summary>
        /// The tray's message loop, as the test pumps it: what other threads post to it runs on the
        /// test's thread. (Mono's WindowsFormsSynchronizationContext posts to the first thread that
        /// used Windows Forms in the process, which in a test run may be another test's.)
        /// </summary>
        class MessageLoop : SynchronizationContext
        {
            readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

            /// <summary>
            /// Post only queues the call, so nothing posted runs until the test calls Pump.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { posted.Enqueue(() => d(state)); }

            public void Pump()
            {
                Action call;
                // Drains the queue, including calls posted while draining, and then lets DoEvents
                // process window messages.
                while (posted.TryDequeue(out call))
                    call();
                Application.DoEvents();
            }
        }

        readonly MessageLoop loop = new MessageLoop();

        /// <summary>Makes the tray on this thread's message loop, as the program's Main does.</summary>
        void Start()
        {
            // Set before the handler is built; the dropped-connection test depends on posted
            // updates landing in loop, which it then pumps.
            SynchronizationContext.SetSynchronizationContext(loop);
            handler = new NotificationHandler(icon, menu);
        }

        void Click(int item) { menu.MenuItems[item].PerformClick(); }

        /// <summary>Answers the next dialog of type T: fills it in and closes it with OK.</summary>
        static void Answer<T>(Action<T> fill) where T : Form
        {
            // Ticks only while a message loop runs, such as the one ShowDialog starts for the
            // dialog.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // Takes the first open form of type T, whether or not it is visible yet.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null)
                    return;
                // Disposed before fill runs, so one Answer handles exactly one dialog.
                timer.Dispose();
                fill(form);
                // Setting DialogResult on a modal form ends its ShowDialog with OK without
                // pressing any button.
                form.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        /// <summary>The notice on screen, read, then let fade out.</summary>
        static string Notice()
        {
            // Single throws unless exactly one notice is visible, which is why tests read every
            // notice before the next action.
            NotificationForm form = Application.OpenForms.OfType<NotificationForm>().Single(f => f.Visible);
            string notice = form.Text + ": " + form.Controls[0].Text;
            // Zero seconds lets the notice start hiding at once; the loop pumps messages every 10
            // ms until it is hidden.
            form.DisplaySeconds = 0;
            while (form.Visible)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return notice;
        }

        void Login(string user, string password)
        {
            // Armed before the click, because the click blocks inside the login dialog.
            Answer<LoginForm>(form => { form.UserName = user; form.Password = password; });
            Click(0);
        }

        [Fact]
        public void FirstRunOffersOnlyOptionsAndExitUntilOptionsSetTheServer()
        {
            // Removing the stored agent config makes the tray start as if it had never been set
            // up.
            OfflineBlockBuilder.Instance.ReferenceDataCache.Remove("ServiceAgentConfig");
            Start();
            // Only Options and Exit are enabled before a server is configured.
            Assert.Equal(new[] { false, false, false, true, false, true }, menu.Open());

            Answer<OptionsForm>(form =>
            {
                // Seven system entries, each pointed at the fixture's port.
                Assert.Equal(7, form.Config.SystemInfo.Count);
                foreach (ServiceAgentConfiguration.SystemInfoRow system in form.Config.SystemInfo)
                    system.Port = port;
            });
            Click(3);

            // The settings notice has an empty body, so nothing follows the ": ".
            Assert.Equal("Settings saved: ", Notice());
            Assert.Equal(port, EllavioRemoteObject.Instance.ConfigSettings.SystemInfo.FindBySystemId(DefaultSystemIndentifiers.AdminSystem).Port);
            // Once configured, Login and Messages are enabled as well; the two cache items stay
            // off while offline.
            Assert.Equal(new[] { true, false, false, true, true, true }, menu.Open());
            Assert.Equal("Login", menu.MenuItems[0].Text);
        }

        [Fact]
        public void LoginGoesOnlineWithANoticeAndLogoffGoesBack()
        {
            Start();
            Assert.Equal("Ellavio: offline", icon.Text);

            Login("praman", "priya-03");

            Assert.Equal("Login succeeded: You are now logged into the system", Notice());
            Assert.Equal("Ellavio: online", icon.Text);
            Assert.Equal(new[] { true, true, true, true, true, true }, menu.Open());
            Assert.Equal("Logoff", menu.MenuItems[0].Text);

            Click(0);

            Assert.Equal("Logoff succeeded: You are now logged off the system", Notice());
            Assert.Equal("Ellavio: offline", icon.Text);
            Assert.False(EllavioRemoteObject.Instance.IsOnline);
        }

        [Fact]
        public void WrongPasswordStaysOfflineAndSaysWhy()
        {
            Start();

            Login("praman", "wrong");

            Assert.Equal("Login failed: Invalid password/username combination", Notice());
            Assert.Equal("Ellavio: offline", icon.Text);
            menu.Open();
            Assert.Equal("Login", menu.MenuItems[0].Text);
        }

        [Fact]
        public void ClearUserCacheDropsTheUsersDataClearCacheAllOfIt()
        {
            Start();
            Login("praman", "priya-03");
            Notice();
            // Fetching categories and tasks fills the cache; the user clear then removes Tasks but
            // keeps Categories, and the full clear removes Categories too.
            EllavioRemoteObject.Instance.GetCategories("test");
            EllavioRemoteObject.Instance.GetTasks("test");

            Click(2);

            Assert.Equal("Cache cleared: The user cache contents have been successfully removed", Notice());
            Assert.Null(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Tasks"));
            Assert.NotNull(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Categories"));

            Click(1);

            Assert.Equal("Cache cleared: The cache contents have been successfully removed", Notice());
            Assert.Null(OfflineBlockBuilder.Instance.ReferenceDataCache.Retrieve("Categories"));
        }

        [Fact]
        public void MessagesListsWhatTheAgentSent()
        {
            Start();
            // A failed login and then a good one, each notice read so that the next Single finds
            // only one.
            Login("praman", "wrong");
            Notice();
            Login("praman", "priya-03");
            Notice();
            string[] lines = null;

            Answer<MessagesForm>(form => lines = ((ListBox)form.Controls[0]).Items.Cast<string>().ToArray());
            Click(4);

            // The log holds both the failed login's error text and a record of an outgoing
            // request.
            Assert.Contains(lines, line => line.EndsWith("The user name or password is incorrect."));
            Assert.Contains(lines, line => line.Contains("(OutGoingRequest) NotificationApp"));
        }

        [Fact]
        public void ADroppedConnectionShowsOfflineUntilItIsBack()
        {
            Start();
            Login("praman", "priya-03");
            Notice();

            // The server is stopped while the tray is online; WaitFor keeps pumping loop so that
            // status changes posted from the agent's threads get applied.
            server.Stop();

            BluePrintServerFixture.WaitFor(() => { loop.Pump(); return icon.Text == "Ellavio: offline"; });
            // The notice's title and body are the same offline text the icon shows.
            Assert.Equal("Ellavio: offline: Ellavio: offline", Notice());

            // Restarting the server brings the icon back online without another login.
            server.Start();

            BluePrintServerFixture.WaitFor(() => { loop.Pump(); return icon.Text == "Ellavio: online"; });
        }

        [Fact]
        public void ExitHidesTheIconAndEndsTheProgram()
        {
            Start();
            bool exited = false;
            // OnAppExit is raised by Exit, and the icon is hidden as part of it.
            handler.OnAppExit += delegate { exited = true; };

            Click(5);

            Assert.True(exited);
            Assert.False(icon.Visible);
        }
    }
}
