// Stand-in for the integration kit's IntegrationKitUtilities: a small working replacement with
// only the members this project calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Helpers for XML nodes, controls, the site's packages and ConfigMgr's registry values.
    /// </summary>
    public class IntegrationKitUtilities
    {
        /// <summary>
        /// The kinds of package, each a class of the site.
        /// </summary>
        public enum PackageType
        {
            Package,
            DriverPackage,
            BootImage
        }

        private static readonly string[] PackageClassNames = { "SMS_Package", "SMS_DriverPackage", "SMS_BootImagePackage" };

        #region XML and controls

        /// <summary>
        /// Value of the node's attribute, or null when the node or the attribute is missing.
        /// </summary>
        public static string GetXmlAttribute(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null || node.Attributes[attributeName] == null)
            {
                return null;
            }
            return node.Attributes[attributeName].Value;
        }

        /// <summary>
        /// Text of the combo box's selected item, or null when nothing is selected.
        /// </summary>
        public static string GetComboBoxControlValue(ComboBox comboBox)
        {
            return comboBox.SelectedItem == null ? null : comboBox.SelectedItem.ToString();
        }

        /// <summary>
        /// Text of the first node the XPath selects under the node, or null when there is none.
        /// </summary>
        public static string GetXmlNodeValue(XmlNode node, string xpath)
        {
            XmlNode selected = node.SelectSingleNode(xpath);
            return selected == null ? null : selected.InnerText;
        }

        /// <summary>
        /// The nodes the XPath selects in the document.
        /// </summary>
        public static XmlNodeList GetXmlNodeList(XmlDocument document, string xpath)
        {
            return document.SelectNodes(xpath);
        }

        #endregion

        #region Site and registry

        /// <summary>
        /// A property of a site object as text.
        /// </summary>
        public static string GetROStringProperty(IResultObject resultObject, string propertyName)
        {
            return resultObject[propertyName].StringValue;
        }

        /// <summary>
        /// Every package of the kind in the site.
        /// </summary>
        public static List<IResultObject> GetAllPackagesByType(WqlConnectionManager connection, PackageType packageType)
        {
            return connection.GetInstances(PackageClassNames[(int)packageType]);
        }

        /// <summary>
        /// The first package of the kind with the name, compared without case, and the version,
        /// or null.
        /// </summary>
        public static IResultObject GetPackageByName(WqlConnectionManager connection, string name, PackageType packageType, string version)
        {
            foreach (IResultObject package in GetAllPackagesByType(connection, packageType))
            {
                if (string.Equals(package["Name"].StringValue, name, StringComparison.OrdinalIgnoreCase) && package["Version"].StringValue == version)
                {
                    return package;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the package that GetPackageByName finds; false when there is none.
        /// </summary>
        public bool DeletePackage(WqlConnectionManager connection, string name, PackageType packageType, string version)
        {
            IResultObject package = GetPackageByName(connection, name, packageType, version);
            if (package == null)
            {
                return false;
            }
            package.Delete();
            return true;
        }

        /// <summary>
        /// A value of ConfigMgr's key HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\SMS\keyName, or
        /// null.
        /// </summary>
        public static string GetConfigMgrRegistryStringValue(string keyName, string valueName)
        {
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\SMS\" + keyName, valueName, null) as string;
        }

        #endregion
    }
}
