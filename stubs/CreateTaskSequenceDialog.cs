// Stand-in for the integration kit's create-task-sequence dialog: a small working replacement
// with only the members this project uses.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Creates a task sequence in the site from the vendor's template, under the name the user
    /// gives.
    /// </summary>
    public class CreateTaskSequenceDialog : Form
    {
        protected XmlDocument templateXml;
        protected XmlDocument configXml;
        protected string SelectedTaskSequenceName;
        protected string strDialogName;
        protected string groupHardwareText;
        protected string strRtbSelectThe;
        protected bool boolSysprepPackage;
        protected bool boolcmbSysprepPackage;

        private TextBox textBoxName;
        private GroupBox groupBoxHardware;
        private Label labelSelectThe;
        private Button btnCreate;

        public CreateTaskSequenceDialog()
        {
            this.textBoxName = new TextBox { Name = "textBoxName", Location = new Point(12, 12), Size = new Size(360, 20) };
            this.labelSelectThe = new Label { Name = "labelSelectThe", Location = new Point(8, 20), Size = new Size(344, 40) };
            this.groupBoxHardware = new GroupBox { Name = "groupBoxHardware", Location = new Point(12, 44), Size = new Size(360, 70) };
            this.groupBoxHardware.Controls.Add(this.labelSelectThe);
            this.btnCreate = new Button { Name = "btnCreate", Text = "Create", Location = new Point(216, 126), Size = new Size(75, 23) };
            this.btnCreate.Click += this.btnCreate_Click;
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(297, 126), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.ClientSize = new Size(384, 161);
            this.Controls.AddRange(new Control[] { this.textBoxName, this.groupBoxHardware, this.btnCreate, btnCancel });
        }

        /// <summary>
        /// Keeps the connection in which the task sequence is created.
        /// </summary>
        public CreateTaskSequenceDialog(ConnectionManagerBase connectionManager)
            : this()
        {
            this.Connection = (WqlConnectionManager)connectionManager;
        }

        /// <summary>
        /// Loads the template file, then calls SetupCustomProperties.
        /// </summary>
        public CreateTaskSequenceDialog(ConnectionManagerBase connectionManager, XmlDocument currentTaskSequenceXml, string baseRegKey, string templateFile)
            : this(connectionManager)
        {
            this.BaseRegistryKey = baseRegKey;
            this.templateXml = new XmlDocument();
            this.templateXml.Load(templateFile);
            this.SetupCustomProperties();
        }

        public WqlConnectionManager Connection { get; private set; }
        public string BaseRegistryKey { get; set; }
        public string BaseRegistryKey64 { get; set; }
        public string OemName { get; set; }
        public string OemShortName { get; set; }
        public string DeploymentWmiClassName { get; set; }
        public string RebootWmiClassName { get; set; }

        /// <summary>
        /// Loads the config file that ConfigFile names under BaseRegistryKey in
        /// HKEY_LOCAL_MACHINE, and shows the vendor's name and hardware texts.
        /// </summary>
        protected virtual void SetupCustomProperties()
        {
            this.configXml = new XmlDocument();
            this.configXml.Load(Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + this.BaseRegistryKey, "ConfigFile", null) as string);
            this.textBoxName.Text = this.SelectedTaskSequenceName;
            this.groupBoxHardware.Text = this.groupHardwareText;
            this.labelSelectThe.Text = this.strRtbSelectThe;
        }

        /// <summary>
        /// Adds a task sequence package with the given name and the template as its sequence to
        /// the site, and closes the dialog.
        /// </summary>
        protected virtual void btnCreate_Click(object sender, EventArgs e)
        {
            IResultObject taskSequence = this.Connection.CreateInstance("SMS_TaskSequencePackage");
            taskSequence["Name"].StringValue = this.textBoxName.Text;
            taskSequence["Sequence"].StringValue = this.templateXml.OuterXml;
            taskSequence.Put();
            this.DialogResult = DialogResult.OK;
        }
    }
}
