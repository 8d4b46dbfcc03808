// Stand-in for the integration kit's SccmObjectInstaller: a small working replacement with only
// the members this project calls.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Creates and changes objects in the site from their XML description.
    /// </summary>
    public class SccmObjectInstaller
    {
        public enum InstallerReturnValue
        {
            Success,
            Failure
        }

        public SccmObjectInstaller(WqlConnectionManager connection)
        {
            this.Connection = connection;
        }

        public WqlConnectionManager Connection { get; private set; }

        /// <summary>
        /// Injects the drivers of a BootImagePackage_InjectChanges node into the boot image named
        /// by its PackageToModify: their source paths are recorded in the image's
        /// ReferencedDrivers, separated by ';'. Fails when the image or a driver file is missing.
        /// </summary>
        public InstallerReturnValue ProcessBootImageInjection(XmlNode injectChangesNode)
        {
            string name = IntegrationKitUtilities.GetXmlNodeValue(injectChangesNode, "PackageToModify");
            IResultObject bootImage = Connection.GetInstances("SMS_BootImagePackage").Find(image => image["Name"].StringValue == name);
            if (bootImage == null)
            {
                return InstallerReturnValue.Failure;
            }

            List<string> drivers = new List<string>();
            foreach (XmlNode driver in injectChangesNode.SelectNodes("ImportDrivers/ImportDriver"))
            {
                string sourcePath = IntegrationKitUtilities.GetXmlNodeValue(driver, "DriverSourcePath");
                if (!File.Exists(sourcePath))
                {
                    return InstallerReturnValue.Failure;
                }
                drivers.Add(sourcePath);
            }
            bootImage["ReferencedDrivers"].StringValue = string.Join(";", drivers);
            bootImage.Put();
            return InstallerReturnValue.Success;
        }
    }
}
