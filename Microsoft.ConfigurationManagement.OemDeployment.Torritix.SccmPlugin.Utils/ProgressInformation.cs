using System;
using System.Collections.Generic;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// ProgressInformation class that a BackgroundWorker reports as the user state of its progress
    /// </summary>
    public class ProgressInformation
    {
        /// <summary>
        /// ProgressInformation constructor with status, item and percent
        /// </summary>
        public ProgressInformation(String status, String item, int percent)
        {
            Status = status;
            Item = item;
            Percent = percent;
        }

        /// <summary>
        /// ProgressInformation constructor with a line of details
        /// </summary>
        public ProgressInformation(String status, String item, String details, int percent)
            : this(status, item, percent)
        {
            Details = details;
        }

        /// <summary>
        /// ProgressInformation constructor with sections of details
        /// </summary>
        public ProgressInformation(String status, String item, List<DetailsSection> detailsSections, int percent)
            : this(status, item, percent)
        {
            DetailsSections = detailsSections;
        }

        #region PublicProperties
        /// <summary>
        /// What is being done
        /// </summary>
        public String Status { get; private set; }

        /// <summary>
        /// The item it is done to, like a file or package name
        /// </summary>
        public String Item { get; private set; }

        /// <summary>
        /// A line for the details, or null
        /// </summary>
        public String Details { get; private set; }

        /// <summary>
        /// Sections for the details, or null
        /// </summary>
        public List<DetailsSection> DetailsSections { get; private set; }

        /// <summary>
        /// Percent done
        /// </summary>
        public int Percent { get; private set; }
        #endregion
    }

    /// <summary>
    /// DetailsSection class that represents a titled section of the progress details
    /// </summary>
    public class DetailsSection
    {
        #region PublicProperties
        /// <summary>
        /// Title of the section
        /// </summary>
        public String SectionTitle { get; set; }

        /// <summary>
        /// Text of the section
        /// </summary>
        public String SectionContent { get; set; }
        #endregion
    }
}
