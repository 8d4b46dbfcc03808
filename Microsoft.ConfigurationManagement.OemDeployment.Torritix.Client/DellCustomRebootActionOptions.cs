/*
 * Vendor options page for the custom reboot step, built on CustomRebootOptions. When given page
 * data it forwards that data to the base and takes its title from the same resource as the
 * deployment options page.
 */
using System.ComponentModel;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    [ToolboxItem(false)]
    public class DellCustomRebootActionOptions : CustomRebootOptions
    {

        public DellCustomRebootActionOptions()
        { }

        public DellCustomRebootActionOptions(SmsPageData pageData)
            : base(pageData)
        {
            this.Title = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OptionPageTitle;
        }

    }

}
