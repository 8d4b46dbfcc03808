// Stand-in for the Configuration Manager console (the host program is not here): the data a
// step page is opened with, and the page base.
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace Microsoft.ConfigurationManagement.AdminConsole
{
    /// <summary>
    /// What the task sequence editor hands a step page.
    /// </summary>
    public class SmsPageData
    {
        public SmsPageData(ConnectionManagerBase connection, XmlDocument taskSequenceXml, XmlNode step)
        {
            this.Connection = connection;
            this.TaskSequenceXml = taskSequenceXml;
            this.Step = step;
        }

        /// <summary>
        /// The connection to the site.
        /// </summary>
        public ConnectionManagerBase Connection { get; private set; }

        /// <summary>
        /// The task sequence being edited.
        /// </summary>
        public XmlDocument TaskSequenceXml { get; private set; }

        /// <summary>
        /// The step the page edits, or null for a new step.
        /// </summary>
        public XmlNode Step { get; private set; }
    }

    /// <summary>
    /// A page of the task sequence editor; its Title names its tab.
    /// </summary>
    public class SmsPageControl : UserControl
    {
        public SmsPageControl()
        {
            this.Title = "Options";
        }

        public SmsPageControl(SmsPageData pageData)
            : this()
        {
            this.PageData = pageData;
        }

        public SmsPageData PageData { get; private set; }

        public string Title { get; set; }
    }
}
