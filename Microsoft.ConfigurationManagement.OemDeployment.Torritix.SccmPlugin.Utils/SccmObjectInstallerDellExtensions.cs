using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// Creates the objects that CabUtils and BootImageUtils describe in XML in the site: folders,
    /// driver packages, drivers with their categories, and boot images made from an existing WIM
    /// </summary>
    public class SccmObjectInstallerDellExtensions : SccmObjectInstaller
    {
        #region Class Variables

        private const string DriverImportLogFileName = "DellDriverImport.log";

        /// <summary>
        /// Driver packages created through this instance, by the ID of their XML node, so that the
        /// driver nodes that name that ID can be added to them.
        /// </summary>
        private readonly Dictionary<string, IResultObject> _CreatedDriverPackages = new Dictionary<string, IResultObject>();

        #endregion Class Variables

        #region Constructor

        public SccmObjectInstallerDellExtensions(WqlConnectionManager connection)
            : base(connection)
        {
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Creates what a Folders, DriverPackage or Driver node describes. A driver fails when its
        /// package was not created through this instance.
        /// </summary>
        /// <param name="importXmlNode"></param>
        /// <returns></returns>
        public InstallerReturnValue ProcessDellDriverPackageImportXmlNode(XmlNode importXmlNode)
        {
            try
            {
                switch (importXmlNode.Name)
                {
                    case "Folders":
                        foreach (XmlNode folderNode in importXmlNode.SelectNodes("Folder"))
                        {
                            GetOrCreateObject("SMS_ObjectContainerNode",
                                              IntegrationKitUtilities.GetXmlNodeValue(folderNode, "Name"),
                                              IntegrationKitUtilities.GetXmlNodeValue(folderNode, "ObjectType"));
                        }
                        return InstallerReturnValue.Success;
                    case "DriverPackage":
                        CreateDriverPackage(importXmlNode);
                        return InstallerReturnValue.Success;
                    case "Driver":
                        return CreateDriver(importXmlNode);
                }
                WriteDriverImportLog("ProcessDellDriverPackageImportXmlNode :: Unknown node: " + importXmlNode.Name + "\n");
            }
            catch (Exception e)
            {
                WriteDriverImportLog("ProcessDellDriverPackageImportXmlNode :: " + e.Message + "\n");
            }
            return InstallerReturnValue.Failure;
        }

        /// <summary>
        /// Appends the text to the driver import log in the temp folder.
        /// </summary>
        /// <param name="text"></param>
        public void WriteDriverImportLog(string text)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), DriverImportLogFileName), text);
        }

        /// <summary>
        /// Returns the WIM file of the source boot image, named by the node's PkgSourcePath.
        /// </summary>
        /// <param name="bootImagePackageNode">BootImagePackage node</param>
        /// <returns></returns>
        public FileInfo GetExistingBootWim(XmlNode bootImagePackageNode)
        {
            FileInfo existingWim = new FileInfo(IntegrationKitUtilities.GetXmlNodeValue(bootImagePackageNode, "PkgSourcePath"));
            if (!existingWim.Exists)
            {
                throw new FileNotFoundException("Boot image WIM not found: " + existingWim.FullName);
            }
            return existingWim;
        }

        /// <summary>
        /// Copies the existing WIM to the node's ImageImportPath under the site share and creates
        /// the boot image package from the node, its architecture as the site's code.
        /// </summary>
        /// <param name="bootImagePackageNode">BootImagePackage node</param>
        /// <param name="existingWim"></param>
        public void CreateBootWim(XmlNode bootImagePackageNode, FileInfo existingWim)
        {
            string newWim = GetSitePath(bootImagePackageNode.SelectSingleNode("ImageImportPath"));
            new FileInfo(newWim).Directory.Create();
            existingWim.CopyTo(newWim, true);

            IResultObject bootImage = Connection.CreateInstance("SMS_BootImagePackage");
            foreach (string property in new string[] { "Name", "Description", "Version", "EnableLabShell", "MinOsVersion" })
            {
                bootImage[property].StringValue = IntegrationKitUtilities.GetXmlNodeValue(bootImagePackageNode, property);
            }
            bootImage["Architecture"].StringValue = IntegrationKitUtilities.GetXmlNodeValue(bootImagePackageNode, "Architecture") == "x64" ? "9" : "0";
            bootImage["PkgSourcePath"].StringValue = newWim;
            bootImage["ImagePath"].StringValue = newWim;
            bootImage.Put();
        }

        #endregion Public methods

        #region Private Methods.

        private void CreateDriverPackage(XmlNode driverPackageNode)
        {
            IResultObject driverPackage = Connection.CreateInstance("SMS_DriverPackage");
            foreach (string property in new string[] { "Name", "Manufacturer", "Description", "Version" })
            {
                driverPackage[property].StringValue = IntegrationKitUtilities.GetXmlNodeValue(driverPackageNode, property);
            }
            driverPackage["PkgSourcePath"].StringValue = GetSitePath(driverPackageNode.SelectSingleNode("PkgSourcePath"));
            driverPackage["FolderID"].StringValue = GetFolderID(driverPackageNode, "DriverPackage");
            driverPackage.Put();
            _CreatedDriverPackages[IntegrationKitUtilities.GetXmlAttribute(driverPackageNode, "ID")] = driverPackage;
        }

        /// <summary>
        /// Creates the driver, or takes the one the site has for the same file, and gives it the
        /// node's categories, package and folder.
        /// </summary>
        private InstallerReturnValue CreateDriver(XmlNode driverNode)
        {
            XmlNode fileNode = driverNode.SelectSingleNode("INFFile|OEMFile");
            string driverPath = IntegrationKitUtilities.GetXmlNodeValue(driverNode, "DriverPath");
            IResultObject driverPackage;
            if (!_CreatedDriverPackages.TryGetValue(IntegrationKitUtilities.GetXmlAttribute(driverNode.SelectSingleNode("DriverPackage"), "PackageID"), out driverPackage))
            {
                WriteDriverImportLog("CreateDriver :: Driver package not created: " + fileNode.InnerText + "\n");
                return InstallerReturnValue.Failure;
            }

            IResultObject driver = Connection.GetInstances("SMS_Driver").Find(
                found => found["ContentSourcePath"].StringValue == driverPath && found[fileNode.Name].StringValue == fileNode.InnerText);
            if (driver == null)
            {
                driver = Connection.CreateInstance("SMS_Driver");
                driver["ContentSourcePath"].StringValue = driverPath;
                driver[fileNode.Name].StringValue = fileNode.InnerText;
            }

            List<string> categoryIDs = new List<string>();
            foreach (XmlNode categoryNode in driverNode.SelectNodes("Category"))
            {
                categoryIDs.Add(GetOrCreateObject("SMS_CategoryInstance", IntegrationKitUtilities.GetXmlAttribute(categoryNode, "CategoryName"), null)["ID"].StringValue);
            }
            driver["CategoryIDs"].StringValue = string.Join(";", categoryIDs);
            driver["DriverPackageID"].StringValue = driverPackage["PackageID"].StringValue;
            driver["FolderID"].StringValue = GetFolderID(driverNode, "Driver");
            driver.Put();
            return InstallerReturnValue.Success;
        }

        /// <summary>
        /// ID of the folder that the node's Folder element names, created when the site has none.
        /// </summary>
        private string GetFolderID(XmlNode objectNode, string objectType)
        {
            string folderName = IntegrationKitUtilities.GetXmlAttribute(objectNode.SelectSingleNode("Folder"), "FolderName");
            return GetOrCreateObject("SMS_ObjectContainerNode", folderName, objectType)["ID"].StringValue;
        }

        /// <summary>
        /// The site's object of the class with the name and, when given, the object type; created
        /// when there is none.
        /// </summary>
        private IResultObject GetOrCreateObject(string className, string name, string objectType)
        {
            IResultObject found = Connection.GetInstances(className).Find(
                instance => instance["Name"].StringValue == name && instance["ObjectType"].StringValue == objectType);
            if (found == null)
            {
                found = Connection.CreateInstance(className);
                found["Name"].StringValue = name;
                if (objectType != null)
                {
                    found["ObjectType"].StringValue = objectType;
                }
                found.Put();
            }
            return found;
        }

        /// <summary>
        /// The path a path node gives: under the site share when IsRelative is true.
        /// </summary>
        private string GetSitePath(XmlNode pathNode)
        {
            if (IntegrationKitUtilities.GetXmlAttribute(pathNode, "IsRelative") != "true")
            {
                return pathNode.InnerText;
            }
            return @"\\" + Connection.NamedValueDictionary["ServerName"] + @"\SMS_" + Connection.NamedValueDictionary["ConnectedSiteCode"] + @"\" + pathNode.InnerText;
        }

        #endregion Private Methods.
    }
}
