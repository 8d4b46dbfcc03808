/*
 * Extends the task sequence creation dialog with vendor values and a Create handler. Before the
 * base creation runs, the handler merges the toolkit's result codes into the template and
 * configuration documents. It then writes both back to the files they were loaded from and points
 * the template at the newest toolkit package. SetupCustomProperties fills the inherited registry,
 * OEM, WMI and text fields before letting the base version run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;
using System.IO;


namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    public class DellCreateTaskSequenceDialog_Extension : CreateTaskSequenceDialog
    {
        private System.ComponentModel.IContainer components;

        #region Control Generated methods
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DellCreateTaskSequenceDialog_Extension));
            this.SuspendLayout();
            // 
            // DellCreateTaskSequenceDialog_Extension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DellCreateTaskSequenceDialog_Extension";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Constructors
        public DellCreateTaskSequenceDialog_Extension(ConnectionManagerBase connectionManager, XmlDocument currentTaskSequenceXml, string baseRegKey, string templateFile)
            : base(connectionManager, currentTaskSequenceXml, baseRegKey, templateFile)
        { }
        public DellCreateTaskSequenceDialog_Extension()
        { }
        public DellCreateTaskSequenceDialog_Extension(ConnectionManagerBase connectionManager)
            : base(connectionManager)
        { }
        #endregion


        public void SaveXmlInURI(XmlDocument XmlDoc)
        {
            string configXmlLocation = XmlDoc.BaseURI;

            //strip off the leading "file://" in the configXmlLocation 
            string changedPath = new Uri(configXmlLocation).LocalPath;

            FileInfo conf = new FileInfo(changedPath);
            if (conf.IsReadOnly)
            {
                // Subtracting the flag clears only ReadOnly, and this is correct here only because
                // the check above proved that bit is set.
                conf.Attributes -= FileAttributes.ReadOnly;
            }

            XmlDoc.Save(changedPath);

        }



        protected override void btnCreate_Click(object sender, EventArgs e)
        {
            CreateTaskSequenceDialog_ExtensionsUtils tsUtils = new CreateTaskSequenceDialog_ExtensionsUtils();
            // This call changes the config document in place, which is why it is saved next
            // without being reassigned.
            this.templateXml = tsUtils.AddResultCodesFromCCTK(Connection, this.templateXml, configXml);
            SaveXmlInURI(templateXml);
            SaveXmlInURI(configXml);
            // Runs after the saves, so the package ID swap exists only in the in-memory template
            // passed on to the base handler, not in the file on disk.
            this.templateXml = tsUtils.FixCCTKPackageReference(Connection, this.templateXml, configXml);
            base.btnCreate_Click(sender, e);

        }


        protected override void SetupCustomProperties()
        {
            this.BaseRegistryKey = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey;
            this.BaseRegistryKey64 = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey64bit;
            this.OemName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMName;
            this.OemShortName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMShortName;
            this.DeploymentWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DeploymentWmiClassName;
            this.RebootWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.RebootWmiClassName;
            this.SelectedTaskSequenceName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.SelectedTaskSequenceName;
            this.strDialogName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DialogName;
            this.groupHardwareText = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.GroupHardwareText;
            // This prompt is a fixed English string rather than a resource, so it is not localized
            // with the other values.
            this.strRtbSelectThe = "Select the client hardware items to configure in this task sequence";

            this.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.SelectedTaskSequenceName;
            this.boolSysprepPackage = false;
            this.boolcmbSysprepPackage = false;
            // Called last so that the base version runs with every field assigned above.
            base.SetupCustomProperties();
        }
    }
}
