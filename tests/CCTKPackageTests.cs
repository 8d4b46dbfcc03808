/*
 * Builds a real MSI with the wixl tool from a minimal WiX source and reads it through MsiInfo. The
 * test then checks that CCTKPackage takes its version from the product Version and embeds that
 * version in both the package name and the source path.
 */
using System;
using System.IO;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The toolkit package described from its MSI.
    /// </summary>
    public class CCTKPackageTests
    {
        [Fact]
        public void DescribesTheToolkitPackageFromItsMsi()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                site.Write("toolkit.wxs", "<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'><Product Id='*' Name='Toolkit' Language='1033' Version='2.1.0' Manufacturer='Test'"
                    + " UpgradeCode='12345678-1234-1234-1234-123456789012'><Package InstallerVersion='200' Compressed='yes' /><Directory Id='TARGETDIR' Name='SourceDir' /></Product></Wix>");
                // The Version 2.1.0 in the WiX source is the value the assertions depend on; the
                // name, the manufacturer and the upgrade code only make the MSI valid.
                TestSite.Run("wixl", site.Folder, "-o", "toolkit.msi", "toolkit.wxs");
                CCTKPackage package = new CCTKPackage();

                package.PopulateFromMsiInfo(new MsiInfo(Path.Combine(site.Folder, "toolkit.msi")));

                Assert.Equal(new Version(2, 1, 0), package.VersionInfo);
                Assert.Equal("Dell Client Configuration ToolKit 2.1.0", package.UniquePackageName);
                // The expected path is relative, with the version folder and CCTK joined by
                // Path.Combine, so those separators follow the running platform.
                Assert.Equal(Path.Combine(@"OSD\lib\Packages\Deployment\Dell\Client", "2.1.0", "CCTK"), package.PkgSourcePath);
            }
        }
    }
}
