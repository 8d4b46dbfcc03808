using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CabinetFile;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// CabInformation class that represents CAB file
    /// It has Name, Platform and Version information along with a List of CabDriverInformation
    /// </summary>
    public class CabInformation
    {

        /// <summary>
        /// CabInformation constructor with filename
        /// </summary>
        /// <param name="cabFileName"></param>
        public CabInformation(String cabFileName)
        {
            FileName = cabFileName;
        }

        #region PublicProperties
        /// <summary>
        /// Extracted path information property
        /// </summary>
        public String ExtractedPath
        {
            get { return _ExtractedPath; }
            set { _ExtractedPath = value; }
        }
        /// <summary>
        /// CabFileName property
        /// </summary>
        public String FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// Name of the CAB file
        /// </summary>
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Platform like Win7
        /// </summary>
        public String Platform
        {
            get { return _Platform; }
            set { _Platform = value; }
        }

        /// <summary>
        /// Version of the Cab file
        /// </summary>
        public String Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// Manifest XmlDocument property
        /// </summary>
        public XmlDocument ManifestXmlDocument
        {
            get { return _ManifestXmlDocument; }
            set { _ManifestXmlDocument = value; }
        }

        /// <summary>
        /// CabDriverInformation list property
        /// </summary>
        public List<CabDriverInformation> CabDriverInformationList
        {
            get { return _CabDriverInformationList; }
            set { _CabDriverInformationList = value; }
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Get a CabDriverInformation for a given BootImage
        /// </summary>
        /// <param name="bootImage"></param>
        /// <returns></returns>
        public CabDriverInformation GetCabDriverInformation(BootImage bootImage)
        {
            // Returns the first entry that passes both tests, so the order of the list decides
            // which entry wins. Throws if CabDriverInformationList was never set.
            foreach (CabDriverInformation cabDriverInformation in CabDriverInformationList)
            {
                if ((bootImage.Architecture.Equals(cabDriverInformation.Architecture, StringComparison.InvariantCultureIgnoreCase))
                    && (bootImage.OSVersion.Major == cabDriverInformation.OSVersion.Major)
                    )
                {
                    return cabDriverInformation;
                }
            }
            return null;
        }
        /// <summary>
        /// Checks if a given BootImage is supported by this driver cab
        /// </summary>
        /// <param name="bootImage"></param>
        /// <returns></returns>
        public bool IsBootImageSupported(BootImage bootImage)
        {
            return (GetCabDriverInformation(bootImage) != null);
        }

        /// <summary>
        /// Returns list of string array of size two whose 0th element is driver file name and 1th element is version 
        /// </summary>
        /// <param name="bootImage"></param>
        /// <returns>List<String[]></string></returns>
        public List<String[]> GetInfFileInformation(BootImage bootImage)
        {
            // Each entry is { file name, VendorVersion of the parent Release }. The file name is
            // only the part of SrcPath after the last directory separator.
            List<String[]> fileInformationList = new List<string[]>();
            // XPath to query the OS element with Architecture attribute as InnerText of the Platform parameter
            XmlNodeList PackageXmlNodeList = ManifestXmlDocument.SelectNodes("/Catalog/System/OS[@Arch=\"" + bootImage.Architecture + "\"]/Release/Package[contains(@SrcPath,\"inf\")]");
            XmlNode releaseXmlNode = null;
            foreach (XmlNode packageXmlNode in PackageXmlNodeList)
            {
                releaseXmlNode = packageXmlNode.ParentNode;
                // Throws if a matched Package has no SrcPath attribute or its Release has no
                // VendorVersion attribute.
                fileInformationList.Add(new String[] { Path.GetFileName(packageXmlNode.Attributes["SrcPath"].Value), releaseXmlNode.Attributes["VendorVersion"].Value });
            }
            return fileInformationList;
        }
        /// <summary>
        /// True as soon as any entry has OS major version 5. An empty list gives false.
        /// </summary>
        public bool ContainsWinXPDrivers()
        {
            foreach (CabDriverInformation cabDriverInformation in CabDriverInformationList)
            {
                if (cabDriverInformation.OSVersion.Major == 5)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        #region PrivateData
        private String _ExtractedPath = String.Empty;

        private String _FileName = String.Empty;

        private String _Name = String.Empty;

        private String _Platform = String.Empty;

        private String _Version = String.Empty;

        private XmlDocument _ManifestXmlDocument;

        private List<CabDriverInformation> _CabDriverInformationList;
        #endregion
    }

}
