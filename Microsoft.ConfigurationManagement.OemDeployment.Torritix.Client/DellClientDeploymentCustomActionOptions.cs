/*
 * Vendor options page for the deployment step. The page-data constructor passes the data to the
 * base and sets the title from resources, while the parameterless one leaves the base defaults.
 */
using System.ComponentModel;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;
using System.Windows.Forms;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    [ToolboxItem(false)]
    public class DellClientDeploymentCustomActionOptions : ServerDeploymentCustomActionOptions
    {

        public DellClientDeploymentCustomActionOptions()
        { }

        public DellClientDeploymentCustomActionOptions(SmsPageData pageData)
            : base(pageData)
        {
            this.Title = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OptionPageTitle;
        }

    }

}
