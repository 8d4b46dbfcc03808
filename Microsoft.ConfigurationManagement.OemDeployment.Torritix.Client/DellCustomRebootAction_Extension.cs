/*
 * Supplies vendor values to the custom reboot step page built on CustomRebootAction. Both
 * constructors add nothing to the base. The override of SetupCustomProperties sets the registry
 * keys, OEM names, step display name and WMI class names from resources, and the support link
 * opens the vendor About window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    public class DellCustomRebootAction_Extension : CustomRebootAction
    {
        private System.ComponentModel.IContainer components;

        // Class Constructors
        #region Constructor

        /// --------------------------------------------------------------------
        /// Constructor.
        /// --------------------------------------------------------------------
        public DellCustomRebootAction_Extension()
        {

        }


        /// <summary>
        /// Passes the page data straight to the base, with nothing added.
        /// </summary>
        public DellCustomRebootAction_Extension(SmsPageData pageData)
            : base(pageData)
        {

        }

        #endregion



        /// --------------------------------------------------------------------
        /// Control Generated code
        /// --------------------------------------------------------------------
        #region Control Generated code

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
        /// Applies this class's resource settings to the form and sets font scaling inside a
        /// suspended layout, so the form is arranged once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DellCustomRebootAction_Extension));
            this.SuspendLayout();
            // 
            // DellCustomRebootAction_Extension
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DellCustomRebootAction_Extension";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Uses the same registry, OEM and WMI values as the deployment step, but the step name
        /// comes from the reboot display resource, and no trace log or message strings are set
        /// here.
        /// </summary>
        protected override void SetupCustomProperties()
        {
            this.BaseRegistryKey = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey;
            this.BaseRegistryKey64 = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.Registry_BaseVendorRegKey64bit;
            this.OemName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMName;
            this.OemShortName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMShortName;
            this.TaskStepName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DefaultDisplay_DellCustomRebootAction_Extension;
            this.DeploymentWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DeploymentWmiClassName;
            this.RebootWmiClassName = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.RebootWmiClassName;
        }


        /// <summary>
        /// A new modeless About window opens on every click.
        /// </summary>
        protected override void linkSupport_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            DellAbout CurrentAbout = new DellAbout();
            CurrentAbout.Show();
        }


    }
}
