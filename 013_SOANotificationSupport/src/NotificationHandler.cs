/*
 * Runs a system-tray front end for a service agent proxy. The constructor creates and initialises
 * the proxy, reads its configuration, builds the tray menu from localised resource strings and
 * then shows the icon. Menu clicks call the proxy (login or logoff, cache clearing, settings) and
 * report each outcome through one reused NotificationForm. Messages raised by the proxy are stored
 * for the messages view and drive the online/offline tray text. Before the menu opens, its Popup
 * handler enables items from shared flags: a notice showing, a login or logoff underway, settings
 * present, and the online state.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;

namespace SOANotificationSupport
{
    public class NotificationHandler
    {
        /// <summary>
        /// Signature of the OnAppExit event, raised with no arguments once the exit item has torn
        /// down the tray icon, form and proxy.
        /// </summary>
        public delegate void AppExitHandler();

        /// <summary>
        /// Backing delegate for OnAppExit; stays null until a handler is added.
        /// </summary>
        private AppExitHandler exitEvent;

        private NotifyIcon appIcon;
        private NotificationForm notificationForm;
        /// <summary>
        /// Set by DisplayNotificationForm and cleared when the form reports itself hidden; while it
        /// is true, the popup leaves every menu item disabled.
        /// </summary>
        private bool isNotificationShowing;
        /// <summary>
        /// True while loginLogoff_Click runs; it is written and read under lock(this), so the popup
        /// sees a consistent value.
        /// </summary>
        private bool isInCall;

        private ContextMenu sysTrayMenu;

        private MenuItem exitApp;
        private MenuItem clearCache;
        private MenuItem clearUserCache;
        private MenuItem options;
        private MenuItem viewMessages;
        private MenuItem loginLogoff;

        /// <summary>
        /// Holds every MessageEventArgs received from the proxy, in arrival order; adds and
        /// hand-offs lock its SyncRoot.
        /// </summary>
        private ArrayList messages;

        /// <summary>
        /// Starts true, is replaced by client.IsOnline in the constructor, and afterwards changes
        /// only in client_OnMessage.
        /// </summary>
        private bool isOnline = true;

        private ResourceManager resourceManager;

        private string onlineStatus;
        private string offlineStatus;

        private string loginSucceeded;
        private string loginFailed;
        private string logoffSucceeded;
        private string logoffFailed;
        private string cacheClearSucceeded;
        private string cacheClearFailed;
        private string setSettingsSucceeded;
        private string setSettingsFailed;
        private string networkDropped;

        /// <summary>
        /// The last credentials typed into the login dialog, used to pre-fill it next time.
        /// </summary>
        private string userName;
        private string password;
        /// <summary>
        /// True only while a non-null configuration is held; without it the popup offers just
        /// Options and Exit.
        /// </summary>
        private bool settingsAreSet = false;

        private ServiceAgentConfiguration config;
        private ServiceAgentProxy client;

		/// <summary>
		/// Synchronized on instance accessors locks this instance, the same monitor the lock(this)
		/// blocks use.
		/// </summary>
		public event AppExitHandler OnAppExit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				exitEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				exitEvent -= value;
			}
		}

        /// <summary>
        /// When the proxy can't be created, everything after the null check is skipped: the icon is
        /// never set up or made visible, and the menu gets no items.
        /// </summary>
        public NotificationHandler(NotifyIcon notifyIcon, ContextMenu contextMenu)
        {

            userName = "";
            password = "";

            isNotificationShowing = false;
            isInCall = false;

            try
            {
                client = new Ellavio.ServiceAgent.Client.ServiceAgentProxy();
                client.Initialize("NotificationApp");
            }
            catch (Exception exp)
            {
                MessageBox.Show("Error creating client: " + exp.Message);
            }
            if (client != null)
            {
                try
                {
                    // Subscribed before the settings are read, so a failed read doesn't cost the messages.
                    client.OnMessage += new Ellavio.Common.MessageEventHandler(client_OnMessage);
                    config = client.GetConfiguration();
                }
                catch
                {
                    // The configuration file doesn't exist or requires  new settings
                    config = null;
                }
                if (config == null)
                {
                    settingsAreSet = false;
                }
                else
                {
                    settingsAreSet = true;
                }
                
                // The icon stays hidden until the menu, form and status text are ready, and is
                // made visible only at the end.
                appIcon = notifyIcon;
                appIcon.Visible = false;

                sysTrayMenu = contextMenu;

                messages = new ArrayList();

                // Setup the resource manager for strings
                SetupResourceManager();

                SetUpMenuItems();
                appIcon.ContextMenu = sysTrayMenu;

                // Opacity is set to zero before Show, so showing the form here creates it without
                // it appearing on screen.
                notificationForm = new NotificationForm();
                notificationForm.DisplaySeconds = 2;
                notificationForm.MinimumOpacityBeforeDisappearing = 60;
                notificationForm.Opacity = 0;
                notificationForm.Show();
                notificationForm.OnFormHidden += new NotificationForm.FormHidden(notificationForm_OnFormHidden);

                // Takes the starting state from the proxy; later changes arrive through
                // client_OnMessage.
                isOnline = client.IsOnline;

                UpdateStatus();

                appIcon.Visible = true;
            }
        }

        /// <summary>
        /// Loads the tray text and notice titles once from the assembly's Strings resources; a key
        /// missing from them yields null for that field.
        /// </summary>
        private void SetupResourceManager()
        {
            resourceManager = new ResourceManager("SOANotificationSupport.Strings", Assembly.GetExecutingAssembly());
            onlineStatus = resourceManager.GetString("StatusOnLine");
            offlineStatus = resourceManager.GetString("StatusOffLine");
            
            loginSucceeded = resourceManager.GetString("LoginSucceeded");
            loginFailed = resourceManager.GetString("LoginFailed");
            logoffSucceeded = resourceManager.GetString("LogoffSucceeded");
            logoffFailed = resourceManager.GetString("LogoffFailed");
            cacheClearSucceeded = resourceManager.GetString("CacheClearSucceeded");
            cacheClearFailed = resourceManager.GetString("CacheClearFailed");
            setSettingsSucceeded = resourceManager.GetString("SetSettingsSucceeded");
            setSettingsFailed = resourceManager.GetString("SetSettingsFailed");
            networkDropped = resourceManager.GetString("NetworkDropped");
        }

        private void UpdateStatus()
        {
            if (isOnline)
            {
                appIcon.Text = onlineStatus;
            }
            else
            {
                appIcon.Text = offlineStatus;
            }
        }

        /// <summary>
        /// Items appear in the menu in the order they are added; their labels come from resources,
        /// and the login item's label is switched again on each popup.
        /// </summary>
        private void SetUpMenuItems()
        {
            loginLogoff = new MenuItem(resourceManager.GetString("LoginCommand"));
            sysTrayMenu.MenuItems.Add(loginLogoff);
            loginLogoff.Click += new EventHandler(loginLogoff_Click);

            clearCache = new MenuItem(resourceManager.GetString("ClearCacheCommand"));
            sysTrayMenu.MenuItems.Add(clearCache);
            clearCache.Click += new EventHandler(clearCache_Click);

            clearUserCache = new MenuItem(resourceManager.GetString("ClearUserCacheCommand"));
            sysTrayMenu.MenuItems.Add(clearUserCache);
            clearUserCache.Click += new EventHandler(clearUserCache_Click);

            options = new MenuItem(resourceManager.GetString("OptionsCommand"));
            sysTrayMenu.MenuItems.Add(options);
            options.Click+=new EventHandler(options_Click);

            viewMessages = new MenuItem(resourceManager.GetString("MessagesCommand"));
            sysTrayMenu.MenuItems.Add(viewMessages);
            viewMessages.Click += new EventHandler(viewMessages_Click);


            exitApp = new MenuItem(resourceManager.GetString("ExitCommand"));
            sysTrayMenu.MenuItems.Add(exitApp);
            exitApp.Click += new EventHandler(exitApp_Click);

            sysTrayMenu.Popup += new EventHandler(sysTrayMenu_Popup);
        }

        /// <summary>
        /// Chooses login or logoff from the proxy's current state, runs it with isInCall raised,
        /// and reports the result unless the login dialog was cancelled.
        /// </summary>
        private void loginLogoff_Click(object sender, EventArgs e)
        {
            string notificationTitle;
            string notificationText = "";
            // This local shadows the isOnline field, so nothing here changes the tray text or
            // popup state; those follow the session messages handled in client_OnMessage.
            bool isOnline;
            // Stays None on the logoff path, so the check before the notice only suppresses it when
            // the login dialog is cancelled.
            DialogResult result = DialogResult.None;

            System.Diagnostics.Trace.WriteLine("LoginLogoff entered - " + System.DateTime.Now.ToLongTimeString());
            System.Diagnostics.Trace.Flush();

			// Raised before any dialog or proxy call, so a popup opened meanwhile keeps the menu
			// disabled.
			lock (this)
			{
                isInCall = true;
			}

            // Decides from the proxy itself rather than the field, so the choice matches the proxy
            // even if a message hasn't arrived yet.
            isOnline = client.IsOnline;
            if (!isOnline)
            {
                // The failure title stays in place unless Login returns without throwing.
                notificationTitle = loginFailed;

                LoginForm logonForm = new LoginForm();
                logonForm.UserName = userName;
                logonForm.Password = password;
                result = logonForm.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // The typed credentials are kept even if Login then fails, so a retry starts
                    // pre-filled.
                    userName = logonForm.UserName;
                    password = logonForm.Password;
                    try
                    {
                        System.Diagnostics.Trace.WriteLine("Calling login - " + System.DateTime.Now.ToLongTimeString());
                        System.Diagnostics.Trace.Flush();
                        client.Login(logonForm.UserName, logonForm.Password);
                        notificationTitle = loginSucceeded;
                        notificationText = "You are now logged into the system";
                        isOnline = true;
                    }
                    catch (ServiceAgentException exp)
                    {
                        // Maps known proxy failure kinds to fixed texts; for example,
                        // DuplicateUser gives "User is already logged in" under the login-failed
                        // title.
                        switch (exp.ExceptionType)
                        {
                            case ServiceAgentExceptionType.InvalidLoginCredentials:
                                notificationText = "Invalid password/username combination";
                                break;
                            case ServiceAgentExceptionType.DuplicateUser:
                                notificationText = "User is already logged in";
                                break;
                            case ServiceAgentExceptionType.ServerCommunicationFailure:
                                notificationText = "Could not connect to the server";
                                break;
                            default:
                                notificationText = "Problem with the server";
                                break;
                        }
                    }
                    catch (Exception exp)
                    {
                        notificationText = "The login failed due to: " + exp.Message;
                    }
                }
                // Reached on OK and Cancel alike, so the dialog is disposed either way.
                logonForm.Dispose();
            }
            else
            {
                // As with login, the success title replaces this only after Logoff returns.
                notificationTitle = logoffFailed;
                try
                {
                    System.Diagnostics.Trace.WriteLine("Calling logoff - " + System.DateTime.Now.ToLongTimeString());
                    System.Diagnostics.Trace.Flush();
                    client.Logoff();
                    System.Diagnostics.Trace.WriteLine("Back from logoff - " + System.DateTime.Now.ToLongTimeString());
                    System.Diagnostics.Trace.Flush();
                    notificationTitle = logoffSucceeded;
                    notificationText = "You are now logged off the system";
                    isOnline = false;
                }
                catch (ServiceAgentException exp)
                {
                    notificationText = "The logoff failed due to: " + exp.Message;
                }
                catch (Exception exp)
                {
                    notificationText = "The logoff failed due to: " + exp.Message;
                }

            }

            System.Diagnostics.Trace.WriteLine("Setting isInCall to False - " + System.DateTime.Now.ToLongTimeString());
            System.Diagnostics.Trace.Flush();

			// Cleared before the notice is shown, so menu items are enabled again once the notice
			// hides.
			lock(this)
			{
                System.Diagnostics.Trace.WriteLine("isInCall set to False - " + System.DateTime.Now.ToLongTimeString());
                System.Diagnostics.Trace.Flush();
                isInCall = false;
			}

            // Only a cancelled login dialog sets Cancel; every login attempt and every logoff
            // shows a notice.
            if (result != DialogResult.Cancel)
                DisplayNotificationForm(notificationTitle, notificationText);

            System.Diagnostics.Trace.WriteLine("Leaving Login/Logout - " + System.DateTime.Now.ToLongTimeString());
            System.Diagnostics.Trace.Flush();
        }

        /// <summary>
        /// Teardown runs before handlers are raised, so an OnAppExit handler finds the icon hidden
        /// and the proxy disposed.
        /// </summary>
        private void exitApp_Click(object sender, EventArgs e)
        {
            appIcon.Visible = false;
            notificationForm.Close();
            client.Dispose();

            if (exitEvent != null)
                exitEvent();
        }

        /// <summary>
        /// Disables everything first, then re-enables from current state. For example, with no
        /// notice showing, no call underway, settings present and the client offline: Options,
        /// Exit, Messages and Login are enabled, and both cache items stay disabled.
        /// </summary>
        private void sysTrayMenu_Popup(object sender, EventArgs e)
        {
            clearCache.Enabled = false;
            clearUserCache.Enabled = false;
            loginLogoff.Enabled = false;
            options.Enabled = false;
            viewMessages.Enabled = false;
            exitApp.Enabled = false;
            bool isInSomeOneElsesCall = false;

            System.Diagnostics.Trace.WriteLine("sysTrayMenuPopup entered - " + System.DateTime.Now.ToLongTimeString());
            System.Diagnostics.Trace.Flush();

			lock(this)
			{
			    // A copy is taken under the lock so the checks below use one consistent value.
			    isInSomeOneElsesCall = isInCall;
			}

            // While a notice is visible or a login/logoff is running, every item stays disabled.
            if ((!isNotificationShowing) && (!isInSomeOneElsesCall))
            {
                options.Enabled = true;
                exitApp.Enabled = true;

                // Without settings, only Options and Exit are offered, so the user can create a
                // configuration first.
                if (settingsAreSet)
                {
                    clearCache.Enabled = isOnline;
                    clearUserCache.Enabled = isOnline;
                    if (isOnline)
                        loginLogoff.Text = resourceManager.GetString("LogoffCommand");
                    else
                        loginLogoff.Text = resourceManager.GetString("LoginCommand");
                    loginLogoff.Enabled = (client != null);
                    viewMessages.Enabled = true;
                    exitApp.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Clears the proxy cache and reports the outcome; the failure title stands unless
        /// ClearCache returns.
        /// </summary>
        private void clearCache_Click(object sender, EventArgs e)
        {
            string notificationTitle = cacheClearFailed;
            string notificationText = "";
            try
            {
                client.ClearCache();
                notificationTitle = cacheClearSucceeded;
                notificationText = "The cache contents have been successfully removed";
            }
            catch (ServiceAgentException exp)
            {
                notificationText = "The cache contents were not cleared due to: " + exp.Message;
            }
            catch (Exception exp)
            {
                notificationText = "The cache contents were not cleared due to: " + exp.Message;
            }
            DisplayNotificationForm(notificationTitle, notificationText);
        }

        /// <summary>
        /// Same flow as clearCache_Click, but for the user cache, with its own message texts.
        /// </summary>
        private void clearUserCache_Click(object sender, EventArgs e)
        {
            string notificationTitle = cacheClearFailed;
            string notificationText = "";
            try
            {
                client.ClearUserCache();
                notificationTitle = cacheClearSucceeded;
                notificationText = "The user cache contents have been successfully removed";
            }
            catch (ServiceAgentException exp)
            {
                notificationText = "The user cache contents were not cleared due to: " + exp.Message;
            }
            catch (Exception exp)
            {
                notificationText = "The user cache contents were not cleared due to: " + exp.Message;
            }
            DisplayNotificationForm(notificationTitle, notificationText);
        }

        /// <summary>
        /// Hands the shared list to a modal view; the lock covers only the assignment, not the time
        /// the dialog is open.
        /// </summary>
        private void viewMessages_Click(object sender, EventArgs e)
        {
            MessagesForm messagesForm = new MessagesForm();
            lock (messages.SyncRoot)
            {
                messagesForm.Messages = messages;
            }
            messagesForm.ShowDialog();
            messagesForm.Dispose();
        }

        /// <summary>
        /// Edits the configuration in a modal dialog and, on OK, stores it both locally and in the
        /// proxy.
        /// </summary>
        private void options_Click(object sender, EventArgs e)
        {
            OptionsForm optionsForm = new OptionsForm();

            // With no configuration held, the dialog keeps whatever Config it starts with.
            if (config != null)
                optionsForm.Config = config;
            if (optionsForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // config and settingsAreSet take the dialog's value before SetConfiguration
                    // runs, so they hold it even if that call throws.
                    config = optionsForm.Config;
                    if (config != null)
                        settingsAreSet = true;
                    else
                        settingsAreSet = false;
                    client.SetConfiguration(config);
                    DisplayNotificationForm(setSettingsSucceeded, "");
                }
                catch (ServiceAgentException exp)
                {
                    DisplayNotificationForm(setSettingsFailed, exp.Message);
                }
            }
            optionsForm.Dispose();
        }

        /// <summary>
        /// Records every proxy message, then updates the online state and shows notices for
        /// connection and session events.
        /// </summary>
        private void client_OnMessage(object sender, MessageEventArgs e)
        {
            string title = "";
            string mesg = "";


            System.Diagnostics.Trace.WriteLine("SOANotificationSupport::OnMessage Entered - " + System.DateTime.Now.ToLongTimeString());
            System.Diagnostics.Trace.Flush();

            lock (messages.SyncRoot)
            {
                messages.Add(e);
            }

            // A connection change moves the tray text too: a connect (a login or a restored
            // connection) is online, a disconnect or a dropped connection offline.
            if (e.Category == RequestCategory.Connection)
            {
                // Any connection action other than ConnectionRestored counts as offline, including
                // ones that set neither branch below. Those still show a notice, with an empty
                // title and text.
                isOnline = (e.Action == RequestAction.ConnectionRestored);
                UpdateStatus();
                if (e.Action == RequestAction.ConnectionRestored)
                {
                    title = onlineStatus;
                    mesg = onlineStatus;
                    // A restored connection shows the reason text when one is given; a lost one
                    // uses the fixed network-dropped text instead of the reason.
                    if (e.FailureReason != null)
                        mesg = e.FailureReason;
                }
                else if (e.Action == RequestAction.ConnectionLost)
                {
                    title = offlineStatus;
                    mesg = offlineStatus;
                    if (e.FailureReason != null)
                        mesg = networkDropped;
                }

                DisplayNotificationForm(title, mesg);
            }

            // A failed login or logoff comes back as a ServerResponse and changes nothing.
            else if (e.Category == RequestCategory.Session && e.Type != MessageType.ServerResponse)
            {
                // Only Login sets the state online; every other non-response session action sets
                // it offline.
                if (e.Action == RequestAction.Login)
                    isOnline = true;
                else
                    isOnline = false;

                UpdateStatus();
                
                // Of the session actions, only a forced logout shows a notice.
                if (e.Action == RequestAction.UserForcedLogout)
                    DisplayNotificationForm(offlineStatus, networkDropped);
            }

            System.Diagnostics.Trace.Flush();
        }

        /// <summary>
        /// Raised by the form when it hides, which lets the popup enable the menu again.
        /// </summary>
        private void notificationForm_OnFormHidden()
        {
            isNotificationShowing = false;
        }

        /// <summary>
        /// Marks a notice as showing before displaying it, so a popup opened in between finds the
        /// menu locked.
        /// </summary>
        private void DisplayNotificationForm(string title, string message)
        {
            isNotificationShowing = true;
            notificationForm.ShowNotification(title, message);
        }

        /// <summary>
        /// Quiet shutdown: hides the icon, closes the form and disposes the proxy, ignoring any
        /// exception from Dispose; unlike the exit item, it does not raise OnAppExit.
        /// </summary>
        public void Stop()
        {
            // Without a proxy the constructor wired up no icon or form, so there is nothing to stop.
            if (client == null)
                return;
            appIcon.Visible = false;
            notificationForm.Close();
            try
            {
                client.Dispose();
            }
            catch
            { }
        }
    }
}
