/*
 * Configures the vendor's deployment step page on top of ServerDeploymentCustomAction. Both
 * constructors build the layout and then set, from resources, the registry keys, trace log, OEM
 * names, WMI class names, the dialog class to load and the message strings. The logo and centered
 * header are applied in PersonalizeForm, and the support link opens the vendor About window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;


namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    [ToolboxItem(false)]
    public class DellClientDeploymentCustomAction : ServerDeploymentCustomAction
    {
        private System.ComponentModel.IContainer components;

        // Class Constructors
        #region Constructor


        public DellClientDeploymentCustomAction()
        {
            InitializeComponent();
            this.SetupCustomProperties();
        }


        public DellClientDeploymentCustomAction(SmsPageData pageData)
            : base(pageData)
        {
            InitializeComponent();
            this.SetupCustomProperties();
        }


        #endregion



        /// <summary>
        /// Overrides the base branding with the vendor logo and header text from resources.
        /// </summary>
        protected override void PersonalizeForm()
        {
            // Set some default values that may be different for this plugin :
            pictureBoxOEMLogo.Image = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMLogo;
            // Selecting all the text before setting SelectionAlignment centers every paragraph of
            // the header, not only the one at the caret.
            textBoxFormHeader.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.CTS_textBoxFormHeader;
            textBoxFormHeader.SelectAll();
            textBoxFormHeader.SelectionAlignment = HorizontalAlignment.Center;
        }


        /// <summary>
        /// Copies resource strings into the inherited message fields for the add-action prompt, the
        /// reboot notice and the task sequence dialog names; it is public and also runs at the end
        /// of SetupCustomProperties.
        /// </summary>
        public void AssignProperties()
        {
            strTSA_AddNewOemActionText = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.TSA_AddNewOemActionText;
            strTSA_AddNewOemActionTitle = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.TSA_AddNewOemActionTitle;

            strNotify_RebootActionIssue = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Notify_RebootActionIssue;
            strNotify_RebootActionIssueTitle = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Notify_RebootActionIssueTitle;

            strTaskSequenceDialog = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DialogName;
            strTaskSequenceName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.SelectedTaskSequenceName;
        }

        protected override void SetupCustomProperties()
        {
            // Both the 32-bit and 64-bit vendor keys are stored, and the trace log is opened under
            // the 64-bit one with the resource log file name.
            this.BaseRegistryKey = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey;
            this.BaseRegistryKey64 = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey64bit;
            this.InitializeTraceLog(this.BaseRegistryKey64, Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.LogFileName);

            this.OemName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMName;
            this.OemShortName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMShortName;
            this.TaskStepName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DellClientDeploymentCustomAction;
            this.DeploymentWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DeploymentWmiClassName;
            this.RebootWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.RebootWmiClassName;
            // Written in TypeName,AssemblyName form, naming DellCreateTaskSequenceDialog_Extension
            // in the ClientDeployment assembly; that class must keep this full name for the string
            // to match it.
            this.overrideClass = "Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.DellCreateTaskSequenceDialog_Extension,ClientDeployment";
            AssignProperties();
        }


        /// <summary>
        /// Opens a new, modeless About window on every click; Show returns at once and does not
        /// block this page.
        /// </summary>
        protected override void linkSupport_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            DellAbout CurrentAbout = new DellAbout();
            CurrentAbout.Show();
        }


        #region Control Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOEMLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // DellClientDeploymentCustomAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DellClientDeploymentCustomAction";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOEMLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
