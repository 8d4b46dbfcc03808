// Stand-in for the integration kit's custom reboot step page and its option page: a small working
// replacement with only the members this project uses.
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.OemDeployment;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// The custom reboot step's page: a step page whose constructors call SetupCustomProperties.
    /// It sets no new-step question or reboot notice, so it asks and says nothing on load.
    /// </summary>
    public class CustomRebootAction : ServerDeploymentCustomAction
    {
        public CustomRebootAction()
        {
            this.SetupCustomProperties();
        }

        public CustomRebootAction(SmsPageData pageData)
            : base(pageData)
        {
            this.SetupCustomProperties();
        }
    }

    /// <summary>
    /// The custom reboot step's option page.
    /// </summary>
    public class CustomRebootOptions : SmsPageControl
    {
        public CustomRebootOptions()
        {
        }

        public CustomRebootOptions(SmsPageData pageData)
            : base(pageData)
        {
        }
    }
}
