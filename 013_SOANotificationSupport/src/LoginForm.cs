/*
 * Shows a two-field login dialog whose UserName and Password properties read and write the text
 * boxes directly. Dialog.Setup runs after both fields are added and makes OK the accept button and
 * Cancel the cancel button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SOANotificationSupport
{
    /// <summary>
    /// Asks for the user name and password to log in with.
    /// </summary>
    public class LoginForm : Form
    {
        private TextBox userName = new TextBox();
        private TextBox password = new TextBox();

        public LoginForm()
        {
            ClientSize = new Size(260, 100);
            password.PasswordChar = '*';
            AddField("User name", userName, 10);
            AddField("Password", password, 38);
            Dialog.Setup(this, "Login", DialogResult.OK, DialogResult.Cancel);
        }

        private void AddField(string caption, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = caption;
            // The caption sits 3 pixels below its box's top, so the password row at top 38 has its
            // label at 41, level with the box's text.
            label.SetBounds(10, top + 3, 80, 20);
            box.SetBounds(95, top, 150, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        public string UserName
        {
            get { return userName.Text; }
            set { userName.Text = value; }
        }

        public string Password
        {
            get { return password.Text; }
            set { password.Text = value; }
        }
    }
}
