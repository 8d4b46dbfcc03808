using System;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// CabDriverInformation class that represents one OS node of a CAB file's manifest
    /// </summary>
    public class CabDriverInformation
    {
        #region PublicProperties
        /// <summary>
        /// OS type like winpe
        /// </summary>
        public String OSType { get; set; }

        /// <summary>
        /// OS name
        /// </summary>
        public String OSName { get; set; }

        /// <summary>
        /// OS version, major and minor
        /// </summary>
        public Version OSVersion { get; set; }

        /// <summary>
        /// Architecture like x86 or x64
        /// </summary>
        public String Architecture { get; set; }
        #endregion
    }
}
