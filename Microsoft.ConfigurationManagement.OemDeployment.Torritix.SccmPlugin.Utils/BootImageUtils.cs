/*
 * Reads boot image packages from a Configuration Manager site through the shared WQL connection,
 * builds new boot images from an extracted driver CAB, and injects the CAB's INF drivers into
 * them. CreateBootImage drives the work: it extracts the CAB once to the site share, then for each
 * image builds the package XML, creates the WIM, re-reads the new package, injects drivers and
 * reports a summary through the BackgroundWorker. CreateBootImagePackageXml renames the BootImage
 * object to its generated name, and the later steps look the package up by that name, so they must
 * run after it. Driver versions are written into and read back from the package description as a
 * comma list after " Version:".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using CabinetFile;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Security;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// Class to provide utility functions on BootImage objects
    /// </summary>
    public class BootImageUtils
    {
        /// <summary>
        /// Constructor to instantiate the WQLConnectionManager
        /// </summary>
        /// <param name="Connection"></param>
        public BootImageUtils(WqlConnectionManager Connection)
        {
            // Kept in the public Connection field; every site query and installer object in this
            // class is built from it.
            this.Connection = Connection;
        }

        /// <summary>
        /// Build BootImage Description to suffix version information if not already found
        /// </summary>
        /// <param name="currentDescription"></param>
        /// <param name="cabVersion"></param>
        /// <returns>string</returns>
        public string GetBootImageDescription(string currentDescription, string cabVersion)
        {
            // Blank lines are dropped by RemoveEmptyEntries, so the rebuilt text has none. For
            // example, "Image\r\n\r\nDrivers Version: A01" with cabVersion "A02" becomes
            // "Image\r\nDrivers Version: A01,A02". A null description throws here.
            String[] lines = currentDescription.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            string line = String.Empty;
            bool versionFound = false;

            StringBuilder sb = new StringBuilder(String.Empty);
            foreach (string l in lines)
            {
                line = l;
                if (!versionFound)
                {
                    // The pattern needs a space before "Version:", so a line that starts with
                    // "Version:" is not matched and gets no suffix. Only the first matching line
                    // is extended.
                    Regex regexObj = new Regex(@".* Version:(?<version>.*)$", RegexOptions.Compiled);
                    Match matchResults = regexObj.Match(line);
                    if (matchResults.Success)
                    {
                        versionFound = true;
                        line += "," + cabVersion;
                    }
                }
                // The newline goes only between lines, so nothing leads or trails the result.
                sb.Append((sb.Length > 0 ? Environment.NewLine : "") + line);
            }
            if (!versionFound)
            {
                // When no line carried a version, a new labelled line is added so the description
                // parser finds it later. An empty description gives just that line, with no
                // leading newline.
                sb.Append((sb.Length > 0 ? Environment.NewLine : "") + "Contains Dell Drivers Version: " + cabVersion);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Get all BootImages in the site after populating the bootImages collection.
        /// Returns a list of boot image names that could not be added
        /// </summary>
        /// <param name="bootImages"></param>
        /// <returns></returns>
        public List<String> GetBootImages(List<BootImage> bootImages)
        {
            // With includeAll false, images that fail while being read are left out of bootImages
            // and their names are returned.
            return GetBootImages(bootImages, false);
        }

        /// <summary>
        /// Get all BootImages in the site after populating the bootImages collection.
        /// If includeAll is true, then resultobject is also included even if the CabDriversInformation is not matching
        /// Returns a list of boot image names if the includeAll is false other wise returns an empty list
        /// </summary>
        /// <param name="bootImages"></param>
        /// <param name="includeAll"></param>
        /// <returns></returns>
        public List<String> GetBootImages(List<BootImage> bootImages, bool includeAll)
        {
            // Images that fail while being read are either skipped and reported by name, or still
            // added when their object was built, depending on includeAll.
            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(Connection);
            // All boot image packages on the site, whatever their source.
            List<IResultObject> imageList = IntegrationKitUtilities.GetAllPackagesByType(sccmObjectInstaller.Connection, IntegrationKitUtilities.PackageType.BootImage);
            BootImage bootImage = null;
            String bootImageName = String.Empty;

            List<String> failedBootImageList = new List<string>();
            foreach (IResultObject resultobject in imageList)
            {
                try
                {
                    bootImageName = String.Empty;
                    bootImage = null;
                    // bootImageName and bootImage are reset first so a failure on the Name lookup
                    // records an empty name, and not the previous image's name or object.
                    bootImageName = resultobject["Name"].StringValue;
                    bootImage = new BootImage(bootImageName, resultobject.Properties["Architecture"].StringValue);

                    bootImage.PackageID = resultobject["PackageID"].StringValue;
                    bootImage.PkgSourcePath = resultobject["PkgSourcePath"].StringValue;
                    // SourcePkgSourcePath keeps the path as read. RefreshBootImage later updates
                    // only PkgSourcePath, so the work summary can show both the source and the
                    // created paths.
                    bootImage.SourcePkgSourcePath = bootImage.PkgSourcePath;
                    bootImage.SourceOSVersion = resultobject["Version"].StringValue;
                    bootImage.Description = resultobject["Description"].StringValue;
                    // A null description throws inside the Split and is handled by the catch below
                    // like any other read failure.
                    bootImage.DellDriverVersionList = _GetDellDriverVersionList(bootImage.Description);

                    // System.Version throws on a malformed string such as "". This is the last
                    // read, so with includeAll true the image is still added with every other
                    // field set.
                    bootImage.OSVersion = new System.Version(resultobject["Version"].StringValue);
                    // Reached only when every field was read without an exception.
                    bootImages.Add(bootImage);
                }
                catch (Exception)
                {
                    if (includeAll)
                    {
                        // Adds the object built for this image when a later field failed. If
                        // construction failed, there is none and the image is left out.
                        if (bootImage != null)
                        {
                            bootImages.Add(bootImage);
                        }
                    }
                    else
                    {
                        // The name is empty if the Name lookup itself failed.
                        failedBootImageList.Add(bootImageName);
                    }
                }
            }

            // Always empty when includeAll is true, because the failure branch then adds nothing
            // to this list.
            return failedBootImageList;

        }

        /// <summary>
        /// Get a abstracted bootimagelist populating SourceName from the old bootimagelist
        /// </summary>
        /// <param name="bootImageList"></param>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public List<BootImage> GetBootImagesToRecreate(List<BootImage> bootImageList, CabInformation cabInformation)
        {
            // Loaded with includeAll true, so images with a partly unreadable record can still be
            // matched by name.
            List<BootImage> abstractedBootImageList = new List<BootImage>();
            GetBootImages(abstractedBootImageList, true);
            
            List<BootImage> returnedBootImageList = new List<BootImage>();

            String computedBootImageName;
            Hashtable itemsAdded = new Hashtable();
            foreach (BootImage bootImage in bootImageList)
            {
                // The name this image's recreated copy would carry; site images whose SourceName
                // equals it, ignoring case, are the ones returned.
                computedBootImageName = GenerateBootImageName(bootImage, cabInformation);
                foreach (BootImage abstractedBootImage in abstractedBootImageList)
                {
                    // The Hashtable keeps each computed name to a single result. If two site
                    // images share a matching SourceName, or two inputs map to the same name, only
                    // the first match is returned.
                    if ((abstractedBootImage.SourceName.Equals(computedBootImageName, StringComparison.InvariantCultureIgnoreCase)) &&
                        (!itemsAdded.ContainsKey(computedBootImageName))
                    )
                    {
                        // The returned objects come from the fresh site listing, not from the
                        // bootImageList passed in.
                        returnedBootImageList.Add(abstractedBootImage);
                        itemsAdded.Add(computedBootImageName, computedBootImageName);
                    }
                }
            }
            return returnedBootImageList;
        }

        /// <summary>
        /// Generate boot image name using bootimage and cab information
        /// </summary>
        /// <param name="bootImage"></param>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public string GenerateBootImageName(BootImage bootImage, CabInformation cabInformation)
        {
            // OS 6.1 puts "Win7PE" in place of "WinPE" in the prefix, 6.0 puts "VistaPE", and any
            // other version keeps "WinPE". For example, OSVersion 6.1.7600, CAB version "A05" and
            // architecture "x64" give the prefix with Win7PE, then " (A05) x64".
            if ((bootImage.OSVersion.Major == 6) && (bootImage.OSVersion.Minor == 1))
            {
                return (DellWinPEPrefix.Replace("WinPE", "Win7PE") + " (" + cabInformation.Version + ") " + bootImage.Architecture);
            }
            else if ((bootImage.OSVersion.Major == 6) && (bootImage.OSVersion.Minor == 0))
            {
                return (DellWinPEPrefix.Replace("WinPE", "VistaPE") + " (" + cabInformation.Version + ") " + bootImage.Architecture);
            }
            else
            {
                return (DellWinPEPrefix.Replace("WinPE", "WinPE") + " (" + cabInformation.Version + ") " + bootImage.Architecture);
            }
        }

        /// <summary>
        /// Deletes the given Boot Image
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="bootImageList"></param>
        public void DeleteBootImages(SccmObjectInstallerDellExtensions sccmObjectInstaller, List<BootImage> bootImageList)
        {
            IntegrationKitUtilities integrationKitUtilities = new IntegrationKitUtilities();
            foreach (BootImage bootImage in bootImageList)
            {
                // Packages are matched by SourceName and SourceOSVersion. The first failure
                // throws, so images already deleted stay deleted and later ones are not tried.
                if (!integrationKitUtilities.DeletePackage(sccmObjectInstaller.Connection, bootImage.SourceName, IntegrationKitUtilities.PackageType.BootImage, bootImage.SourceOSVersion))
                {
                    throw (new Exception("Failed to delete Boot Image: " + bootImage.SourceName + "[" + bootImage.PackageID + "]."));
                }
            }
        }

        /// <summary>
        /// Refresh the passed boot image object from ConfigMgr database
        /// </summary>
        /// <param name="bootImage"></param>
        public void RefreshBootImage(BootImage bootImage)
        {
            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(Connection);
            // The lookup uses Name and OSVersion. Inside CreateBootImage, Name has already been
            // replaced by the generated name, so this reads the newly created package rather than
            // the source.
            IResultObject sourceResultObject = IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, bootImage.Name, IntegrationKitUtilities.PackageType.BootImage, bootImage.OSVersion.ToString());

            if (sourceResultObject == null)
            {
                // When no package matches, the object is left exactly as it was, without any
                // error.
                return;
            }

            // The site record stores an architecture code, so it is converted through
            // SetArchitectureUsingCode and not assigned directly.
            bootImage.SetArchitectureUsingCode(sourceResultObject.Properties["Architecture"].StringValue);
            bootImage.PackageID = sourceResultObject["PackageID"].StringValue;
            bootImage.PkgSourcePath = sourceResultObject["PkgSourcePath"].StringValue;
            bootImage.SourceOSVersion = sourceResultObject["Version"].StringValue;
            bootImage.Description = sourceResultObject["Description"].StringValue;
            bootImage.DellDriverVersionList = _GetDellDriverVersionList(bootImage.Description);
            bootImage.OSVersion = new System.Version(sourceResultObject["Version"].StringValue);
        }

        /// <summary>
        /// Checks if the application is used as adminui application
        /// </summary>
        /// <returns></returns>
        public bool isAdminUI()
        {
            // Returns false in every case, so CreateBootImagePackageXml always sets RelativeTo to
            // "SiteUncShare".
            return (false);
        }

        /// <summary>
        /// Create BootImagePackage XML document using the BootImage and CabInformation
        /// </summary>
        /// <param name="bootImage"></param>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public XmlDocument CreateBootImagePackageXml(BootImage bootImage, CabInformation cabInformation)
        {
            String bootImageXml = _BootImageXmlTemplate;

            // The path in ImageImportPath is resolved against this root.
            String RelativeTo = (isAdminUI() ? "AdminUILocalInstallDir" : "SiteUncShare") ;

            // Returns null when the CAB has no entry with the image's architecture and OS major
            // version; the dereferences below then throw. Callers need an image for which
            // IsBootImageSupported is true.
            CabDriverInformation cabDriverInformation = cabInformation.GetCabDriverInformation(bootImage);
            String packageDescription = GetBootImageDescription(bootImage.Description, cabInformation.Version);
            // Overwrites the object's name with the generated one. The steps after this one, and
            // RefreshBootImage, depend on the new value, while SourceName keeps the original.
            bootImage.Name = GenerateBootImageName(bootImage, cabInformation);
            // SecurityElement.Escape turns characters such as '<' and '&' into entities so they
            // can sit inside element text.
            bootImageXml = bootImageXml.Replace("%NAME%", SecurityElement.Escape(bootImage.Name));
            bootImageXml = bootImageXml.Replace("%DESCRIPTION%", SecurityElement.Escape(packageDescription));
            bootImageXml = bootImageXml.Replace("%DRIVER_VERSION%", cabInformation.Version);
            bootImageXml = bootImageXml.Replace("%ARCHITECTURE%", bootImage.Architecture);
            // The driver source path is the CAB entry's OS name and architecture joined by the
            // directory separator; CreateInjectChangesNode later resolves it against the
            // extraction folder.
            bootImageXml = bootImageXml.Replace("%DRIVER_PACKAGE_SOURCE_PATH%", cabDriverInformation.OSName + System.IO.Path.DirectorySeparatorChar + cabDriverInformation.Architecture).Replace("%RELATIVETO%", RelativeTo);
            // A relative path under the boot image folder. For architecture "x64" it is <boot
            // image folder>\x64\OEM_BOOT_IMAGE_x64.wim.
            bootImage.PkgPath = DellBootImagePath + System.IO.Path.DirectorySeparatorChar + bootImage.Architecture + System.IO.Path.DirectorySeparatorChar + "OEM_BOOT_IMAGE_" + bootImage.Architecture + ".wim";
            bootImageXml = bootImageXml.Replace("%BOOT_IMAGE_VERSION%", bootImage.OSVersion.ToString());
            // The major version of the CAB entry's OS is raised by 4 and its minor is kept. A
            // driver OS version of 6.1 gives "10.1".
            bootImageXml = bootImageXml.Replace("%MIN_OS_VERSION%", (new System.Version(cabDriverInformation.OSVersion.Major + 4, cabDriverInformation.OSVersion.Minor).ToString()));
            bootImageXml = bootImageXml.Replace("%NEW_BOOT_IMAGE_PATH%", bootImage.PkgPath);
            // The template marks this path with IsRelative="false".
            bootImageXml = bootImageXml.Replace("%BOOT_IMAGE_PACKAGE_SOURCE_PATH%", SecurityElement.Escape(bootImage.PkgSourcePath));

            // LoadXml throws an XmlException if the filled template is not well-formed.
            XmlDocument document = new XmlDocument();
            // The name, description and source path are escaped above, so a '<' or '&' in them
            // reads back as it was.
            document.LoadXml(bootImageXml);

            return document;
        }

        /// <summary>
        /// Create BootImagePackageInjectChanges XmlNode to be used in ProcessBootImageInjection() function of the sccmObjectInstaller
        /// </summary>
        /// <param name="bootImagePackageXml"></param>
        /// <returns></returns>
        public XmlNode CreateInjectChangesNode(XmlDocument bootImagePackageXml, BootImage bootImage, CabInformation cabInformation)
        {
            StringBuilder sb = new StringBuilder("");

            // One DriverCab element per package XML, because that is what the template produces.
            XmlNodeList xmlNodeList = bootImagePackageXml.SelectNodes("/WinPEImage/DriverCab");
            String packagePath;
            string[] files;
            foreach (XmlNode node in xmlNodeList)
            {
                // The relative PackageSourcePath is resolved under the CAB's extraction folder.
                // Path.Combine returns the second part unchanged if it is rooted.
                packagePath = Path.Combine(cabInformation.ExtractedPath, IntegrationKitUtilities.GetXmlAttribute(node, "PackageSourcePath"));
                // Searches every subfolder; a missing folder makes GetFiles throw
                // DirectoryNotFoundException.
                files = System.IO.Directory.GetFiles(
                    packagePath,
                    "*.inf",
                    System.IO.SearchOption.AllDirectories);
                for (int counter = 0; counter < files.Length; counter++)
                {
                    // Each INF file becomes one ImportDriver element, with its full path escaped
                    // for element text.
                    sb.Append(_ImportDriverXmlTemplate.Replace("%DRIVER_SOURCE_PATH%", SecurityElement.Escape(files[counter])));
                }
            }

            XmlNode nameNode = bootImagePackageXml.SelectSingleNode("/WinPEImage/BootImagePackage/Name");
            // InnerText returns the name already unescaped, which is why it is escaped again
            // before it goes back into XML.
            String imageName = nameNode.InnerText;
            String result = _BootImagePackageInjectChangesXmlTemplate.Replace("%NAME%", SecurityElement.Escape(imageName));
            result = result.Replace("%IMPORT_DRIVERS%", sb.ToString());
            // The fragment is created by the package document, so the returned node belongs to
            // that document.
            XmlDocumentFragment fragment = bootImagePackageXml.CreateDocumentFragment();
            fragment.InnerXml = result;
            XmlDocument checkValidXml = new XmlDocument();
            // Parses the same text as a standalone document, so malformed or multi-root text
            // throws an XmlException here.
            checkValidXml.LoadXml(result);
            // The template begins directly with its root element, so FirstChild is the
            // BootImagePackage_InjectChanges element.
            return fragment.FirstChild;
        }

        /// <summary>
        /// Create a boot image using the bootImage and cab file information and inject drivers into it
        /// </summary>
        /// <param name="bootImageList"></param>
        /// <param name="cabInformation"></param>
        /// <param name="backgroundWorker"></param>
        public void CreateBootImage(List<BootImage> bootImageList, CabInformation cabInformation, BackgroundWorker backgroundWorker)
        {
            backgroundWorker.ReportProgress(0, new ProgressInformation("Gathering Boot Image Information...", String.Empty, 0));

            // Each image is given 20 plus 30 parts out of 50 of the progress left after the
            // starting share.
            int extractPercent = 20;
            int injectPercent = 30;
            int totalPercent = extractPercent + injectPercent;
            // With 1 image, totalProgress is max(20, 50) = 50, extractPercent is 50*20/50 = 20 and
            // injectPercent is 30, ending at 100. With 3 images it is 20, then (80/3 = 26)*20/50 =
            // 10 and 26*30/50 = 15, ending at 95 before the final report.
            int totalProgress = Math.Max(20, (100 - ((bootImageList.Count * totalPercent))));

            // An empty list gives (100-100)/0, and integer division by zero throws
            // DivideByZeroException, so bootImageList must hold at least one image.
            extractPercent = ((100 - totalProgress) / bootImageList.Count) * extractPercent / totalPercent;
            injectPercent = ((100 - totalProgress) / bootImageList.Count) * injectPercent / totalPercent;

            String siteCode = (string)Connection.NamedValueDictionary["ConnectedSiteCode"];
            String serverName = (string)Connection.NamedValueDictionary["ServerName"];

            // With no site code or server name, the method stops after the 0% report: nothing is
            // extracted and no final report is sent.
            if (String.IsNullOrEmpty(siteCode) || String.IsNullOrEmpty(serverName))
            {
                return;
            }

            // For server "cm01" and site "ABC" this gives \\cm01\SMS_ABC\. Path.Combine with one
            // argument returns it unchanged.
            String sccmUNCPath = Path.Combine(@"\\" + serverName + @"\SMS_" + siteCode + @"\");

            // The folder takes the CAB file's name without its directory, under the driver package
            // folder of the site share.
            String extractPath =
                Path.Combine(Path.Combine(sccmUNCPath, OSDriverPackageFolderPath),
                Path.GetFileName(cabInformation.FileName));

            CabUtils cabUtils = new CabUtils(Connection);
            // Extraction runs once, before the loop, and every image injects from this same
            // folder.
            cabUtils.ExtractAllFromCab(cabInformation.FileName, extractPath, totalProgress, backgroundWorker);

            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(Connection);

            int progressValue = totalProgress;
            int counter = 0;
            int count = 0;
            string message;
            foreach (BootImage bootImage in bootImageList)
            {
                try
                {
                    // counter is incremented before use so the numbering starts at 1. The catch
                    // below reuses it, so a failure names the right image.
                    message = "Boot Image " + ++counter + " of " + bootImageList.Count + " ...";
                    backgroundWorker.ReportProgress(progressValue, new ProgressInformation("Preparing to Create " + message, bootImage.Name, progressValue));
                    // Must come first: it renames bootImage and builds the XML that the creation
                    // and injection steps read.
                    XmlDocument bootImagePackageXml = CreateBootImagePackageXml(bootImage, cabInformation);
                    backgroundWorker.ReportProgress(progressValue, new ProgressInformation("Creating " + message, bootImage.Name, progressValue));
                    _CreateBootImage(sccmObjectInstaller, bootImagePackageXml, bootImage, cabInformation);
                    // Re-reads the package by its new name, so PackageID and PkgSourcePath
                    // describe the created image when the summary is built.
                    RefreshBootImage(bootImage);

                    progressValue += extractPercent;
                    backgroundWorker.ReportProgress(progressValue, new ProgressInformation("Injecting Drivers into " + message, bootImage.Name, progressValue));
                    _InjectDriversIntoBootImage(sccmObjectInstaller, bootImagePackageXml, bootImage, cabInformation);
                    progressValue += injectPercent;
                    backgroundWorker.ReportProgress(progressValue, new ProgressInformation("Completed " + message, bootImage.Name, _CreateWorkSummary(bootImage, cabInformation), progressValue));
                    // A failure on one image is reported so the remaining images still run. count
                    // therefore reports only the images that completed.
                    ++count;
                }
                catch (Exception e)
                {
                    // progressValue does not advance for a failed image, so later reports start
                    // from the last successful step.
                    backgroundWorker.ReportProgress(progressValue, new ProgressInformation("Failed to Create Boot Image " + counter + " of " + bootImageList.Count + " ...", bootImage.Name, e.Message, progressValue));
                }
            }
            // Runs once after all images, whether or not they succeeded.
            cabUtils.DeleteExtractionFolder(extractPath);
            backgroundWorker.ReportProgress(100, new ProgressInformation("Process Complete.", "Created " + count + " boot image(s). See Details below for more information.", 100));
        }

        /// <summary>
        /// Function to check if we need to add/inject the drivers from the cab files into the boot image
        /// returns a warning if the drivers are already present
        /// </summary>
        /// <param name="bootImage"></param>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public String AreDriversAllowedInBootImage(BootImage bootImage, CabInformation cabInformation)
        {
            // An image with no recorded driver versions always allows injection.
            if ((bootImage.DellDriverVersionList == null) || (bootImage.DellDriverVersionList.Count < 1))
            {
                return String.Empty;
            }

            int cabVersion;

            try
            {
                // The CAB version is trimmed, its first character is dropped and the rest is
                // parsed as an integer, so "A05" gives 5. A string that is too short or not
                // numeric throws, and the catch then allows injection.
                cabVersion = int.Parse(cabInformation.Version.Trim().Substring(1));
                bool isSameVersion = false;
                bool isLowerVersion = false;

                int bootImageDriverVersion = 0;
                foreach (string version in bootImage.DellDriverVersionList)
                {
                    // Each boot image version is parsed the same way, without its own Trim, so it
                    // must start with exactly one leading character before the digits.
                    bootImageDriverVersion = int.Parse(version.Substring(1));

                    if (cabVersion == bootImageDriverVersion)
                    {
                        isSameVersion = true;
                    }
                    else if (cabVersion < bootImageDriverVersion)
                    {
                        isLowerVersion = true;
                    }
                }

                // A matching version takes priority over a lower one. With CAB 5 and image
                // versions A03 and A07, only the lower case applies and the second message is
                // returned.
                if (isSameVersion)
                {
                    return ("Cannot add Drivers from Cab file because Driver version is same as those in the Boot Image: " + Environment.NewLine + bootImage.SourceName + "");
                }
                if (isLowerVersion)
                {
                    return ("Cannot add Drivers from Cab file because Driver version is lower than those in the Boot Image: " + Environment.NewLine + bootImage.SourceName + "");
                }
            }
            catch (Exception)
            {

            }
            // Any non-empty return is a refusal message; empty means the drivers may be injected.
            return String.Empty;
        }
        #region PrivateMethods
        /// <summary>
        /// Function to process given description for the driver version information
        /// Parses the first line containing " Version:" and reads the rest of the text as a comma delimited list of version numbers 
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        private List<string> _GetDellDriverVersionList(string description)
        {
            // A null description throws here, inside GetBootImages' try block.
            String[] lines = description.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            String versions = String.Empty;
            List<String> versionList = new List<string>();
            foreach (string line in lines)
            {
                Regex regexObj = new Regex(@".* Version:(?<version>.*)$", RegexOptions.Compiled);
                Match matchResults = regexObj.Match(line);
                if (matchResults.Success)
                {
                    // Only the first matching line is read. " Version: A03, A05" gives the list
                    // "A03", "A05", each trimmed.
                    versions = matchResults.Result("${version}").Trim();
                    if (String.IsNullOrEmpty(versions))
                    {
                        // An empty version text gives an empty list, and no later line is checked.
                        break;
                    }
                    String[] s = versions.Split(',');
                    foreach (string version in s)
                    {
                        versionList.Add(version.Trim());
                    }
                    break;
                }
            }
            return versionList;
        }

        /// <summary>
        /// Create a boot image using given bootImagePackage XML document and configuration manager object
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="bootImagePackageXml"></param>
        /// <param name="bootImage"></param>
        /// <param name="cabInformation"></param>
        private void _CreateBootImage(SccmObjectInstallerDellExtensions sccmObjectInstaller, XmlDocument bootImagePackageXml, BootImage bootImage, CabInformation cabInformation)
        {
            // The BootImagePackage element is the part of the package XML that the installer's WIM
            // methods consume.
            XmlNode xmlNode = bootImagePackageXml.SelectSingleNode(@"/WinPEImage/BootImagePackage");

            IntegrationKitUtilities.GetXmlNodeValue(xmlNode, ".//Name");

            try
            {
                // A failure while creating the WIM stops this image. CreateBootImage then goes on
                // with the next one.
                FileInfo oldImage = sccmObjectInstaller.GetExistingBootWim(xmlNode);
                sccmObjectInstaller.CreateBootWim(xmlNode, oldImage);
            }
            catch (Exception e)
            {
                // Only the message of the caught exception goes into the new one, prefixed with
                // the image name.
                throw new Exception("Failed to create Boot Image: " + bootImage.Name + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Builds the injection changes element from the package XML and the extracted INF files,
        /// then passes it to the installer's ProcessBootImageInjection.
        /// </summary>
        private void _InjectDriversIntoBootImage(SccmObjectInstallerDellExtensions sccmObjectInstaller, XmlDocument bootImagePackageXml, BootImage bootImage, CabInformation cabInformation)
        {
            XmlNode bootImagePackageInjectChangesNode = CreateInjectChangesNode(bootImagePackageXml, bootImage, cabInformation);

            sccmObjectInstaller.ProcessBootImageInjection(bootImagePackageInjectChangesNode);
        }

        /// <summary>
        /// Created a detail summary list for the given bootimage and cabfile
        /// </summary>
        /// <param name="bootImage"></param>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        private List<DetailsSection> _CreateWorkSummary(BootImage bootImage, CabInformation cabInformation)
        {
            // Builds three sections: the created image, the source image it came from, and the INF
            // files imported for the image's architecture.
            List<DetailsSection> detailsList = new List<DetailsSection>();
            DetailsSection details = new DetailsSection();

            details.SectionTitle = "Details of created Dell Client WinPE Boot Image:";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Name:\t\t\t" + bootImage.Name);
            sb.AppendLine("Path:\t\t\t" + bootImage.PkgSourcePath);
            sb.AppendLine("Version:\t\t" + bootImage.OSVersion);
            sb.AppendLine("Driver Version:\t" + cabInformation.Version);
            details.SectionContent = sb.ToString();
            detailsList.Add(details);

            details = new DetailsSection();
            details.SectionTitle = "Details of Source Boot Image:";
            sb = new StringBuilder();
            sb.AppendLine("Name:\t\t\t" + bootImage.SourceName);
            sb.AppendLine("Path:\t\t\t" + bootImage.SourcePkgSourcePath);
            sb.AppendLine("Version:\t\t" + bootImage.OSVersion);
            details.SectionContent = sb.ToString();
            detailsList.Add(details);

            details = new DetailsSection();
     		details.SectionTitle = "Drivers imported into Boot Image:";
            sb = new StringBuilder();

            // INF entries are taken from the CAB manifest, filtered by the image's architecture.
            List<String[]> driverInformationList = cabInformation.GetInfFileInformation(bootImage);
            if ((driverInformationList != null) && (driverInformationList.Count > 0))
            {
                // {0,20} right-aligns within 20 characters; longer file names are not cut.
                sb.Append(String.Format("{0,20}", "Inf File") + "\t\tVersion" + Environment.NewLine);
                sb.Append(String.Format("{0,20}", "--------") + "\t\t-------" + Environment.NewLine);
                foreach (String[] fileInformationList in driverInformationList)
                {
                    // Element 0 is the INF file name and element 1 is its release version.
                    sb.Append(String.Format("{0,20}", fileInformationList[0]) + "\t\t" + fileInformationList[1] + Environment.NewLine);
                }
            }
            else
            {
                sb.Append("No Inf files imported!");
            }
            details.SectionContent = sb.ToString();
            detailsList.Add(details);

            return detailsList;
        }

        /// <summary>
        /// Sets the Image path of the given boot image to its PkgSourcePath
        /// and returns the original image path
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="bootImage"></param>
        /// <param name="originalImagePath"></param>
        /// <returns></returns>
        private bool _SetImagePathToPkgSourcePath(SccmObjectInstallerDellExtensions sccmObjectInstaller, BootImage bootImage, ref string originalImagePath)
        {
            // A missing package leaves sourceResultObject null; the first indexer inside the try
            // then throws and the method returns false.
            IResultObject sourceResultObject = IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, bootImage.Name, IntegrationKitUtilities.PackageType.BootImage, bootImage.OSVersion.ToString());

            try
            {
                // The old ImagePath is stored in the ref argument before it is overwritten, so the
                // caller can restore it with _SetImagePath. After a later failure the argument may
                // already hold it.
                originalImagePath = sourceResultObject["ImagePath"].StringValue;
                sourceResultObject["ImagePath"].StringValue = sourceResultObject["PkgSourcePath"].StringValue;
                sourceResultObject.AutoCommit = true;
                // With AutoCommit set, Put writes the change back to the site.
                sourceResultObject.Put();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the imagePath for the given boot image
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="bootImage"></param>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private bool _SetImagePath(SccmObjectInstallerDellExtensions sccmObjectInstaller, BootImage bootImage, String imagePath)
        {
            // Looked up by Name and OSVersion, like the method above. Any failure, including a
            // missing package, returns false.
            IResultObject sourceResultObject = IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, bootImage.Name, IntegrationKitUtilities.PackageType.BootImage, bootImage.OSVersion.ToString());

            try
            {
                sourceResultObject["ImagePath"].StringValue =imagePath;
                sourceResultObject.AutoCommit = true;
                sourceResultObject.Put();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion


        #region PrivateData

        /// <summary>
        /// Relative to the site share built in CreateBootImage; the extracted CAB folder is placed
        /// under it.
        /// </summary>
        private const String OSDriverPackageFolderPath = @"OSD\Lib\DriverPackages\Dell\Client\";
        // [Dell-Root]\OSD\Lib\BootImages\Dell\Client\[Architecture]
        private const String DellBootImagePath = @"OSD\Lib\BootImages\Dell\Client";
        /// <summary>
        /// The word "WinPE" in it is replaced by GenerateBootImageName according to the OS version.
        /// </summary>
        private const String DellWinPEPrefix = "Dell Client WinPE Boot Image";
        
        /// <summary>
        /// Each %...% placeholder is filled by CreateBootImagePackageXml with string replacement.
        /// The ID gets the architecture appended with no separator, for example OEM_BOOT_IMAGEx64.
        /// </summary>
        private const String _BootImageXmlTemplate = @"<WinPEImage>
                <DriverCab Architecture=""%ARCHITECTURE%"" version=""%DRIVER_VERSION%"" PackageSourcePath=""%DRIVER_PACKAGE_SOURCE_PATH%""></DriverCab> 
                <BootImagePackage Action=""CreateFromExistingWim"" ID=""OEM_BOOT_IMAGE%ARCHITECTURE%"">
                    <Name>%NAME%</Name>
                    <Description>%DESCRIPTION%</Description>
                    <Version>%BOOT_IMAGE_VERSION%</Version>
                    <Architecture>%ARCHITECTURE%</Architecture>
                    <PackageType>BOOT_IMAGE</PackageType>
                    <PkgSourcePath IsRelative=""false"">%BOOT_IMAGE_PACKAGE_SOURCE_PATH%</PkgSourcePath> 
                    <EnableLabShell>true</EnableLabShell>
                    <MinOsVersion>%MIN_OS_VERSION%</MinOsVersion>
                    <ImageImportPath IsRelative=""true"" RelativeTo=
""%RELATIVETO%"">%NEW_BOOT_IMAGE_PATH%</ImageImportPath> 
                </BootImagePackage>
            </WinPEImage>";

        /// <summary>
        /// Filled by CreateInjectChangesNode; %IMPORT_DRIVERS% receives one ImportDriver element
        /// per INF file found.
        /// </summary>
        private const String _BootImagePackageInjectChangesXmlTemplate = @"<BootImagePackage_InjectChanges ID=""OEM_BOOT_IMAGE_CHANGES"">
                  <PackageToModify>%NAME%</PackageToModify>
                  <ImportDrivers>%IMPORT_DRIVERS%</ImportDrivers>
              </BootImagePackage_InjectChanges>";

        /// <summary>
        /// Repeated once for each INF file found.
        /// </summary>
        private const String _ImportDriverXmlTemplate = @"<ImportDriver>
                  <DriverSourcePath IsRelative=""false"">%DRIVER_SOURCE_PATH%</DriverSourcePath>
                  <CopyToWimPath>Windows</CopyToWimPath>
              </ImportDriver>";

        public WqlConnectionManager Connection;

        #endregion
    }
}
