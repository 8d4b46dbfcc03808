/*
 * Tests cover the client deployment console pieces: the two task step pages built from
 * SmsPageData, the about box they open from their support link, and the create-task-sequence
 * dialog. TestSite fakes registry values, files and the site's package XML. ToolkitSite adds
 * toolkit packages, the site identification values, and template and config files whose paths the
 * vendor key holds. The utilities then pick the newest toolkit package by version, merge its error
 * codes into both documents and rewrite the template's package reference.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.OemDeployment;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The step pages, the about box and the create-task-sequence dialog.
    /// </summary>
    public class ClientDeploymentTests
    {
        /// <summary>
        /// The step test sets its InstallationDirectory only under VendorKey64, the Wow6432Node
        /// copy, while ToolkitSite stores the template and config paths under VendorKey.
        /// </summary>
        private const string VendorKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Torritix\Client Deployment";
        private const string VendorKey64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Torritix\Client Deployment";
        private const string Identification = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\SMS\Identification";
        private const string ToolkitFolder = @"OSD\lib\Packages\Deployment\Dell\Client\";
        /// <summary>
        /// The variable holds escaped XML whose result codes get merged, and the step's package
        /// TTX00001 is the placeholder that the config's PackageIdReplacement maps to the toolkit
        /// title.
        /// </summary>
        private const string Template = "<sequence><step type='OEM_ClientDeploymentAction' name='Set BIOS Config' package='TTX00001'><defaultVarList>"
            + "<variable name='DellClientClientActions'>&lt;Actions&gt;&lt;ResultCodes&gt;&lt;ResultCode Code='0' /&gt;&lt;/ResultCodes&gt;&lt;/Actions&gt;</variable>"
            + "</defaultVarList></step></sequence>";
        private const string Config = "<Configuration><ResultCodes><ResultCode Code='0' /></ResultCodes><CustomRebootOptions><PackageIdReplacement>"
            + "<Package ID='TTX00001' Title='Client Configuration ToolKit' /></PackageIdReplacement></CustomRebootOptions></Configuration>";

        /// <summary>
        /// The source path puts the version folder under ToolkitFolder, which is where ToolkitSite
        /// writes the error codes for 2.1.0.
        /// </summary>
        private static string Toolkit(string id, string name, string version)
        {
            return "<SMS_Package PackageID='" + id + "' Name='" + name + "' Version='" + version + "' PkgSourcePath='\\\\SRV\\SMS_ABC\\" + ToolkitFolder + version + "\\CCTK' />";
        }

        /// <summary>
        /// A site with the toolkit packages, ConfigMgr installed in its folder with the error codes of
        /// version 2.1.0 (as ResultCode 0 and 119), and the vendor's template and config files.
        /// </summary>
        private static TestSite ToolkitSite(string packages)
        {
            TestSite site = new TestSite("ABC", packages);
            site.SetRegistryValue(Identification, "Installation Directory", site.Folder);
            site.SetRegistryValue(Identification, "Site Server", "SRV");
            site.SetRegistryValue(Identification, "Site Code", "ABC");
            site.SetRegistryValue(VendorKey, "TemplateFile", site.Write("template.xml", Template));
            site.SetRegistryValue(VendorKey, "ConfigFile", site.Write("config.xml", Config));
            // Backslashes become slashes so the relative path works with site.Write; only the
            // 2.1.0 folder gets an error codes file.
            site.Write(ToolkitFolder.Replace('\\', '/') + "2.1.0/CCTK/CCTKErrorCodes.xml", "<ErrorCodes><ResultCode Code='0' /><ResultCode Code='119' /></ErrorCodes>");
            return site;
        }

        [Fact]
        public void TheDeploymentStepCarriesTheVendorsValuesAndWritesTheTraceLog()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                site.SetRegistryValue(VendorKey64, "InstallationDirectory", site.Folder);
                SmsPageData pageData = new SmsPageData(site.Connection, TestSite.Xml("<sequence />"), null);

                using (DellClientDeploymentCustomAction page = new DellClientDeploymentCustomAction(pageData))
                using (DellClientDeploymentCustomActionOptions options = new DellClientDeploymentCustomActionOptions(pageData))
                {
                    Assert.Equal("Client Deployment", TestSite.Find<RichTextBox>(page, "textBoxFormHeader").Text);
                    Assert.NotNull(TestSite.Find<PictureBox>(page, "pictureBoxOEMLogo").Image);
                    Assert.Equal(new[] { "Torritix", "TTX", "Client Deployment", "OEM_ClientDeploymentAction", "OEM_CustomRebootAction" },
                        new[] { page.OemName, page.OemShortName, page.TaskStepName, page.DeploymentWmiClassName, page.RebootWmiClassName });
                    Assert.Contains("DellClientDeploymentCustomAction: trace log started", File.ReadAllText(Path.Combine(site.Folder, "ClientDeployment.log")));
                    Assert.Equal("Deployment Options", options.Title);
                }
            }
        }

        [Fact]
        public void TheRebootStepCarriesItsOwnValues()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                SmsPageData pageData = new SmsPageData(site.Connection, TestSite.Xml("<sequence />"), null);

                using (DellCustomRebootAction_Extension page = new DellCustomRebootAction_Extension(pageData))
                using (DellCustomRebootActionOptions options = new DellCustomRebootActionOptions(pageData))
                {
                    // BaseRegistryKey is relative, with no hive and no Wow6432Node part.
                    Assert.Equal(new[] { "Torritix", "TTX", "Custom Reboot", "OEM_CustomRebootAction", @"SOFTWARE\Torritix\Client Deployment" },
                        new[] { page.OemName, page.OemShortName, page.TaskStepName, page.RebootWmiClassName, page.BaseRegistryKey });
                    Assert.Equal("Deployment Options", options.Title);
                }
            }
        }

        [Fact]
        public void EachSupportLinkOpensTheAboutBox()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            {
                SmsPageData pageData = new SmsPageData(site.Connection, TestSite.Xml("<sequence />"), null);
                // Both page types derive from ServerDeploymentCustomAction, so one loop finds the
                // same named link on each.
                foreach (ServerDeploymentCustomAction page in new ServerDeploymentCustomAction[] { new DellClientDeploymentCustomAction(pageData), new DellCustomRebootAction_Extension(pageData) })
                {
                    LinkLabel link = TestSite.Find<LinkLabel>(page, "linkSupport");
                    // OnLinkClicked is protected, so reflection raises the LinkClicked event on
                    // the first link as a user click would.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });

                    // Single requires exactly one open about box, and disposing it here keeps the
                    // next iteration from finding two.
                    using (DellAbout about = Application.OpenForms.OfType<DellAbout>().Single())
                    {
                        Assert.Equal("About Client Deployment", about.Text);
                        Assert.Equal("Client Deployment", TestSite.Find<RichTextBox>(about, "textBoxFormHeader").Text);
                        Assert.StartsWith("Task sequence steps", TestSite.Find<RichTextBox>(about, "richTextBoxCenterContent").Text);
                        Assert.Equal("Copyright and licence", TestSite.Find<LinkLabel>(about, "linkCopyright").Text);
                        Assert.Equal("Technical support", TestSite.Find<LinkLabel>(about, "linkSupport").Text);
                    }
                    // The pages are created in the array and not in a using block, so each is
                    // disposed explicitly.
                    page.Dispose();
                }
            }
        }

        [Fact]
        public void CreateMergesTheNewestToolkitIntoTheTemplateAndAddsTheTaskSequence()
        {
            // Toolkits 2.0.0 and 2.1.0 exist, and only 2.1.0 has an error codes file under its
            // version folder.
            using (TestSite site = ToolkitSite(Toolkit("ABC00001", "Client Configuration ToolKit", "2.0.0") + Toolkit("ABC00002", "Client Configuration ToolKit", "2.1.0")))
            using (DellClientDeploymentCustomAction page = new DellClientDeploymentCustomAction(new SmsPageData(site.Connection, TestSite.Xml("<sequence />"), null)))
            using (Form dialog = page.CreateOverrideDialog())
            {
                Assert.IsType<DellCreateTaskSequenceDialog_Extension>(dialog);
                // Button.PerformClick raises Click only when the button can be selected, which
                // requires the form to be visible.
                dialog.Show();

                TestSite.Find<Button>(dialog, "btnCreate").PerformClick();

                XmlDocument template = new XmlDocument();
                template.Load(Path.Combine(site.Folder, "template.xml"));
                // The template file on disk now holds result codes 0 and 119, read back unescaped
                // through InnerText.
                Assert.Equal("<Actions><ResultCodes><ResultCode Code=\"0\" /><ResultCode Code=\"119\" /></ResultCodes></Actions>",
                    template.SelectSingleNode("//variable").InnerText);
                Assert.Equal("TTX00001", template.SelectSingleNode("//step/@package").Value);
                XmlDocument config = new XmlDocument();
                config.Load(Path.Combine(site.Folder, "config.xml"));
                // The config file also ends up with two result codes.
                Assert.Equal(2, config.SelectNodes("/Configuration/ResultCodes/ResultCode").Count);
                XmlElement taskSequence = (XmlElement)site.Read().SelectSingleNode("//SMS_TaskSequencePackage");
                Assert.Equal("Client Deployment Task Sequence", taskSequence.GetAttribute("Name"));
                Assert.Equal("ABC00002", TestSite.Xml(taskSequence.GetAttribute("Sequence")).SelectSingleNode("//step/@package").Value);
            }
        }

        [Fact]
        public void TakesTheNewestToolkitPackageWhateverTheCaseOfItsName()
        {
            // 2.10.0 wins over 2.9.1, so versions are compared numerically and not as text; the
            // name matches without regard to case, and "Other ToolKit" is ignored despite its
            // higher version.
            using (TestSite site = ToolkitSite(Toolkit("ABC00001", "Client Configuration ToolKit", "2.9.1") + Toolkit("ABC00002", "client configuration toolkit", "2.10.0")
                + Toolkit("ABC00003", "Other ToolKit", "9.0")))
            {
                XmlDocument taskSequence = new CreateTaskSequenceDialog_ExtensionsUtils().FixCCTKPackageReference(site.Connection, TestSite.Xml(Template), TestSite.Xml(Config));

                Assert.Equal("ABC00002", taskSequence.SelectSingleNode("//step/@package").Value);
            }
        }

        [Fact]
        public void KeepsThePackageReferenceWithoutAToolkitPackage()
        {
            // With no matching toolkit the template comes back exactly as it went in.
            using (TestSite site = ToolkitSite(Toolkit("ABC00003", "Other ToolKit", "9.0")))
            {
                XmlDocument taskSequence = new CreateTaskSequenceDialog_ExtensionsUtils().FixCCTKPackageReference(site.Connection, TestSite.Xml(Template), TestSite.Xml(Config));

                Assert.Equal(TestSite.Xml(Template).OuterXml, taskSequence.OuterXml);
            }
        }

        [Fact]
        public void TheDialogKeepsTheConnectionItIsGiven()
        {
            using (TestSite site = new TestSite("ABC", string.Empty))
            using (DellCreateTaskSequenceDialog_Extension dialog = new DellCreateTaskSequenceDialog_Extension(site.Connection))
            {
                Assert.Same(site.Connection, dialog.Connection);
            }
        }

        /// <summary>
        /// The documents stay unchanged both when there is no toolkit package and when its error
        /// codes file is unclosed XML.
        /// </summary>
        [Theory]
        [InlineData(false, "<ErrorCodes><ResultCode Code='119' /></ErrorCodes>")]
        [InlineData(true, "<ErrorCodes>")]
        public void LeavesBothDocumentsWithoutAToolkitPackageOrReadableErrorCodes(bool withToolkitPackage, string errorCodes)
        {
            using (TestSite site = ToolkitSite(withToolkitPackage ? Toolkit("ABC00002", "Client Configuration ToolKit", "2.1.0") : string.Empty))
            {
                // This overwrites the error codes that ToolkitSite wrote for 2.1.0.
                site.Write(ToolkitFolder.Replace('\\', '/') + "2.1.0/CCTK/CCTKErrorCodes.xml", errorCodes);
                XmlDocument taskSequence = TestSite.Xml(Template);
                XmlDocument config = TestSite.Xml(Config);

                new CreateTaskSequenceDialog_ExtensionsUtils().AddResultCodesFromCCTK(site.Connection, taskSequence, config);

                Assert.Equal(TestSite.Xml(Template).OuterXml, taskSequence.OuterXml);
                Assert.Equal(TestSite.Xml(Config).OuterXml, config.OuterXml);
            }
        }
    }
}
