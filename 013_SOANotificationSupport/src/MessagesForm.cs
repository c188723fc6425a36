/*
 * Displays message events one line each in a list that fills the window above a single OK button.
 * Messages can only be set: each set clears the list and rebuilds it, and every entry must be a
 * MessageEventArgs or the foreach cast throws.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ellavio.Common;

namespace SOANotificationSupport
{
    /// <summary>
    /// Lists the messages the service agent has sent this program, oldest first.
    /// </summary>
    public class MessagesForm : Form
    {
        private ListBox list = new ListBox();

        public MessagesForm()
        {
            ClientSize = new Size(600, 300);
            list.Dock = DockStyle.Fill;
            Controls.Add(list);
            Dialog.Setup(this, "Messages", DialogResult.OK);
        }

        public ArrayList Messages
        {
            set
            {
                list.Items.Clear();
                foreach (MessageEventArgs e in value)
                    list.Items.Add(e.Category + " " + e.Action + " (" + e.Type + ") " + e.CallerId + ": " + e.ObjectId + " " + e.FailureReason);
            }
        }
    }
}
