using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOANotificationSupport
{
    /// <summary>
    /// A notice in the screen's lower right corner: shown for DisplaySeconds, then faded out and
    /// hidden once its opacity falls below MinimumOpacityBeforeDisappearing (in percent), which
    /// raises OnFormHidden.
    /// </summary>
    public class NotificationForm : Form
    {
        public delegate void FormHidden();
        public event FormHidden OnFormHidden;

        public int DisplaySeconds;
        public int MinimumOpacityBeforeDisappearing;

        private Label message = new Label();
        private Timer fade = new Timer();
        private DateTime shownAt;

        public NotificationForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(280, 90);
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(screen.Right - Width, screen.Bottom - Height);
            message.Dock = DockStyle.Fill;
            Controls.Add(message);
            fade.Interval = 100;
            fade.Tick += new EventHandler(fade_Tick);
            FormClosed += delegate { fade.Dispose(); };
        }

        public void ShowNotification(string title, string text)
        {
            Text = title;
            message.Text = text;
            Opacity = 1;
            shownAt = DateTime.Now;
            Show();
            fade.Start();
        }

        /// <summary>
        /// Mono draws a window whatever its opacity when there is no compositor, so one at zero
        /// opacity is kept hidden.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value && Opacity > 0);
        }

        private void fade_Tick(object sender, EventArgs e)
        {
            if (DateTime.Now < shownAt.AddSeconds(DisplaySeconds))
                return;
            Opacity -= 0.05;
            if (Opacity * 100 < MinimumOpacityBeforeDisappearing)
            {
                fade.Stop();
                Hide();
                if (OnFormHidden != null)
                    OnFormHidden();
            }
        }
    }
}
