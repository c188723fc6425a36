using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ellavio.Common;

namespace SOANotificationSupport
{
    /// <summary>
    /// Edits the service agent's settings: the server name and port of each system, and how long
    /// each system's data stays cached. Opens with a row per system on localhost:8080 until
    /// settings are given.
    /// </summary>
    public class OptionsForm : Form
    {
        private ServiceAgentConfiguration config;
        private DataGridView systems = new DataGridView();
        private DataGridView caches = new DataGridView();

        public OptionsForm()
        {
            ClientSize = new Size(460, 440);
            systems.Dock = DockStyle.Top;
            systems.Height = 210;
            caches.Dock = DockStyle.Fill;
            systems.AllowUserToAddRows = caches.AllowUserToAddRows = false;
            systems.AutoSizeColumnsMode = caches.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Controls.Add(caches);
            Controls.Add(systems);
            Dialog.Setup(this, "Options", DialogResult.OK, DialogResult.Cancel);

            ServiceAgentConfiguration defaults = new ServiceAgentConfiguration();
            foreach (FieldInfo system in typeof(DefaultSystemIndentifiers).GetFields())
            {
                defaults.SystemInfo.AddSystemInfoRow((string)system.GetValue(null), "localhost", 8080);
                defaults.CacheInfo.AddCacheInfoRow((string)system.GetValue(null), 30);
            }
            Config = defaults;
        }

        /// <summary>
        /// Set: a copy is edited, so a cancelled dialog leaves the caller's settings alone.
        /// </summary>
        public ServiceAgentConfiguration Config
        {
            get
            {
                config.AcceptChanges();
                return config;
            }
            set
            {
                config = (ServiceAgentConfiguration)value.Copy();
                systems.DataSource = config.SystemInfo;
                caches.DataSource = config.CacheInfo;
            }
        }
    }
}
