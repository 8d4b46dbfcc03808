using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils;
using Microsoft.Win32;
using Xunit;

// The tests point the machine's registry at their own folders, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh folder holding a site file, the site's share, the vendor's installation folder and
    /// driver CABs; the registry names the installation folder while it lives.
    /// </summary>
    public sealed class TestSite : IDisposable
    {
        public const string VendorKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\{0}\{1}";

        private readonly List<string[]> previousRegistryValues = new List<string[]>();

        /// <summary>
        /// The objects' XML may name the folder as %FOLDER%.
        /// </summary>
        public TestSite(string siteCode, string objects)
        {
            Folder = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            InstallationFolder = Path.Combine(Folder, "install");
            Directory.CreateDirectory(InstallationFolder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MassStorageCategory.xml"), Path.Combine(InstallationFolder, "MassStorageCategory.xml"));
            SetRegistryValue(VendorKey, "InstallationDirectory", InstallationFolder);

            SiteFile = Path.Combine(Folder, "site.xml");
            File.WriteAllText(SiteFile, "<Site SiteCode='" + siteCode + "' ServerName='" + Folder.TrimStart('/') + "/server'>" + objects.Replace("%FOLDER%", Folder) + "</Site>");
            Connection = new WqlConnectionManager();
            Connection.Connect(SiteFile);
        }

        public string Folder { get; private set; }

        public string InstallationFolder { get; private set; }

        public string SiteFile { get; private set; }

        public WqlConnectionManager Connection { get; private set; }

        /// <summary>
        /// The site's share folder, \\Server\SMS_ABC.
        /// </summary>
        public string Share
        {
            get { return Path.Combine(Folder, "server", "SMS_ABC"); }
        }

        /// <summary>
        /// The site file as it is now.
        /// </summary>
        public XmlDocument Read()
        {
            XmlDocument site = new XmlDocument();
            site.Load(SiteFile);
            return site;
        }

        /// <summary>
        /// Sets a registry value under HKEY_LOCAL_MACHINE until the site is disposed, which puts back
        /// the earlier value or removes one that was not there.
        /// </summary>
        public void SetRegistryValue(string key, string name, string value)
        {
            previousRegistryValues.Add(new[] { key, name, Registry.GetValue(key, name, null) as string });
            Registry.SetValue(key, name, value);
        }

        /// <summary>
        /// Writes a file under the folder, making its folders.
        /// </summary>
        public string Write(string relativePath, string text)
        {
            string path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A driver CAB for model E6400, version A02: per architecture a network release (e1k.inf)
        /// and a Storage release (iastor.inf, its .cat and txtsetup.oem), under winpe/ARCH.
        /// </summary>
        public string MakeCab(string name, params string[] architectures)
        {
            string source = Path.Combine(Folder, name + "-files");
            List<string> files = new List<string> { "Manifest.xml" };
            string osNodes = string.Empty;
            foreach (string architecture in architectures)
            {
                string root = "winpe/" + architecture;
                files.Add(Write(Path.Combine(source, root, "network/R100/e1k.inf"), "[Version]\nCatalogFile=e1k.cat\n"));
                files.Add(Write(Path.Combine(source, root, "network/R100/e1k.cat"), "cat"));
                files.Add(Write(Path.Combine(source, root, "storage/R200/iastor.inf"), "[Version]\nCatalogFile=iastor.cat\n"));
                files.Add(Write(Path.Combine(source, root, "storage/R200/iastor.cat"), "cat"));
                files.Add(Write(Path.Combine(source, root, "storage/R200/txtsetup.oem"), "[Disks]"));
                osNodes += "<OS Type='winpe' Name='winpe' MajorVersion='6' MinorVersion='1' Arch='" + architecture + "'>"
                    + "<Release ReleaseID='R100' VendorVersion='1.2' Category='Network'>" + PackageNodes(root + "/network/R100/", "e1k.inf", "e1k.cat") + "</Release>"
                    + "<Release ReleaseID='R200' VendorVersion='9.6' Category='Storage'>" + PackageNodes(root + "/storage/R200/", "iastor.inf", "iastor.cat", "txtsetup.oem") + "</Release></OS>";
            }
            Write(Path.Combine(source, "Manifest.xml"), "<Catalog Version='A02'><System Model='E6400'>" + osNodes + "</System></Catalog>");

            string cab = Path.Combine(Folder, name + ".cab");
            for (int index = 1; index < files.Count; index++)
            {
                files[index] = files[index].Substring(source.Length + 1);
            }
            Run("gcab", source, "-c", cab, string.Join(" ", files));
            return cab;
        }

        private static string PackageNodes(string folder, params string[] files)
        {
            string nodes = string.Empty;
            foreach (string file in files)
            {
                nodes += "<Package SrcPath='" + folder + file + "' DestPath='" + folder + file + "' />";
            }
            return nodes;
        }

        public static XmlDocument Xml(string text)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            return document;
        }

        /// <summary>
        /// The control of that name under the parent.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs a program in the folder; throws when it fails.
        /// </summary>
        public static void Run(string program, string folder, params string[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(program, string.Join(" ", arguments));
            startInfo.WorkingDirectory = folder;
            startInfo.UseShellExecute = false;
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// A worker whose reports are collected, in order, in the list.
        /// </summary>
        public static BackgroundWorker Worker(List<ProgressInformation> reports)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += (sender, e) => reports.Add((ProgressInformation)e.UserState);
            return worker;
        }

        public void Dispose()
        {
            // Last set first, so that a value set twice ends as it was before the first.
            previousRegistryValues.Reverse();
            foreach (string[] previous in previousRegistryValues)
            {
                if (previous[2] != null)
                {
                    Registry.SetValue(previous[0], previous[1], previous[2]);
                }
                else
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(previous[0].Substring(@"HKEY_LOCAL_MACHINE\".Length), true))
                    {
                        key.DeleteValue(previous[1], false);
                    }
                }
            }
            Directory.Delete(Folder, true);
        }
    }
}
