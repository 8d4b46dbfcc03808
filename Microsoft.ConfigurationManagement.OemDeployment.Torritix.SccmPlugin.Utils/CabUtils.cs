/*
 * Turns a driver cabinet file into driver packages and storage driver imports on a Configuration
 * Manager site. GetCabInformation extracts the cabinet's manifest, validates it and parses it into
 * a CabInformation holding the platform, the version, one entry per OS node, the share path the
 * cab will be extracted to and the parsed manifest itself. GetDriverPackages then builds
 * DriverPackage objects for the chosen architectures, optionally adding storage clones whose inf
 * and oem nodes SetStorageCategory selects from that manifest. CreateDriverPackages extracts the
 * whole cab to the share, then creates folders and packages and imports storage drivers by handing
 * XML nodes built from string templates to the installer. Cabinet event handlers share the
 * instance's manifest name, file counters and progress worker, and one counter keeps driver IDs
 * unique across calls, so a CabInformation must come from GetCabInformation before the later steps
 * use it.
 */
namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
    using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
    using CabinetFile;
    using System.Diagnostics;
    using Microsoft.Win32;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Each instance works against one site connection and keeps per-instance extraction state, so
    /// driver ID numbering and file counts build up over every call made on the same object.
    /// </summary>
    public class CabUtils
    {
        #region Class Variables

        /// <summary>
        /// Tags which kind of driver node is requested: the inf import loop passes Inf to
        /// GetInfXmlNode and the oem loop passes Oem to GetOemXmlNode.
        /// </summary>
        public enum DriverType
        {
            Inf,
            Oem
        };

        /// <summary>
        /// Relative folder under the site share. GetCabInformation joins it to the share root to
        /// get the extraction target, and GetDriverPackages uses it as the start of each package's
        /// relative source path.
        /// </summary>
        private const string OSDriverPackageFolderPath = @"OSD\Lib\DriverPackages\Dell\Client\";

        /// <summary>
        /// Matched with Contains in CabinetFile_FindManifestFile, so an entry whose name contains
        /// this text anywhere in its inside-cab path counts as the manifest.
        /// </summary>
        private const string ManifestFileName = "Manifest.xml";

        /// <summary>
        /// Read from the installation folder by SetStorageCategory; its enabled Category elements
        /// under the MassStorageDrivers root supply the category names that decide which releases
        /// count as storage drivers.
        /// </summary>
        private const string CategoryFile = @"MassStorageCategory.xml";

        /// <summary>
        /// GetDriverPackageXmlNode fills each percent-delimited token with String.Replace, which
        /// replaces every occurrence, so a token written twice gets the same value in both places.
        /// </summary>
        private const string DriverPackageXmlTemplate = @"<DriverPackage Action=""Create"" ID=""%ID%"">
                <Name>%NAME%</Name>
                <Manufacturer>Dell</Manufacturer>
                <Description>%DESCRIPTION%</Description>
                <Version>%VERSION%</Version>
                <PackageType>DRIVER</PackageType>
                <PkgSourcePath IsRelative=""true"" RelativeTo=""%ISRELATIVETO%"">%PACKAGE_SOURCE_PATH%</PkgSourcePath>
                <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
            </DriverPackage>";

        /// <summary>
        /// One Category element per name; the driver node builders join five of these end to end
        /// and put the result where the CATEGORIES token stands.
        /// </summary>
        private const string CategoriesXmlTemplate = @"<Category Action=""Create"" CategoryName=""%CATEGORY_NAME%"" />";

        /// <summary>
        /// The PACKAGE_ID token gets the same upper-cased PackageID_Platform_OSType_Architecture
        /// string that GetDriverPackageXmlNode uses as the package ID, which is how each driver
        /// node names its package.
        /// </summary>
        private const string InfXmlTemplate = @"<Driver Action=""CreateFromInf"" ID=""%ID%"">
                <INFFile>%INF_FILE%</INFFile>
                  
                <DriverPath IsRelative=""false"">%DRIVER_PATH%</DriverPath>
                %CATEGORIES%
                <DriverPackage Action=""Create"" PackageID=""%PACKAGE_ID%"" />
                <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
              </Driver>";

        /// <summary>
        /// Same layout as the inf template, but the action and the file element name the OEM form;
        /// GetOemXmlNode fills it with the same ID and package rules.
        /// </summary>
        private const string oemXmlTemplate = @"<Driver Action=""CreateFromOem"" ID=""%ID%"">
                <OEMFile>%OEM_FILE%</OEMFile>
                  
                <DriverPath IsRelative=""false"">%DRIVER_PATH%</DriverPath>
                %CATEGORIES%
                <DriverPackage Action=""Create"" PackageID=""%PACKAGE_ID%"" />
                <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
              </Driver>";

        /// <summary>
        /// GetFolderXmlNode fills this once for ordinary packages, or twice for storage packages,
        /// and wraps the result in a Folders root element.
        /// </summary>
        private const string FolderXmlTemplate = @"<Folder Action=""Create"" ID=""%FOLDER_ID%"">
                  <Name>%FOLDER_NAME%</Name>
                  <ObjectType>%OBJECT_TYPE%</ObjectType>
              </Folder>";

        /// <summary>
        /// Incremented once per FileFound event during ExtractAllFromCab and used as the divisor
        /// when the FileExtractBefore handler works out progress.
        /// </summary>
        protected int _FilesFoundInCabFile = 0;

        /// <summary>
        /// Incremented once per FileExtractBefore event; it is the numerator of the extraction
        /// progress figure.
        /// </summary>
        protected int _FilesExtractedFromCabFile = 0;

        /// <summary>
        /// When this is null, the extraction handler still counts files but reports no progress.
        /// </summary>
        private BackgroundWorker _BackgroundWorkerInstance = null;
        /// <summary>
        /// Appended to every driver node ID and incremented after each inf or oem node is built, so
        /// two drivers with the same release and file name still get different IDs.
        /// </summary>
        int UniqueIdNumber = 0;

        /// <summary>
        /// Only the file name part of the cab path, used in the progress caption during extraction.
        /// </summary>
        private string _CabFileNameOnly = string.Empty;

        /// <summary>
        /// Scales the extraction progress: with 90, extracting every counted file reports 90,
        /// leaving the rest of the range to later work. ExtractAllFromCab overwrites it with its
        /// argument.
        /// </summary>
        private int _ExtractionPercentage = 90;

        /// <summary>
        /// GetCabInformation reads the ConnectedSiteCode and ServerName entries of its
        /// NamedValueDictionary, and every installer object in this class is built from it.
        /// </summary>
        public WqlConnectionManager Connection;

        /// <summary>
        /// Set by the FileFound handler to the full inside-cab name of the manifest;
        /// ExtractFileFromCab extracts that name and builds its return path from it.
        /// </summary>
        private string _CabManifestFileName = string.Empty;

        #endregion Class Variables

        #region Constructor

        /// <summary>
        /// Only stores the connection; every other field keeps its initial value until an
        /// extraction or node-building call changes it.
        /// </summary>
        public CabUtils(WqlConnectionManager Connection)
        {
            this.Connection = Connection;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// ExtractAllFromCab stores its worker here so the FileExtractBefore handler, which gets
        /// only sender and event args, can reach it.
        /// </summary>
        public BackgroundWorker BackgroundWorkerInstance
        {
            get { return this._BackgroundWorkerInstance; }
            set { this._BackgroundWorkerInstance = value; }
        }

        public string CabFileNameOnly
        {
            get { return this._CabFileNameOnly; }
            set { this._CabFileNameOnly = value; }
        }

        /// <summary>
        /// The handler computes extracted times this value divided by found; with 100 and 40 files
        /// found, the 10th file reports 10 * 100 / 40 = 25.
        /// </summary>
        public int ExtractionPercentage
        {
            get { return this._ExtractionPercentage; }
            set { this._ExtractionPercentage = value; }
        }

        /// <summary>
        /// The value stays on the instance after an extraction, and the FileFound handler changes
        /// it only when it sees a matching entry.
        /// </summary>
        public string CabManifestFileName 
        {
            get { return this._CabManifestFileName; }
            set { this._CabManifestFileName = value; }
        }

        #endregion Properties

        #region Private methods

        /// <summary>
        /// Reads the installation folder from the registry key and value whose names come from the
        /// resource strings; with no such value, or a value that is not a string, the result is
        /// null.
        /// </summary>
        private string getDellInstallationFolder()
        {
            string dellInstallationFolder = Registry.GetValue(Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils.Properties.Resources.Registry_BaseVendorKey,
                                            Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils.Properties.Resources.Registry_InstallationDirectory, null) as string;
            
            return dellInstallationFolder;
        }

        /// <summary>
        /// A manifest counts as valid only if it has at least one OS node under Catalog/System; an
        /// exception from the XPath query is also reported as invalid rather than thrown.
        /// </summary>
        private bool isValidCab(XmlDocument manifestXmlDoc)
        {
            try
            {
                XmlNodeList OSNodeList = manifestXmlDoc.SelectNodes("/Catalog/System/OS");
                if ((OSNodeList == null) || (OSNodeList.Count == 0))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion Private methods

        #region Public methods

        /// <summary>
        /// Returns the list of all Architectures ["x86", "x86-64"] that the Selected Cab supports. 
        /// </summary>
        /// <param name="CabFile">PowerEdge_Cab_7010_A00</param>
        /// <returns>["x86", "x86-64"]</returns>
        public List<string> GetSupportedArchitectures(CabInformation cabInformation)
        {
            // One entry is added per OS node, so duplicates stay: OS nodes for x86-64, x86 and
            // x86-64 give x86, x86-64, x86-64 after the default string sort.
            List<string> supportedArchitectures = new List<string>();

            foreach (CabDriverInformation cabDriverInfo in cabInformation.CabDriverInformationList)
            {
                supportedArchitectures.Add(cabDriverInfo.Architecture);
            }
            supportedArchitectures.Sort();
            return supportedArchitectures;
        }

        /// <summary>
        /// Returns the CabInformation for the Selected the Cab.
        /// </summary>
        /// <param name="CabFile">PowerEdge_Cab_7010_A00</param>
        /// <returns>CabInformation</returns>
        public CabInformation GetCabInformation(string cabFileName)
        {
            string extractionFolderPath = getDellInstallationFolder() + Path.DirectorySeparatorChar + Path.GetFileName(cabFileName);
            // The returned path points at the manifest in a random temp folder, so the load below
            // depends on the FileFound handler having matched an entry named like the manifest.
            string extractedManifestFile = ExtractFileFromCab(cabFileName, extractionFolderPath, ManifestFileName);

            XmlDocument manifestXmlDoc = new XmlDocument();
            // A missing or malformed manifest makes Load throw, and that exception reaches the
            // caller unchanged.
            manifestXmlDoc.Load(extractedManifestFile);

            // The manifest is already loaded into memory, so the folder it was extracted to can be
            // removed before it is validated.
            DeleteExtractionFolder(Path.GetDirectoryName(extractedManifestFile));
            // An invalid manifest throws instead of yielding a CabInformation, so callers never
            // get one without OS entries.
            if (!isValidCab(manifestXmlDoc))
            {
                throw new Exception("Error - Invalid Cab: " + cabFileName);
            }



            CabInformation cabInformation = new CabInformation(cabFileName);
            // Both values come from the connection's named values; the share path below is built
            // from them, so neither may be empty.
            string siteCode = (string)this.Connection.NamedValueDictionary["ConnectedSiteCode"];
            string siteServer = (string)this.Connection.NamedValueDictionary["ServerName"];

            // An empty site code or server name throws with the same invalid-cab message as a bad
            // manifest.
            if ((string.IsNullOrEmpty(siteCode)) || (string.IsNullOrEmpty(siteServer)))
            {
                throw new Exception("Error - Invalid Cab: " + cabFileName);
            }
            // For server SRV01 and site code ABC this gives the administrative share root
            // \\SRV01\SMS_ABC\.
            string siteRootPath = @"\\" + siteServer + @"\SMS_" + siteCode + @"\";
            // For a cab at C:\cabs\Model_A00.cab this is the share root, then the driver package
            // folder constant, then Model_A00, with the extension dropped.
            string platformOSTypePath =
                Path.Combine(Path.Combine(siteRootPath, OSDriverPackageFolderPath), Path.GetFileNameWithoutExtension(cabFileName));
            // CreateDriverPackages extracts the whole cab to this path, and GetInfFilePath later
            // searches it for driver files, so both depend on it being set here.
            cabInformation.ExtractedPath = platformOSTypePath;

            // Taken from the Version attribute of the Catalog root; a manifest without that
            // attribute throws here.
            cabInformation.Version = manifestXmlDoc.SelectSingleNode("/Catalog").Attributes["Version"].Value;

            XmlNodeList systemNodeList = manifestXmlDoc.SelectNodes("/Catalog/System");
            // Only the first System node supplies the platform, even if the manifest lists more
            // than one.
            cabInformation.Platform = systemNodeList[0].Attributes["Model"].Value;

            List<CabDriverInformation> cabDriverInformationList = new List<CabDriverInformation>();

            //Read OS Nodes.
            CabDriverInformation cabDriverInfo = null;
            // Each OS node becomes one CabDriverInformation, in document order; later steps match
            // these entries against the chosen architectures.
            foreach (XmlNode OSNode in manifestXmlDoc.SelectNodes("/Catalog/System/OS"))
            {
                cabDriverInfo = new CabDriverInformation();
                // OS nodes without a Type attribute are treated as winpe.
                if (OSNode.Attributes["Type"] != null)
                {
                    cabDriverInfo.OSType = OSNode.Attributes["Type"].Value;
                }
                else
                {
                    cabDriverInfo.OSType = "winpe";
                }
                cabDriverInfo.OSName = OSNode.Attributes["Name"].Value;
                // MajorVersion 6 and MinorVersion 1 give the version 6.1; a missing or non-numeric
                // part makes the Version constructor throw.
                cabDriverInfo.OSVersion = new Version(OSNode.Attributes["MajorVersion"].Value + "." + OSNode.Attributes["MinorVersion"].Value);
                cabDriverInfo.Architecture = OSNode.Attributes["Arch"].Value;
                cabDriverInformationList.Add(cabDriverInfo);
            }
            cabInformation.CabDriverInformationList = cabDriverInformationList;
            cabInformation.ManifestXmlDocument = manifestXmlDoc;
            return cabInformation;
        }
        /// <summary>
        /// Copy the complete source diretory to the Destination directory
        /// </summary>
        /// <param name="Src"></param>
        /// <param name="Dst"></param>
        /// 
        public void copyDirectory(string Src, string Dst)
        {
            String[] Files;

            // With the trailing separator in place, child names can be appended directly; this
            // line indexes Dst, so Dst must not be empty.
            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
                Dst += Path.DirectorySeparatorChar;
            if (!Directory.Exists(Dst)) Directory.CreateDirectory(Dst);
            // Both files and subfolders are returned; Directory.Exists below tells them apart,
            // subfolders are copied recursively and files are copied with overwrite.
            Files = Directory.GetFileSystemEntries(Src);
            foreach (string Element in Files)
            {
                // Sub directories
                if (Directory.Exists(Element))
                    copyDirectory(Element, Dst + Path.GetFileName(Element));
                // Files in directory
                else
                    File.Copy(Element, Dst + Path.GetFileName(Element), true);
            }
        }

        /// <summary>
        /// Deletes the Folder for Extracted Files from the CAB.
        /// </summary>
        /// <param name="extractionFolderPath">C:/Temp/c6we1v3c.vdf </param>
        /// <returns></returns>
        public void DeleteExtractionFolder(string extractionFolderPath)
        {
            // A folder that does not exist is left alone without error; deletion is recursive.
            try
            {
                if (Directory.Exists(extractionFolderPath))
                {
                    Directory.Delete(extractionFolderPath, true);
                }
            }
            catch (Exception e)
            {
                // Any delete failure is rethrown as a general exception whose text holds the
                // folder path and the original message.
                throw new Exception("Failed to delete extraction folder: " + extractionFolderPath + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// /Extracts a File from the CAB file and stores it in the folder mentioned. 
        /// </summary>
        /// <param name="cabFileName">PowerEdge_Cab_7010_A00.cab </param>
        /// <param name="extractionFolderPath">C:/Temp/c6we1v3c.vdf </param>
        /// <param name="fileToBeExtracted">some.xml </param>
        /// <returns>C:/Temp/c6we1v3c.vdf/some.xml</returns>
        public string ExtractFileFromCab(string cabFileName, string extractionFolderPath, string fileToBeExtracted)
        {
            //Creating a Random Temp Folder. 
            string tempFolderPath = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            // Each call gets its own randomly named folder under the temp path, with the extension
            // part of the random name dropped.
            tempFolderPath = Path.Combine(System.IO.Path.GetTempPath(), tempFolderPath);
            Directory.CreateDirectory(tempFolderPath);
            if (Directory.CreateDirectory(tempFolderPath) == null)
            {
                throw new Exception("Could not create CAB extraction folder: " + extractionFolderPath);
            }

            // The handler is attached before the cabinet is named and extracted, so it is in place
            // for any FileFound event those steps raise and can set CabManifestFileName before
            // Extract reads it.
            TCabinetFile cabFile = new TCabinetFile();
            cabFile.OutputDirectory = tempFolderPath;
            cabFile.FileFound += new EventHandler(this.CabinetFile_FindManifestFile);
            cabFile.IgnoreInsidePath = false;
            cabFile.Name = cabFileName;
            cabFile.Extract(this.CabManifestFileName);

            // The file lands in a fresh random folder under the temp path, not in
            // extractionFolderPath; the caller deletes that folder once it has read the file.
            return Path.Combine(tempFolderPath, this.CabManifestFileName);
        }

        /// <summary>
        /// Extracts all Files from a CAB file to the target folder
        /// </summary>
        /// <param name="cabFileName">C:\temp\Dell_Cab_PC990_A10.CAB</param>
        /// <param name="extractionFolderPath">c:\temp\Dell_Cab_PC990_A10 </param>
        /// <returns>Returns True if the extraction was successful, else returns false.</returns>
        public bool ExtractAllFromCab(string cabFileName, string extractionFolderPath, int extractionPercentage, BackgroundWorker backgroundWorker)
        {
            //Creating a Random Temp Folder. 
            string tempFolderPath = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            // As with single-file extraction, the cab is unpacked into a fresh random temp folder
            // first and only then copied to the requested path.
            tempFolderPath = Path.Combine(System.IO.Path.GetTempPath(), tempFolderPath);
            Directory.CreateDirectory(tempFolderPath);

            // These three values are stored on the instance because the extraction event handlers
            // receive no other context.
            this.CabFileNameOnly = Path.GetFileName(cabFileName);
            this.ExtractionPercentage = extractionPercentage;
            this.BackgroundWorkerInstance = backgroundWorker;

            // A null cab name returns false without touching the cabinet library.
            if (cabFileName == null)
            {
                return false;
            }

            TCabinetFile cabFile = new TCabinetFile();
            cabFile.OutputDirectory = tempFolderPath;
            // FileFound feeds the total count and FileExtractBefore reports progress against it;
            // both must be attached before ExtractAll runs.
            cabFile.FileFound += new EventHandler(this.CabinetFile_FileFoundCounter);
            cabFile.FileExtractBefore += new EventHandler(this.CabinetFile_FileExtractBefore);
            cabFile.IgnoreInsidePath = false;
            cabFile.Name = cabFileName;
            cabFile.ExtractAll();
            // Copying overwrites files that already exist at the destination, so re-extracting the
            // same cab to the share replaces earlier files. The temp folder is then deleted.
            copyDirectory(tempFolderPath, extractionFolderPath);
            DeleteExtractionFolder(tempFolderPath);
            // Failures in extraction, copying or deletion surface as exceptions, so reaching this
            // line means every step completed.
            return true;
        }

        /// <summary>
        /// Counts the number of files found in the CAB file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CabinetFile_FileFoundCounter(object sender, EventArgs e)
        {
            // Runs once per FileFound event; the total it builds is the divisor in the progress
            // handler.
            this._FilesFoundInCabFile++;
        }

        /// <summary>
        /// Increments the Progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CabinetFile_FileExtractBefore(object sender, EventArgs e)
        {
            // Integer arithmetic: with 40 found files and a scale of 100, the 10th extraction
            // reports 10 * 100 / 40 = 25.
            this._FilesExtractedFromCabFile++;
            int progressPercent = (this._FilesExtractedFromCabFile * this.ExtractionPercentage) / this._FilesFoundInCabFile;
            // The sender is read as a TFile so its FullName can be shown as the detail line of the
            // progress report.
            TFile file = sender as TFile;
            if (this.BackgroundWorkerInstance != null)
            {
                this.BackgroundWorkerInstance.ReportProgress(progressPercent,
                                                             new ProgressInformation("Extracting Cab - " + this.CabFileNameOnly,
                                                                                     file.FullName,
                                                                                     progressPercent));
            }
        }

        private void CabinetFile_FindManifestFile(object sender, EventArgs e)
        {
            TFile foundFile = sender as TFile;
            // Matching on Contains means a nested entry such as sub\Manifest.xml also qualifies,
            // and if several entries match, the last one reported wins.
            if (foundFile.Name.Contains(ManifestFileName))
            {
                this.CabManifestFileName = foundFile.FullName;
            }

        }

        /// <summary>
        /// Gets the Dell Driver Packages to be created for Cab and Selected Architectures. 
        /// </summary>
        /// <param name="CabFile">PowerEdge\Cab_7010_A00.cab </param>
        /// <param name="architectures">["x86", "x86-64"]</param>
        /// <returns></returns>
        public List<DriverPackage> GetDriverPackages(
            CabInformation cabInformation,
            List<string> architectures,
            bool createStorageDriverPackage)
        {
            // Output order follows the architectures list first, then the manifest OS order:
            // architectures x86 with OS entries winpe/x86 and win7/x86 give two packages, or four
            // when storage packages are requested.
            List<DriverPackage> driverPackages = new List<DriverPackage>();
            DriverPackage driverPackage;
            foreach (string architecture in architectures)
            {
                foreach (CabDriverInformation cabDriverInfo in cabInformation.CabDriverInformationList)
                {
                    // The comparison ignores case, so x86 and X86 select the same OS entries.
                    if (architecture.Equals(cabDriverInfo.Architecture, StringComparison.InvariantCultureIgnoreCase))
                    {
                        driverPackage = new DriverPackage();
                        driverPackage.Architecture = cabDriverInfo.Architecture;
                        driverPackage.Platform = cabInformation.Platform;
                        driverPackage.OSName = cabDriverInfo.OSName;
                        driverPackage.OSType = cabDriverInfo.OSType;
                        driverPackage.Version = cabInformation.Version;
                        driverPackage.DriverPackageType = DriverPackage.PackageType.Driver;
                        // For cab Model_A00.cab, platform ModelX, OS type win7 and architecture
                        // x86, the path is the package folder constant followed by
                        // Model_A00\ModelX\win7\x86.
                        driverPackage.PkgSourcePath = OSDriverPackageFolderPath +
                                                      Path.GetFileNameWithoutExtension(cabInformation.FileName) + Path.DirectorySeparatorChar +
                                                      driverPackage.Platform + Path.DirectorySeparatorChar +
                                                      driverPackage.OSType + Path.DirectorySeparatorChar +
                                                      driverPackage.Architecture;
                        // The site share marker goes into the RelativeTo attribute, which pairs
                        // with the relative source path above.
                        driverPackage.IsRelativeTo = "SiteUncShare";
                        driverPackages.Add(driverPackage);
                       
                        //Create XP Storage Drivers. 
                        if (createStorageDriverPackage)
                        {
                            // The storage package starts as a copy of the ordinary one and then
                            // gets its own type, storage lists and source path.
                            driverPackage = driverPackage.Clone() as DriverPackage;
                            driverPackage.DriverPackageType = DriverPackage.PackageType.StorageDriver;
                            // The storage package is added whatever SetStorageCategory returns.
                            SetStorageCategory(cabInformation, driverPackage);
                            // Every storage package of one cab gets the same source path, the cab
                            // name plus _MassStorage, whatever its OS or architecture.
                            driverPackage.PkgSourcePath = OSDriverPackageFolderPath +
                                Path.GetFileNameWithoutExtension(cabInformation.FileName) + "_MassStorage";
                            driverPackage.IsRelativeTo = "SiteUncShare";
                            driverPackages.Add(driverPackage);
                        }
                        
                    }
                    
                }
            }
            return driverPackages;
        }

        public bool SetStorageCategory(CabInformation cabInformation, DriverPackage driverPackage)
        {
            // Selects the storage driver files for one package by building an XPath predicate from
            // the enabled categories and querying the manifest for inf and oem packages under
            // matching releases of the package's architecture.
            XmlDocument manifestXml = cabInformation.ManifestXmlDocument;
            XmlDocument categoryDoc = new XmlDocument();
            string categoryPath=""; 
            string categoryXpath="contains(@Category,'%STORAGE_CATEGORY%')";

            try
            {
                categoryDoc.Load(getDellInstallationFolder()+ Path.DirectorySeparatorChar + CategoryFile);
                // Only categories whose enabled attribute is exactly the string true take part.
                XmlNodeList categoryNodes = categoryDoc.SelectNodes("/MassStorageDrivers/Category[@enabled = 'true']");
                if (categoryNodes.Count > 0)
                {
                    // Enabled categories SAS and RAID give contains(@Category,'SAS') or
                    // contains(@Category,'RAID'), so a release matches if its Category attribute
                    // contains any one name.
                    categoryPath = categoryXpath.Replace("%STORAGE_CATEGORY%", categoryNodes[0].Attributes["name"].Value);

                    for (int index = 1; index < categoryNodes.Count; index++)
                    {
                        categoryPath += " or " + categoryXpath.Replace("%STORAGE_CATEGORY%", categoryNodes[index].Attributes["name"].Value);
                    }
                }
                else
                {
                    // With no enabled category the package is marked as mass storage and true is
                    // returned at once, without filling the inf or oem lists.
                    categoryPath = categoryXpath;
                    driverPackage.StorageCategory = "MassStorage";
                    return true;
                }

            }
            catch (Exception)
            {
                // When the category file cannot be read, the bare template is used, and the
                // selections below then match no release.
                categoryPath= "contains(@Category,'%STORAGE_CATEGORY%')";
            }
           
            // For architecture x86 this selects Package nodes under releases of the x86 OS whose
            // category matches and whose SrcPath contains inf anywhere; the next line does the
            // same for SrcPath containing .oem.
            string path = "/Catalog/System/OS[@Arch=\"" + driverPackage.Architecture + "\"]/Release[" + categoryPath + "]/Package[contains(@SrcPath,\"inf\")]";
            string oempath = "/Catalog/System/OS[@Arch=\"" + driverPackage.Architecture + "\"]/Release[" + categoryPath + "]/Package[contains(@SrcPath,\".oem\")]";
            XmlNodeList storageInfFileNodes=null;
            XmlNodeList storageOemFileNodes = null;
            
            storageInfFileNodes = manifestXml.SelectNodes(path);
            storageOemFileNodes = manifestXml.SelectNodes(oempath);

            // Only the inf count decides the result; the oem list is stored together with the inf
            // list, so the oem list is set exactly when the inf list is.
            if (storageInfFileNodes.Count > 0)
            {
                driverPackage.StorageInfFiles = storageInfFileNodes;
                driverPackage.StorageOemFiles = storageOemFileNodes;
                driverPackage.StorageCategory = "MassStorage";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the Driver Packages for Selected Cab. 
        /// </summary>
        /// <param name="SelectedCab"></param>
        /// <param name="driverPackageList"></param>
        /// <param name="backgroundWorker"></param>
        public void CreateDriverPackages(CabInformation cabInformation, 
                                         List<DriverPackage> driverPackageList,
                                        BackgroundWorker backgroundWorker)
        {
            // Extraction reports on a 0 to 100 scale and package creation restarts at 0, so the
            // worker sees two passes followed by a final 100.
            int progressPercent = 0;
            backgroundWorker.ReportProgress(progressPercent, new ProgressInformation("Extracting Cab files...", string.Empty, progressPercent));
            int maxExtractionPercentage = 100;
            string extractedPath = cabInformation.ExtractedPath;
            // The cab is extracted to the share path before any package is created, because the
            // driver nodes built later look up their files under ExtractedPath.
            this.ExtractAllFromCab(cabInformation.FileName, extractedPath, maxExtractionPercentage, backgroundWorker);
            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(Connection);
            progressPercent = 0;
            backgroundWorker.ReportProgress(progressPercent, new ProgressInformation("Creating extracted Cab files...", string.Empty, progressPercent));
            this._CreateDriverPackages(sccmObjectInstaller, cabInformation, driverPackageList, backgroundWorker);
            progressPercent = 100;
            backgroundWorker.ReportProgress(progressPercent, new ProgressInformation("Process complete.","See Details for more information",progressPercent));
        }

        /// <summary>
        /// Reads and returns the path of Inf File
        /// </summary>
        /// <param name="InfFileName"></param>
        /// <returns></returns>
        /// 
        public string GetInfFilePath(string InfFileName, CabInformation cabInformation)
        {
            try
            {
                // The search uses only the file name, then prefers a hit whose full path ends with
                // the whole given name, compared without case; for drivers\sas\x86\sas.inf, every
                // sas.inf under ExtractedPath is found and the one under drivers\sas\x86 is
                // picked.
                string driverfilename = Path.GetFileName(InfFileName);
                string[] fileNames = Directory.GetFiles(cabInformation.ExtractedPath, driverfilename, SearchOption.AllDirectories);

                if (fileNames.Length > 0)
                {
                    for (int i = 0; i < fileNames.Length; i++)
                    {
                        if (fileNames[i].EndsWith(InfFileName, true, null))
                        {
                            return fileNames[i];
                        }
                    }

                    //Since Couldn't find the File. Return the first one.
                    return fileNames[0];
                }
            }
            catch (Exception)
            {
                // An error during the search, such as a missing ExtractedPath folder, gives null,
                // the same result as no match.
                return null;
            }
            return null;
        }

        /// <summary>
        /// Imports the Inf files from the Manifest
        /// </summary>
        /// <param name="SelectedCab"></param>
        /// <param name="driverPackage"></param>
        /// <param name="backgroundWorker"></param>
        /// <returns></returns>
        public bool ImportStorageInfFiles(SccmObjectInstallerDellExtensions sccmObjectInstaller,
                                          CabInformation cabInformation,
                                          DriverPackage driverPackage,
                                          BackgroundWorker backgroundWorker)
        {
            // A package whose inf list is null imports nothing and still reports success.
            if (driverPackage.StorageInfFiles == null)
            {
                return true;
            }
            int filesImported = 0;
            int percentImported = 0;
            string infName, infFullPath;
            string releaseId;
            String processStatement;
            String indent = "    ";
            // Both lists count toward the total, so percentages run across inf and oem files
            // together; the oem list is read here, so it must be non-null whenever the inf list
            // is.
            int totalFiles = driverPackage.StorageInfFiles.Count + driverPackage.StorageOemFiles.Count;


            backgroundWorker.ReportProgress(
                    percentImported,
                    new ProgressInformation("Importing Storage drivers into ConfigMgr for Driver Package: " + driverPackage.Name + "...",
                                            "",
                                            "Drivers for Driver Package: " + driverPackage.Name,
                                            percentImported));

            #region Process Inf Files

            foreach (XmlNode fileNode in driverPackage.StorageInfFiles)
            {
                // DestPath is the relative file path inside the cab, which GetInfFilePath resolves
                // under the extracted folder.
                infName = fileNode.Attributes["DestPath"].Value;

                //Update Progress. 
                percentImported = (filesImported * 100) / totalFiles;
                processStatement = (filesImported + 1) + " of " + totalFiles;
                backgroundWorker.ReportProgress(
                    percentImported,
                    new ProgressInformation("Importing " + processStatement + " drivers for Driver Package: " + driverPackage.Name + "...",
                                            infName,
                                            percentImported));
                // The release ID comes from the parent Release node and becomes part of the driver
                // node ID.
                releaseId = fileNode.ParentNode.Attributes["ReleaseID"].Value;
                infFullPath = GetInfFilePath(infName, cabInformation);
                sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Inf Full Path Name : " + infFullPath + "\n");
                // check if the file and corresponding .cat file exist in the cab or not 
                string catFileName = "";
                // GetInfFilePath returns null when the file is not found, and File.Exists is false
                // for null, so such drivers are logged and skipped here without counting toward
                // filesImported.
                if (!File.Exists(infFullPath))
                {
                    /* must log this info and continue */
                    sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Failure Importing Driver - Inf File not found in the Driver CAB: " + infFullPath + "\n");
                    backgroundWorker.ReportProgress(
                     percentImported,
                     new ProgressInformation("Failed to import driver: " + infName,
                                             infName,
                                             indent + "Failed to import driver: " + infName,
                                             percentImported));
                    continue;
                }
                // Multiline makes the caret match at each line start: CatalogFile = sas.cat gives
                // sas.cat, and so does a decorated key such as CatalogFile.NTx86=sas.cat. The
                // captured name may hold only word characters before the .cat extension.
                Regex regexp = new Regex(@"^CatalogFile.*=\s*(?<catfile>\w+\.cat)", RegexOptions.Multiline);
                string infDataInText = File.ReadAllText(infFullPath);
                Match m = regexp.Match(infDataInText);

                if (m.Success)
                {
                    catFileName = m.Groups["catfile"].Value;
                }
                // The cat file is looked for beside the inf by swapping the file name; with no
                // CatalogFile match the name becomes empty, the check points at the folder itself,
                // fails, and the driver is skipped.
                if (!File.Exists(infFullPath.Replace(Path.GetFileName(infFullPath), catFileName)))
                {
                    // log this message and continue 
                    sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Invalid inf File with no corresponding .cat file: " + infName + " - Skip and Continue\n");
                    // Skipped drivers count as handled, so the progress figure still advances past
                    // them.
                    filesImported++;
                    backgroundWorker.ReportProgress(
                    percentImported,
                    new ProgressInformation("Skipped  driver: " + infName + " - no .cat file",
                                            infName,
                                            indent + "Skipped  driver: " + infName + " - no .cat file",
                                            percentImported));
                    continue;
                }

                //Importing Inf Driver. 
                sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Creating the Driver Node \n");
                // A null node, returned for autorun files, imports nothing, yet the file is still
                // counted below.
                XmlNode driverInfXmlNode = this.GetInfXmlNode(sccmObjectInstaller, cabInformation, driverPackage, releaseId, infName, DriverType.Inf);
                if (driverInfXmlNode != null)
                {
                    if (sccmObjectInstaller.ProcessDellDriverPackageImportXmlNode(driverInfXmlNode) ==
                     SccmObjectInstaller.InstallerReturnValue.Success)
                    {
                        sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Successfully imported Driver into ConfigMgr: " + infName + "\n");
                        backgroundWorker.ReportProgress(
                        percentImported,
                        new ProgressInformation("Imported driver: " + infName,
                                                infName,
                                                indent + "Imported driver: " + infName,
                                                percentImported));
                    }
                    else
                    {
                        sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Failure importing Driver into ConfigMgr: " + infName + "\n");
                        backgroundWorker.ReportProgress(
                        percentImported,
                        new ProgressInformation("Failed to import driver: " + infName,
                                                infName,
                                                indent + "Failed to import driver: " + infName,
                                                percentImported));
                        // A failed import moves on without counting the file, so later percentages
                        // are based on a smaller handled count.
                        continue;
                    }
                }
                filesImported++;
            }
            #endregion Process Inf Files
            #region Process Oem Files
            //Introduced this to support for older CAB files that have OEM data in them in-addition to Inf data. 
            //Refefrence: PowerEdge_Cab_1950_A06_4-10-2012.cab
            foreach (XmlNode fileNode in driverPackage.StorageOemFiles)
            {
                // Unlike the inf loop, oem entries are not checked for an existing file or a
                // catalog file before their node is built.
                infName = fileNode.Attributes["DestPath"].Value;

                //Update Progress. 
                percentImported = (filesImported * 100) / totalFiles;
                processStatement = (filesImported + 1) + " of " + totalFiles;
                backgroundWorker.ReportProgress(
                    percentImported,
                    new ProgressInformation("Importing " + processStatement + " drivers for Driver Package: " + driverPackage.Name + "...",
                                            infName,
                                            percentImported));
                releaseId = fileNode.ParentNode.Attributes["ReleaseID"].Value;
                // The same file-name search serves oem files, so a path ending in .oem is resolved
                // just as an inf path would be.
                infFullPath = GetInfFilePath(infName, cabInformation);
                sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Oem Full Path Name : " + infFullPath + "\n");

                //Importing Oem Driver. 
                sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Creating the Driver Node \n");
                XmlNode driverOemXmlNode = this.GetOemXmlNode(sccmObjectInstaller, cabInformation, driverPackage, releaseId, infName, DriverType.Oem);
                if (driverOemXmlNode != null)
                {
                    if (sccmObjectInstaller.ProcessDellDriverPackageImportXmlNode(driverOemXmlNode) ==
                     SccmObjectInstaller.InstallerReturnValue.Success)
                    {
                        sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Successfully imported Driver into ConfigMgr: " + infName + "\n");
                        backgroundWorker.ReportProgress(
                        percentImported,
                        new ProgressInformation("Imported driver: " + infName,
                                                infName,
                                                indent + "Imported driver: " + infName,
                                                percentImported));
                    }
                    else
                    {
                        sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Failure importing Driver into ConfigMgr: " + infName + "\n");
                        backgroundWorker.ReportProgress(
                        percentImported,
                        new ProgressInformation("Failed to import driver: " + infName,
                                                infName,
                                                indent + "Failed to import driver: " + infName,
                                                percentImported));
                        continue;
                    }
                }
                filesImported++;
            }
            #endregion Process Oem Files

            // The result is true whatever happened to individual files; outcomes are reported only
            // through the log and progress messages.
            return true;
        }
        /// <summary>
        /// Returns the list of all already created Driver Packages.
        /// </summary>
        /// <param name="driverPackageList"></param>
        /// <returns></returns>
        public List<DriverPackage> GetDriverPackagesToRecreate(List<DriverPackage> driverPackageList)
        {
            // Keeps only the packages whose name and version already exist on the site, in input
            // order.
            List<DriverPackage> recreateDriverPackageList = new List<DriverPackage>();
            // The installer object is created only to reach its connection for the package lookup.
            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(this.Connection);

            foreach (DriverPackage driverPackage in driverPackageList)
            {
                if (Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.IntegrationKitUtilities.GetPackageByName
                        (sccmObjectInstaller.Connection,
                         driverPackage.Name,
                         Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.IntegrationKitUtilities.PackageType.DriverPackage, // Driver Package
                         driverPackage.Version) != null)
                {
                    recreateDriverPackageList.Add(driverPackage);
                }
            }

            return recreateDriverPackageList;
        }

        /// <summary>
        /// Deletes the Driver Packages mentioned in the List.
        /// </summary>
        /// <param name="driverPackageList"></param>
        public void DeleteDriverPackages(List<DriverPackage> recreateDriverPackageList)
        {
            // Deletion stops with an exception at the first package that cannot be deleted;
            // packages deleted before it stay deleted.
            IntegrationKitUtilities integrationKitUtilities = new IntegrationKitUtilities();
            SccmObjectInstallerDellExtensions sccmObjectInstaller = new SccmObjectInstallerDellExtensions(this.Connection);

            foreach (DriverPackage driverPackage in recreateDriverPackageList)
            {
                if (!integrationKitUtilities.DeletePackage(sccmObjectInstaller.Connection,
                                                           driverPackage.Name,
                                                           IntegrationKitUtilities.PackageType.DriverPackage,
                                                           driverPackage.Version))
                {
                    throw new Exception("Failed to delete Driver Package: " + driverPackage.Name + "[" + driverPackage.PackageID + "].");
                }
            }
        }

        #endregion Public methods

        #region Private Methods.

        /// <summary>
        /// Imports Driver Packages into the ConfigMgr.
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="cabInformation"></param>
        /// <param name="driverPackageList"></param>
        /// <param name="backgroundWorker"></param>
        /// <returns></returns>
        private bool _CreateDriverPackages(
            SccmObjectInstallerDellExtensions sccmObjectInstaller,
            CabInformation cabInformation,
            List<DriverPackage> driverPackageList,
            BackgroundWorker backgroundWorker)
        {
            // These flags make each folder node get processed at most once per call, at the first
            // package of each type in the list.
            bool sccmFolderCreated = false;
            bool storageSccmFolderCreated = false;
            int progressPercent = 0;
            foreach (DriverPackage driverPackage in driverPackageList)
            {
                progressPercent = 0;
                if ((!sccmFolderCreated) && (driverPackage.DriverPackageType == DriverPackage.PackageType.Driver))
                {
                    backgroundWorker.ReportProgress(progressPercent,
                                                     new ProgressInformation("Creating Folder for Driver Packages in ConfigMgr.",
                                                                             string.Empty,
                                                                             progressPercent));
                    // The folder node's result is not checked, so package creation goes ahead
                    // either way.
                    sccmObjectInstaller.ProcessDellDriverPackageImportXmlNode(this.GetFolderXmlNode(sccmObjectInstaller, driverPackage));
                    sccmFolderCreated = true;
                }

                if ((!storageSccmFolderCreated) && (driverPackage.DriverPackageType == DriverPackage.PackageType.StorageDriver))
                {
                    backgroundWorker.ReportProgress(progressPercent,
                                                     new ProgressInformation("Creating Folder for XP Storage Drivers and Driver Packages in ConfigMgr.",
                                                                             string.Empty,
                                                                             progressPercent));
                    sccmObjectInstaller.ProcessDellDriverPackageImportXmlNode(this.GetFolderXmlNode(sccmObjectInstaller, driverPackage));
                    storageSccmFolderCreated = true;
                }

                backgroundWorker.ReportProgress(progressPercent,
                                                new ProgressInformation("Creating Driver Package in ConfigMgr.",
                                                                        driverPackage.Name,
                                                                        progressPercent));
                XmlNode driverPackageXmlNode = this.GetDriverPackageXmlNode(driverPackage);
                // The first package that fails to be created ends the loop with false, and
                // packages after it in the list are not attempted.
                if (sccmObjectInstaller.ProcessDellDriverPackageImportXmlNode(driverPackageXmlNode) !=
                    SccmObjectInstaller.InstallerReturnValue.Success)
                {
                    progressPercent = 50;
                    List<DetailsSection> detailsReport2 = new List<DetailsSection>();
                    DetailsSection detailsSection2 = new DetailsSection();
                    detailsSection2.SectionTitle = "Driver Package: " + driverPackage.Name;
                    detailsSection2.SectionContent = "Failed to create Driver Package in ConfigMgr.";
                    detailsReport2.Add(detailsSection2);
                    backgroundWorker.ReportProgress(progressPercent,
                                                    new ProgressInformation("Failed to create Driver Package in ConfigMgr.",
                                                                            string.Empty,
                                                                            detailsReport2,
                                                                            progressPercent));
                    return false;
                }
                progressPercent = 100;
                List<DetailsSection> detailsReport = new List<DetailsSection>();
                DetailsSection detailsSection = new DetailsSection();
                detailsSection.SectionTitle = "Driver Package: " + driverPackage.Name;
                detailsSection.SectionContent = "Driver Package successfully created.";
                detailsReport.Add(detailsSection);
                backgroundWorker.ReportProgress(progressPercent,
                                                new ProgressInformation("Driver Package successfully created in ConfigMgr.",
                                                                        "See Details for more information",
                                                                        detailsReport,
                                                                        progressPercent));

                // Storage drivers are imported only after their package node has been processed,
                // and each driver node names that package through the shared package ID.
                if (driverPackage.DriverPackageType == DriverPackage.PackageType.StorageDriver)
                {
                    ImportStorageInfFiles(sccmObjectInstaller,
                                          cabInformation,
                                          driverPackage,
                                          backgroundWorker);
                }
            }
            return true;
        }

        /// <summary>
        /// Creates and returns the Xml Node for Driver Pacakge.
        /// </summary>
        /// <param name="driverPackage"></param>
        /// <returns></returns>
        private XmlNode GetDriverPackageXmlNode(DriverPackage driverPackage)
        {
            // PackageID PKG1, platform ModelX, OS type win7 and architecture x86 give the ID
            // PKG1_MODELX_WIN7_X86, the same value the driver nodes put in their PACKAGE_ID.
            string xmlData = DriverPackageXmlTemplate.Replace("%ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());
            xmlData = xmlData.Replace("%NAME%", driverPackage.Name);

            xmlData = xmlData.Replace("%DESCRIPTION%", driverPackage.Description);
            xmlData = xmlData.Replace("%VERSION%", driverPackage.Version);
            xmlData = xmlData.Replace("%ISRELATIVETO%", driverPackage.IsRelativeTo);
            xmlData = xmlData.Replace("%PACKAGE_SOURCE_PATH%", driverPackage.PkgSourcePath);
            
            // These folder names match the package folders created by GetFolderXmlNode, so each
            // package goes into the folder for its type.
            string finalXmlData = xmlData.Replace("%FOLDER_NAME%", (driverPackage.DriverPackageType == DriverPackage.PackageType.StorageDriver) ? "Dell XP Storage Driver Packages" : @"Dell System Cab Driver Packages");
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(finalXmlData);
            // The template starts with its root element, so FirstChild is the DriverPackage
            // element itself.
            return xmlDocument.FirstChild;
        }

        /// <summary>
        /// Returns the Inf Xml Node.
        /// </summary>
        /// <param name="driverPackage"></param>
        /// <param name="releaseID"></param>
        /// <param name="infFileName"></param>
        /// <returns></returns>
        private XmlNode GetInfXmlNode(SccmObjectInstallerDellExtensions sccmObjectInstaller,
            CabInformation cabInformation, DriverPackage driverPackage, string releaseID, string infFileName, DriverType driverType)
        {
            // The check on autorun.inf is case-sensitive Contains, and a null name also yields no
            // node.
            if ((infFileName == null) || (infFileName.Contains("autorun.inf")))
            {
                return null;
            }
            sccmObjectInstaller.WriteDriverImportLog(": GetInfXmlNode :InfFileName is + " + infFileName + "\n");
            // Every storage driver gets five categories: upper-cased platform, OS type,
            // architecture and version, plus the fixed STORAGE.
            string categories = CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Platform.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.OSType.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Architecture.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Version.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", "STORAGE");

            // When the file cannot be found, Path.GetDirectoryName receives null and returns null,
            // and Replace with null inserts an empty driver path.
            string driverRootFolder = Path.GetDirectoryName(GetInfFilePath(infFileName, cabInformation));

            // UniqueIdNumber is appended so two drivers with the same release and file name still get
            // distinct IDs; it grows for the life of this instance.
            string xmlData = InfXmlTemplate.Replace("%ID%", "DRVR_" + releaseID + "_" + Path.GetFileNameWithoutExtension(infFileName)+"_"+ this.UniqueIdNumber);
            xmlData = xmlData.Replace("%DRIVER_PATH%", driverRootFolder);
            xmlData = xmlData.Replace("%CATEGORIES%", categories);
            //Only the part after the last "\" is required.
            xmlData = xmlData.Replace("%INF_FILE%", Path.GetFileName(infFileName));

            string finalXmlData = xmlData.Replace("%PACKAGE_ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());
            finalXmlData = finalXmlData.Replace("%FOLDER_NAME%", @"Dell XP Storage Drivers");
            // Incremented after use: release R123, file sas.inf and a counter of 4 give
            // DRVR_R123_sas_4, and the next driver gets 5.
            UniqueIdNumber++;
            XmlDocument xmlDocument = new XmlDocument();
            sccmObjectInstaller.WriteDriverImportLog(": GetInfXmlNode :" + finalXmlData + "\n");
            // FirstChild is the Driver element, since the filled template has no XML declaration
            // before it.
            xmlDocument.LoadXml(finalXmlData);
            return xmlDocument.FirstChild;
        }
        /// <summary>
        /// Returns the OEM xml Node
        /// </summary>
        /// <param name="cabinformation"></param>
        /// <param name="driverPackage"></param>
        /// <param name="releaseID"></param>
        /// <param name="oemFileName"></param>
        /// <param name="driverType"></param>
        /// <returns></returns>
        private XmlNode GetOemXmlNode(SccmObjectInstallerDellExtensions sccmObjectInstaller,
        CabInformation cabinformation, DriverPackage driverPackage, string releaseID, string oemFileName, DriverType driverType)
        {
            // Oem names containing autorun.oem, or a null name, give no node, the same rule the
            // inf builder applies to autorun.inf.
            if ((oemFileName == null) || (oemFileName.Contains("autorun.oem")))
            {
                return null;
            }
            sccmObjectInstaller.WriteDriverImportLog(": GetOemXmlNode :OEMFileName is + " + oemFileName + "\n");
            // The category set is the same five values as for inf drivers, so both kinds of
            // storage driver carry identical categories.
            string categories = CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Platform.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.OSType.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Architecture.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", driverPackage.Version.ToUpper()) +
                               CategoriesXmlTemplate.Replace("%CATEGORY_NAME%", "STORAGE");

            // The oem file is located with the inf search helper, so the same preference for a
            // full-path match and the null-to-empty driver path apply.
            string driverRootFolder = Path.GetDirectoryName(GetInfFilePath(oemFileName, cabinformation));

            // Same ID scheme as inf drivers, sharing the one UniqueIdNumber counter, so IDs stay
            // distinct across both kinds.
            string xmlData = oemXmlTemplate.Replace("%ID%", "DRVR_" + releaseID + "_" + Path.GetFileNameWithoutExtension(oemFileName) + "_" + this.UniqueIdNumber);
            xmlData = xmlData.Replace("%DRIVER_PATH%", driverRootFolder);
            xmlData = xmlData.Replace("%CATEGORIES%", categories);
            //Only the part after the last "\" is required.
            xmlData = xmlData.Replace("%OEM_FILE%", Path.GetFileName(oemFileName));

            // The package ID matches GetDriverPackageXmlNode's ID for the same package, linking
            // each oem driver to its storage package.
            string finalXmlData = xmlData.Replace("%PACKAGE_ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());

            finalXmlData = finalXmlData.Replace("%FOLDER_NAME%", @"Dell XP Storage Drivers");
           
            // Increments the same counter as GetInfXmlNode, so oem and inf IDs never reuse a
            // number within one instance.
            UniqueIdNumber++;
            XmlDocument xmlDocument = new XmlDocument();
            sccmObjectInstaller.WriteDriverImportLog(": GetoemXmlNode :" + finalXmlData + "\n");
            xmlDocument.LoadXml(finalXmlData);
            return xmlDocument.FirstChild;
        }

        /// <summary>
        /// Returns Folder Xml Node.
        /// </summary>
        /// <param name="sccmObjectInstaller"></param>
        /// <param name="driverPackage"></param>
        /// <returns></returns>
        private XmlNode GetFolderXmlNode(SccmObjectInstallerDellExtensions sccmObjectInstaller, DriverPackage driverPackage)
        {
            // Storage packages need two folders, one for the packages and one for the drivers
            // placed in them, while ordinary packages need only a package folder.
            string finalXmlData = string.Empty;

            if (driverPackage.DriverPackageType == DriverPackage.PackageType.StorageDriver)
            {
                finalXmlData = FolderXmlTemplate.Replace("%FOLDER_ID%", "DELL_STRG_DRIVER_PKG")
                                                    .Replace("%FOLDER_NAME%", "Dell XP Storage Driver Packages")
                                                    .Replace("%OBJECT_TYPE%", "DriverPackage")
                                + FolderXmlTemplate.Replace("%FOLDER_ID%", "DELL_DRIVER")
                                                    .Replace("%FOLDER_NAME%", "Dell XP Storage Drivers")
                                                    .Replace("%OBJECT_TYPE%", "Driver");
            }
            else
            {
                finalXmlData = FolderXmlTemplate.Replace("%FOLDER_ID%", "DELL_DRIVER_PKG")
                                                    .Replace("%FOLDER_NAME%", "Dell System Cab Driver Packages")
                                                    .Replace("%OBJECT_TYPE%", "DriverPackage");
            }
            XmlDocument xmlDocument = new XmlDocument();
            // Wrapping in a Folders root lets one or two Folder elements be returned as a single
            // node, so FirstChild here is that root rather than a Folder.
            xmlDocument.LoadXml("<Folders>" + finalXmlData + "</Folders>");
            return xmlDocument.FirstChild;
        }

        #endregion Private Methods.
    }
}
