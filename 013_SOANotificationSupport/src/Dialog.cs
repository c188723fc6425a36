using System.Windows.Forms;

namespace SOANotificationSupport
{
    /// <summary>
    /// What the tray program's dialogs share: a centred fixed window and a row of buttons at the
    /// bottom, each closing it with its result (the first accepts, the last cancels).
    /// </summary>
    internal static class Dialog
    {
        internal static void Setup(Form form, string title, params DialogResult[] results)
        {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = form.MaximizeBox = false;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 32;
            foreach (DialogResult result in results)
            {
                Button button = new Button();
                button.Text = result.ToString();
                button.DialogResult = result;
                buttons.Controls.Add(button);
            }
            form.Controls.Add(buttons);
            form.AcceptButton = (IButtonControl)buttons.Controls[0];
            form.CancelButton = (IButtonControl)buttons.Controls[results.Length - 1];
        }
    }
}
