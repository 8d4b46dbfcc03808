// Stand-in for the integration kit's deployment step page and its option page: a small working
// replacement with only the members this project uses.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.Win32;

namespace Microsoft.ConfigurationManagement.OemDeployment
{
    /// <summary>
    /// A custom action's step page: the vendor's logo, header and names, and a support link.
    /// </summary>
    public class ServerDeploymentCustomAction : SmsPageControl
    {
        protected PictureBox pictureBoxOEMLogo;
        protected RichTextBox textBoxFormHeader;
        protected LinkLabel linkSupport;
        private Label labelNames;

        protected string strTSA_AddNewOemActionText;
        protected string strTSA_AddNewOemActionTitle;
        protected string strNotify_RebootActionIssue;
        protected string strNotify_RebootActionIssueTitle;
        protected string strTaskSequenceDialog;
        protected string strTaskSequenceName;

        /// <summary>
        /// "Type,Assembly" of the dialog that a new step offers to open.
        /// </summary>
        protected string overrideClass;

        public ServerDeploymentCustomAction()
            : this(null)
        {
        }

        /// <summary>
        /// Lays out the controls, then calls PersonalizeForm.
        /// </summary>
        public ServerDeploymentCustomAction(SmsPageData pageData)
            : base(pageData)
        {
            this.pictureBoxOEMLogo = new PictureBox { Name = "pictureBoxOEMLogo", Location = new Point(8, 8), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            this.textBoxFormHeader = new RichTextBox { Name = "textBoxFormHeader", Location = new Point(80, 8), Size = new Size(360, 40), ReadOnly = true, BorderStyle = BorderStyle.None };
            this.labelNames = new Label { Name = "labelNames", Location = new Point(80, 52), Size = new Size(360, 40) };
            this.linkSupport = new LinkLabel { Name = "linkSupport", Location = new Point(8, 100), AutoSize = true, Text = "Support" };
            this.linkSupport.LinkClicked += this.linkSupport_LinkClicked;
            this.Size = new Size(450, 130);
            this.Controls.AddRange(new Control[] { this.pictureBoxOEMLogo, this.textBoxFormHeader, this.labelNames, this.linkSupport });
            this.PersonalizeForm();
        }

        public string BaseRegistryKey { get; set; }
        public string BaseRegistryKey64 { get; set; }
        public string OemName { get; set; }
        public string OemShortName { get; set; }
        public string TaskStepName { get; set; }
        public string DeploymentWmiClassName { get; set; }
        public string RebootWmiClassName { get; set; }

        protected virtual void PersonalizeForm()
        {
        }

        protected virtual void SetupCustomProperties()
        {
        }

        protected virtual void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// Appends a start line to the log file in the folder that the key's InstallationDirectory
        /// names under HKEY_LOCAL_MACHINE, or in the temp folder.
        /// </summary>
        protected void InitializeTraceLog(string registryKey, string logFileName)
        {
            string folder = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + registryKey, "InstallationDirectory", null) as string ?? Path.GetTempPath();
            File.AppendAllText(Path.Combine(folder, logFileName), DateTime.Now + " " + this.GetType().Name + ": trace log started" + Environment.NewLine);
        }

        /// <summary>
        /// Creates the dialog that overrideClass names with the page's connection and task
        /// sequence, the base registry key and the template file named by its TemplateFile.
        /// </summary>
        public Form CreateOverrideDialog()
        {
            string templateFile = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + this.BaseRegistryKey, "TemplateFile", null) as string;
            return (Form)Activator.CreateInstance(Type.GetType(this.overrideClass, true), this.PageData.Connection, this.PageData.TaskSequenceXml, this.BaseRegistryKey, templateFile);
        }

        /// <summary>
        /// Shows the names; for a new step, asks whether to open the override dialog; where the
        /// task sequence has no step of type RebootWmiClassName, says so.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.labelNames.Text = this.OemName + " (" + this.OemShortName + "): " + this.TaskStepName;
            if (this.PageData == null)
            {
                return;
            }
            if (this.PageData.Step == null && this.overrideClass != null &&
                MessageBox.Show(this.strTSA_AddNewOemActionText, this.strTSA_AddNewOemActionTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                using (Form dialog = this.CreateOverrideDialog())
                {
                    dialog.ShowDialog(this);
                }
            }
            if (this.strNotify_RebootActionIssue != null &&
                this.PageData.TaskSequenceXml.SelectSingleNode("//step[@type='" + this.RebootWmiClassName + "']") == null)
            {
                Utilities.ShowNotificationMessage(this.strNotify_RebootActionIssue, this.strNotify_RebootActionIssueTitle);
            }
        }
    }

    /// <summary>
    /// The deployment step's option page.
    /// </summary>
    public class ServerDeploymentCustomActionOptions : SmsPageControl
    {
        public ServerDeploymentCustomActionOptions()
        {
        }

        public ServerDeploymentCustomActionOptions(SmsPageData pageData)
            : base(pageData)
        {
        }
    }
}
