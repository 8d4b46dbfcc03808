/*
 * Tests run BootImageUtils against a TestSite that holds boot image packages as XML beside a share
 * folder. In the main test, CabUtils first reads and extracts a CAB, and GetBootImages fills a
 * list. CreateBootImage then copies a source WIM to the share and records a new package that
 * references the CAB's drivers. GetBootImagesToRecreate finds that package again and
 * DeleteBootImages removes it from the site. The other tests call the description, version-check
 * and naming helpers directly, some without a connection.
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
    /// Boot images made with the drivers of a CAB.
    /// </summary>
    public class BootImageUtilsTests
    {
        /// <summary>
        /// The PackageID and the source WIM name both end in the architecture code, so each image
        /// gets its own ID and file; code "9" points at boot9.wim under %FOLDER%.
        /// </summary>
        private static string BootImagePackage(string name, string architecture, string version, string description)
        {
            return "<SMS_BootImagePackage PackageID='ABC0000" + architecture + "' Name='" + name + "' Architecture='" + architecture + "' Version='" + version
                + "' Description='" + description + "' PkgSourcePath='%FOLDER%/boot" + architecture + ".wim' />";
        }

        [Fact]
        public void CreatesABootImageWithTheCabsDriversAndDeletesItForARecreate()
        {
            using (TestSite site = new TestSite("ABC", BootImagePackage("Itanium", "6", "6.1", "") + BootImagePackage("Boot image (x86)", "0", "6.1.7600.16385", "Source")
                + BootImagePackage("Boot image (x64)", "9", "6.1.7600.16385", "Source &amp; tools")))
            {
                File.WriteAllText(Path.Combine(site.Folder, "boot9.wim"), "wim");
                CabUtils cabUtils = new CabUtils(site.Connection);
                CabInformation cab = cabUtils.GetCabInformation(site.MakeCab("E6400-A02", "x86", "x64"));
                List<ProgressInformation> reports = new List<ProgressInformation>();
                cabUtils.ExtractAllFromCab(cab.FileName, cab.ExtractedPath, 100, TestSite.Worker(reports));
                BootImageUtils bootImageUtils = new BootImageUtils(site.Connection);
                List<BootImage> bootImages = new List<BootImage>();

                // GetBootImages returns just the architecture-6 image's name while filling the
                // list that CreateBootImage then uses.
                Assert.Equal(new[] { "Itanium" }, bootImageUtils.GetBootImages(bootImages));
                bootImageUtils.CreateBootImage(bootImages, cab, TestSite.Worker(reports));

                // The created name joins the OS family from version 6.1, the CAB version A02 and
                // the architecture x64.
                XmlElement created = (XmlElement)site.Read().SelectSingleNode("//SMS_BootImagePackage[@Name='Dell Client Win7PE Boot Image (A02) x64']");
                Assert.Equal("9", created.GetAttribute("Architecture"));
                // The new description is the source description, then Environment.NewLine, then a
                // line naming the CAB version.
                Assert.Equal("Source & tools" + Environment.NewLine + "Contains Dell Drivers Version: A02", created.GetAttribute("Description"));
                Assert.Equal("wim", File.ReadAllText(Path.Combine(site.Share, "OSD/Lib/BootImages/Dell/Client/x64/OEM_BOOT_IMAGE_x64.wim")));
                Assert.Equal(new[] { "e1k.inf", "iastor.inf" }, created.GetAttribute("ReferencedDrivers").Split(';').Select(Path.GetFileName).OrderBy(name => name));
                ProgressInformation completed = reports.Single(report => report.Status == "Completed Boot Image 2 of 2 ...");
                // The completion report's last details section lists each INF with its version,
                // separated by two tabs.
                Assert.Contains("iastor.inf\t\t9.6", completed.DetailsSections.Last().SectionContent);
                Assert.Equal("Created 1 boot image(s). See Details below for more information.", reports.Last().Item);

                // The image just created is found again by name and deleted, leaving no package of
                // that name in the site.
                List<BootImage> existing = bootImageUtils.GetBootImagesToRecreate(bootImages, cab);
                bootImageUtils.DeleteBootImages(new SccmObjectInstallerDellExtensions(site.Connection), existing);

                Assert.Equal(new[] { "Dell Client Win7PE Boot Image (A02) x64" }, existing.Select(bootImage => bootImage.SourceName));
                Assert.Null(site.Read().SelectSingleNode("//SMS_BootImagePackage[@Name='Dell Client Win7PE Boot Image (A02) x64']"));
            }
        }

        /// <summary>
        /// In the first case the version line is added after "\n". In the second, the blank line is
        /// dropped, A02 joins the existing list after a comma, and the other line is kept.
        /// </summary>
        [Theory]
        [InlineData("Boot image", "Boot image" + "\n" + "Contains Dell Drivers Version: A02")]
        [InlineData("Boot image\n\nContains Dell Drivers Version: A01\nOther Version: B1", "Boot image\nContains Dell Drivers Version: A01,A02\nOther Version: B1")]
        public void AddsTheCabVersionToTheDescription(string description, string expected)
        {
            BootImageUtils bootImageUtils = new BootImageUtils(null);

            Assert.Equal(expected, bootImageUtils.GetBootImageDescription(description, "A02"));
        }

        /// <summary>
        /// A02 already listed gives a warning containing "same", A03 gives "lower", and A01, an
        /// unparsable version or no driver line gives an empty warning.
        /// </summary>
        [Theory]
        [InlineData("Contains Dell Drivers Version: A01, A02", "same")]
        [InlineData("Contains Dell Drivers Version: A03", "lower")]
        [InlineData("Contains Dell Drivers Version: A01", null)]
        [InlineData("Contains Dell Drivers Version: Unknown", null)]
        [InlineData("No driver line", null)]
        public void AllowsOnlyNewerDriversThanTheBootImageHolds(string description, string refusal)
        {
            using (TestSite site = new TestSite("ABC", BootImagePackage("Boot image", "0", "6.1", description)))
            {
                BootImageUtils bootImageUtils = new BootImageUtils(site.Connection);
                List<BootImage> bootImages = new List<BootImage>();
                bootImageUtils.GetBootImages(bootImages);
                CabInformation cab = new CabInformation("E6400-A02.cab");
                cab.Version = "A02";

                string warning = bootImageUtils.AreDriversAllowedInBootImage(bootImages.Single(), cab);

                // An empty warning means the drivers are allowed; any refusal text is non-empty.
                Assert.Equal(refusal == null, warning.Length == 0);
                Assert.Contains(refusal ?? string.Empty, warning);
            }
        }

        /// <summary>
        /// The OS version alone picks the family: 6.1 gives Win7PE, 6.0 gives VistaPE, and 10.0
        /// gives plain WinPE, with x86 coming from architecture code "0".
        /// </summary>
        [Theory]
        [InlineData("6.1.7600", "Dell Client Win7PE Boot Image (A02) x86")]
        [InlineData("6.0.6001", "Dell Client VistaPE Boot Image (A02) x86")]
        [InlineData("10.0.19041", "Dell Client WinPE Boot Image (A02) x86")]
        public void NamesTheBootImageByItsOSVersion(string version, string name)
        {
            BootImage bootImage = new BootImage("Boot image", "0");
            bootImage.OSVersion = new Version(version);
            CabInformation cab = new CabInformation("E6400-A02.cab");
            cab.Version = "A02";

            Assert.Equal(name, new BootImageUtils(null).GenerateBootImageName(bootImage, cab));
        }
    }
}
