/*
 * Edits a task sequence template and its configuration document around the newest package named as
 * the client toolkit. That package is found by scanning every package over the WQL connection and
 * keeping the highest Version. Its source path is then mapped to a local folder to load the
 * error-codes XML. Every ResultCode from that file replaces the ResultCodes contents in both
 * documents, and a separate pass swaps the toolkit package ID recorded in the configuration for
 * the newest one.
 */
using System;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Xml;
using System.Collections.Generic;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.IO;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    class CreateTaskSequenceDialog_ExtensionsUtils
    {

        /// <summary>
        /// Returns the highest-version package whose Name equals PackageName ignoring case, or null
        /// when none matches; the running best is passed second to GetRecent, so on a version tie
        /// the first package found is kept.
        /// </summary>
        IResultObject GetLatestPackage(WqlConnectionManager Connection, string PackageName)
        {
            List<IResultObject> Packages = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.Package);
            IResultObject latest = null;

            foreach (IResultObject package in Packages)
            {
                string currentPkgName = IntegrationKitUtilities.GetROStringProperty(package, "Name");

                if (string.Compare(currentPkgName, PackageName, true) == 0)
                {
                        latest = GetRecent(package, latest);   
                }


            }

            return latest;
        }


        /// <summary>
        /// Treats null as absent, then compares the Version properties part by part numerically, so
        /// 1.10 beats 1.9; equal versions return obj2, and a Version string not in dotted-number
        /// form makes new Version throw.
        /// </summary>
        IResultObject GetRecent(IResultObject obj1, IResultObject obj2)
        {
            if (obj2 == null)
            {
                return obj1;
            }
            if (obj1 == null)
            {
                return obj2;
            }
            Version Version1 = new Version(IntegrationKitUtilities.GetROStringProperty(obj1, "Version"));
            Version Version2 = new Version(IntegrationKitUtilities.GetROStringProperty(obj2, "Version"));

            if (Version1 > Version2)
            {
                return obj1;
            }
            return obj2;
        }


        /// <summary>
        /// Builds the expected local path of the error-codes file inside the package source folder,
        /// or returns an empty string for a null package.
        /// </summary>
        string GetErrorCodesXMLPath(IResultObject package)
        {
            if (package == null)
            {
                return "";
            }
            string InstallationDirectory = IntegrationKitUtilities.GetConfigMgrRegistryStringValue("Identification", "Installation Directory");
            string SiteServer = IntegrationKitUtilities.GetConfigMgrRegistryStringValue("Identification", "Site Server");
            string SiteCode = IntegrationKitUtilities.GetConfigMgrRegistryStringValue("Identification", "Site Code");
            string SMSPath = @"\\" + SiteServer + @"\SMS_" + SiteCode;

            string path = IntegrationKitUtilities.GetROStringProperty(package, "PkgSourcePath");

            // Maps the site share prefix to the local install folder: with server SRV1, site code
            // ABC and install directory C:\SMS, the path \\SRV1\SMS_ABC\Pkg becomes C:\SMS\Pkg.
            // The match is case-sensitive, and any other path passes through unchanged.
            path = path.Replace(SMSPath, InstallationDirectory);

            string file = Path.Combine(path, Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.DellCCTKErrorCodesFileName);
            return file;
        }

        /// <summary>
        /// For each variable, parses the XML held in its content, refills the first ResultCodes
        /// element with deep copies of every source node, and stores the result back as the
        /// variable's text; the same list is returned, changed in place.
        /// </summary>
        XmlNodeList Replace(XmlNodeList xmlSource, XmlNodeList xmlDestination)
        {

            foreach (XmlNode variableNode in xmlDestination)
            {
                XmlElement tempNode;
                tempNode = variableNode.OwnerDocument.CreateElement("Temp");
                string xmlCode ="";
                // With no text content the XML sits as child markup that may have several
                // top-level nodes, so it is wrapped in an A element to give LoadXml a single root;
                // otherwise the text itself is the XML.
                if (string.IsNullOrEmpty(variableNode.InnerText))
                {
                    tempNode.InnerText = variableNode.InnerXml;
                    xmlCode = tempNode.InnerText;
                    xmlCode = "<A>" + xmlCode + "</A>";
                }
                else
                {
                    tempNode.InnerText = variableNode.InnerText;
                    xmlCode = tempNode.InnerText;
                }

                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(xmlCode);

                // The embedded XML must contain a ResultCodes element; with none, node is null and
                // the next line throws.
                XmlNode node = xml.SelectSingleNode("//ResultCodes");


                // Remove the Result code entry

                int cnt = node.ChildNodes.Count;

                // The count is read once because ChildNodes is live and shrinks on each removal;
                // removing index 0 that many times, for example 3 times for 3 children, empties
                // it.
                for (int i = 0; i < cnt; i++)
                {
                    node.RemoveChild(node.ChildNodes[0]);
                }

                for (int i = 0; i < xmlSource.Count; i++)
                {
                    // Nodes from the error-codes document must be imported into this document
                    // before AppendChild accepts them.
                    XmlNode resultCode = node.OwnerDocument.ImportNode(xmlSource[i], true);
                    node.AppendChild(resultCode);
                }

                //Save XML.
                
                System.IO.StringWriter sw = new System.IO.StringWriter();
                XmlTextWriter xw = new XmlTextWriter(sw);
                xml.WriteTo(xw);
                xmlCode = sw.ToString();
                // Assigning InnerText replaces any child markup with one text node, so the
                // variable ends up holding escaped XML text even if it began as elements.
                variableNode.InnerText = xmlCode;


            }
            return xmlDestination;

        }

        /// <summary>
        /// Performs the same refill as Replace but directly on element nodes, so the document that
        /// owns them changes in place.
        /// </summary>
        XmlNodeList ReplaceConfig(XmlNodeList xmlSource, XmlNodeList xmlDestination)
        {

            foreach (XmlNode node in xmlDestination)
            {
                int cnt = node.ChildNodes.Count;

                for (int i = 0; i < cnt; i++)
                {
                    node.RemoveChild(node.ChildNodes[0]);
                }

                for (int i = 0; i < xmlSource.Count; i++)
                {
                    XmlNode resultCode = node.OwnerDocument.ImportNode(xmlSource[i], true);
                    node.AppendChild(resultCode);
                }
            }
            return xmlDestination;
        }


        /// <summary>
        /// Writes the newest toolkit package's ResultCode entries into the Set BIOS Config
        /// variables of the task sequence and into the ResultCodes elements of ConfigXml, changing
        /// both in place. The task sequence comes back unchanged when no toolkit package exists or
        /// its error-codes file fails to load.
        /// </summary>
        public XmlDocument AddResultCodesFromCCTK(WqlConnectionManager Connection, XmlDocument taskSequenceXml, XmlDocument ConfigXml)
        {
            IResultObject ToolKitPkg = GetLatestPackage(Connection, Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.ClientToolKit);
            if (ToolKitPkg != null)
            {

                string pathErrorCodesXml = GetErrorCodesXMLPath(ToolKitPkg);
                if (pathErrorCodesXml == null)
                {
                    return taskSequenceXml;
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                try
                {
                    xmldoc.Load(pathErrorCodesXml);
                }
                catch (Exception)
                {
                    return taskSequenceXml;
                }

                XmlNodeList errorCodesXmlNodeList = xmldoc.SelectNodes("//ResultCode");
                XmlNodeList tsXmlNodeList = taskSequenceXml.SelectNodes("//step[contains(@name,'Set BIOS Config')]/defaultVarList/variable[@name='DellClientClientActions']");

                XmlNodeList ConfigXmlNodeList = ConfigXml.SelectNodes("//ResultCodes");

                tsXmlNodeList = Replace(errorCodesXmlNodeList, tsXmlNodeList);
                ConfigXmlNodeList = ReplaceConfig(errorCodesXmlNodeList, ConfigXmlNodeList);
                

                return taskSequenceXml;
            }

            return taskSequenceXml;
        }
        /// <summary>
        /// Acts on the first Package entry titled as the toolkit. Every occurrence of its ID in the
        /// serialized task sequence, attributes and text alike, becomes the newest toolkit package
        /// ID, and the document is then reloaded. It stays unchanged when no toolkit package exists.
        /// </summary>
        public XmlDocument FixCCTKPackageReference(WqlConnectionManager Connection, XmlDocument taskSequenceXml, XmlDocument configXml)
        {
            XmlNodeList pkgNodeList = IntegrationKitUtilities.GetXmlNodeList(configXml, "//CustomRebootOptions/PackageIdReplacement/Package");
            foreach (XmlNode node in pkgNodeList)
            {
                string pkgId = IntegrationKitUtilities.GetXmlAttribute(node, "ID");
                string pkgTitle = IntegrationKitUtilities.GetXmlAttribute(node, "Title");
                if (string.Compare(Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.ClientToolKit, pkgTitle, true) == 0)
                {
                    string taskSequenceXmlData = taskSequenceXml.OuterXml;
                    IResultObject pkg = GetLatestPackage(Connection, Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.ClientToolKit);
                    if (pkg == null)
                    {
                        return taskSequenceXml;
                    }
                    string pkgIdLatest = IntegrationKitUtilities.GetROStringProperty(pkg, "PackageID");

                    taskSequenceXmlData = taskSequenceXmlData.Replace(pkgId, pkgIdLatest);

                    taskSequenceXml.RemoveAll();
                    // Reloading into the same XmlDocument object lets callers holding this
                    // reference see the new content.
                    taskSequenceXml.LoadXml(taskSequenceXmlData);
                    return taskSequenceXml;
                }
            }
            return taskSequenceXml;
        }

        
    }


    
}
