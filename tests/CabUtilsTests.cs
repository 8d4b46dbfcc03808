/*
 * Tests cover CabUtils reading a CAB that TestSite builds and turning it into site driver
 * packages. GetCabInformation parses the file name and the CAB's OS entries into a CabInformation.
 * That object then answers architecture, boot-image and INF questions, and it is passed to
 * CreateDriverPackages, which writes packages, drivers, categories and copied files to the site.
 * Other tests exercise the storage-category lookup, the INF path search and the rejection of bad
 * input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Reading a driver CAB and importing it as driver packages.
    /// </summary>
    public class CabUtilsTests
    {
        /// <summary>
        /// Builds a boot image with the given architecture code and OS version for the CAB's
        /// support checks.
        /// </summary>
        private static BootImage BootImage(string architectureCode, string version)
        {
            BootImage bootImage = new BootImage("Boot image", architectureCode);
            bootImage.OSVersion = new Version(version);
            return bootImage;
        }

        [Fact]
        public void ReadsTheCab()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                CabUtils cabUtils = new CabUtils(site.Connection);

                // The file name "E6400-A02" splits at the hyphen into platform E6400 and version
                // A02.
                CabInformation cab = cabUtils.GetCabInformation(site.MakeCab("E6400-A02", "x86", "x64"));

                Assert.Equal("E6400", cab.Platform);
                Assert.Equal("A02", cab.Version);
                // One OS entry per architecture passed to MakeCab, in the order given.
                Assert.Equal(new[] { "winpe winpe 6.1 x86", "winpe winpe 6.1 x64" },
                    cab.CabDriverInformationList.Select(os => os.OSName + " " + os.OSType + " " + os.OSVersion + " " + os.Architecture));
                // The architectures come back as x64, x86, the reverse of the order the CAB was
                // built with.
                Assert.Equal(new[] { "x64", "x86" }, cabUtils.GetSupportedArchitectures(cab));
                Assert.False(cab.ContainsWinXPDrivers());
                // The same x64 image is supported at 6.1 but not at 10.0, matching the CAB's only
                // OS version, 6.1.
                Assert.True(cab.IsBootImageSupported(BootImage("9", "6.1.7600")));
                Assert.False(cab.IsBootImageSupported(BootImage("9", "10.0.19041")));
                // Each INF entry is a string array with the file name at index 0 and its version
                // at index 1.
                Assert.Equal(new[] { "e1k.inf 1.2", "iastor.inf 9.6" },
                    cab.GetInfFileInformation(BootImage("0", "6.1.7600")).Select(file => file[0] + " " + file[1]));
            }
        }

        [Fact]
        public void ImportsTheCabAsDriverPackagesAndDeletesThemForARecreate()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                CabUtils cabUtils = new CabUtils(site.Connection);
                CabInformation cab = cabUtils.GetCabInformation(site.MakeCab("E6400-A02", "x86", "x64"));
                // Only x86 is requested, so every package created below is x86.
                List<DriverPackage> packages = cabUtils.GetDriverPackages(cab, new List<string> { "x86" }, true);
                List<ProgressInformation> reports = new List<ProgressInformation>();

                cabUtils.CreateDriverPackages(cab, packages, TestSite.Worker(reports));

                XmlDocument created = site.Read();
                // The name pattern is platform-OS-architecture-version, with a second "-Storage"
                // package for the mass-storage drivers.
                Assert.Equal(new[] { "E6400-winpe-x86-A02", "E6400-winpe-x86-A02-Storage" },
                    created.SelectNodes("//SMS_DriverPackage/@Name").Cast<XmlNode>().Select(name => name.Value));
                string storagePackageID = created.SelectSingleNode("//SMS_DriverPackage[@Name='E6400-winpe-x86-A02-Storage']/@PackageID").Value;
                // Each driver row sets either INFFile or OEMFile, so joining the two yields one
                // file name per row.
                Assert.Equal(new[] { "iastor.inf", "txtsetup.oem" },
                    created.SelectNodes("//SMS_Driver[@DriverPackageID='" + storagePackageID + "']").Cast<XmlElement>().Select(driver => driver.GetAttribute("INFFile") + driver.GetAttribute("OEMFile")));
                // Category names are the package name parts upper-cased, plus STORAGE for the
                // storage package.
                Assert.Equal(new[] { "E6400", "WINPE", "X86", "A02", "STORAGE" },
                    created.SelectNodes("//SMS_CategoryInstance/@Name").Cast<XmlNode>().Select(name => name.Value));
                Assert.True(File.Exists(Path.Combine(site.Share, "OSD/Lib/DriverPackages/Dell/Client/E6400-A02/winpe/x86/storage/R200/iastor.inf")));
                Assert.Contains(reports, report => report.Status == "Imported driver: winpe/x86/storage/R200/iastor.inf");
                Assert.Equal("Process complete.", reports.Last().Status);

                // Both packages just created are found again, and deleting them leaves no driver
                // package in the site.
                List<DriverPackage> existing = cabUtils.GetDriverPackagesToRecreate(packages);
                cabUtils.DeleteDriverPackages(existing);

                Assert.Equal(2, existing.Count);
                Assert.Empty(site.Read().SelectNodes("//SMS_DriverPackage"));
            }
        }

        /// <summary>
        /// Storage enabled returns both files, Storage disabled still returns true but no files,
        /// and a missing category file returns false.
        /// </summary>
        [Theory]
        [InlineData("<Category name='Storage' enabled='true' /><Category name='Network' enabled='false' />", true, "iastor.inf", "txtsetup.oem")]
        [InlineData("<Category name='Storage' enabled='false' />", true, null, null)]
        [InlineData(null, false, null, null)]
        public void SelectsTheStorageFilesOfTheEnabledCategories(string categories, bool found, string infFile, string oemFile)
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                CabUtils cabUtils = new CabUtils(site.Connection);
                CabInformation cab = cabUtils.GetCabInformation(site.MakeCab("E6400-A02", "x86"));
                // The site's default category file is removed first, so each case sees only the
                // file it writes, or none at all.
                File.Delete(Path.Combine(site.InstallationFolder, "MassStorageCategory.xml"));
                if (categories != null)
                {
                    site.Write(Path.Combine(site.InstallationFolder, "MassStorageCategory.xml"), "<MassStorageDrivers>" + categories + "</MassStorageDrivers>");
                }
                DriverPackage package = new DriverPackage();
                package.Architecture = "x86";

                Assert.Equal(found, cabUtils.SetStorageCategory(cab, package));
                // A found category is reported as "MassStorage" whatever the category's own name;
                // with no file it is empty.
                Assert.Equal(found ? "MassStorage" : string.Empty, package.StorageCategory);
                Assert.Equal(infFile, package.StorageInfFiles == null ? null : Path.GetFileName(package.StorageInfFiles.Cast<XmlNode>().Single().Attributes["SrcPath"].Value));
                Assert.Equal(oemFile, package.StorageOemFiles == null ? null : Path.GetFileName(package.StorageOemFiles.Cast<XmlNode>().Single().Attributes["SrcPath"].Value));
            }
        }

        [Fact]
        public void PrefersTheInfFileWhosePathEndsWithTheManifestPath()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                CabInformation cab = new CabInformation("E6400-A02.cab");
                cab.ExtractedPath = site.Folder;
                // Two INF files share a name but sit in different architecture folders.
                string first = site.Write(Path.Combine("winpe", "x86", "a.inf"), "x86");
                string second = site.Write(Path.Combine("winpe", "x64", "a.inf"), "x64");
                CabUtils cabUtils = new CabUtils(site.Connection);

                Assert.Equal(first, cabUtils.GetInfFilePath(Path.Combine("x86", "a.inf"), cab));
                Assert.Equal(second, cabUtils.GetInfFilePath(Path.Combine("x64", "a.inf"), cab));
                // An ending that matches neither path still returns one of the same-named files
                // instead of null.
                Assert.Contains(cabUtils.GetInfFilePath(Path.Combine("ia64", "a.inf"), cab), new[] { first, second });
                // Null only when no file of that name exists under the extracted path.
                Assert.Null(cabUtils.GetInfFilePath("b.inf", cab));
            }
        }

        [Fact]
        public void RefusesACabWithoutOSNodesAndAConnectionWithoutSiteCode()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            using (TestSite noSiteCode = new TestSite(string.Empty, string.Empty))
            {
                string cab = site.MakeCab("E6400-A02", "x86");
                string empty = site.MakeCab("Empty-A01");

                Assert.Contains("Invalid Cab", Assert.Throws<Exception>(() => new CabUtils(site.Connection).GetCabInformation(empty)).Message);
                // A valid CAB is refused the same way when the connection's site code is empty.
                Assert.Contains("Invalid Cab", Assert.Throws<Exception>(() => new CabUtils(noSiteCode.Connection).GetCabInformation(cab)).Message);
            }
        }
    }
}
