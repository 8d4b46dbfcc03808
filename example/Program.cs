// The host's part, one command for each thing a user does: what the console and its wizards do to call
// this project's code, with input from files the user names.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Windows Forms expects the single-threaded apartment on the thread that shows dialogs and
        /// runs forms, which the array and steps commands do here.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // With no arguments the command is empty, so no case matches and the usage text is
            // printed with exit code 2.
            string command = args.Length > 0 ? args[0] : string.Empty;
            try
            {
                // Each case checks the argument count before its handler indexes args, so a short
                // command line reaches the usage text instead of an IndexOutOfRangeException. For
                // example, "cab SITE.xml X.cab" has three arguments, fails the check of four or
                // more, and ends with exit code 2.
                switch (command)
                {
                    case "array":
                        // LEVELS and OPTIONS are required, VALUES and LEVEL are optional, and any
                        // arguments after the fifth are ignored.
                        if (args.Length >= 3)
                        {
                            return ArraySettings(args);
                        }
                        break;
                    case "steps":
                        if (args.Length == 3)
                        {
                            return Steps(args);
                        }
                        break;
                    case "cab":
                        // The fourth argument is the comma-separated architecture list; a fifth,
                        // "storage", is optional.
                        if (args.Length >= 4)
                        {
                            return ImportCab(args);
                        }
                        break;
                    case "bootimages":
                        if (args.Length == 3)
                        {
                            return BootImages(args);
                        }
                        break;
                    case "toolkit":
                        if (args.Length == 2)
                        {
                            return Toolkit(args);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception from a handler is reduced to its message and exit code 1, the same
                // code as a cancelled dialog or an empty boot image choice.
                Console.Error.WriteLine("Error: " + e.Message);
                return 1;
            }
            // This is reached only for an unknown command or a wrong argument count, and exit code
            // 2 keeps usage errors apart from failures (1) and success (0).
            Console.Error.WriteLine("usage: Example.exe array LEVELS.xml OPTIONS.xml [VALUES.xml] [LEVEL]");
            Console.Error.WriteLine("       Example.exe steps SITE.xml TASKSEQUENCE.xml");
            Console.Error.WriteLine("       Example.exe cab SITE.xml CABFILE ARCHITECTURE[,ARCHITECTURE…] [storage]");
            Console.Error.WriteLine("       Example.exe bootimages SITE.xml CABFILE");
            Console.Error.WriteLine("       Example.exe toolkit MSIFILE");
            return 2;
        }

        /// <summary>
        /// Plays the caller of the Array Settings dialog.
        /// </summary>
        private static int ArraySettings(string[] args)
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                // Load gives each file's root element, so the dialog gets element nodes rather
                // than documents.
                dialog.ArrayLevelSettings = Load(args[1]);
                dialog.OemOptionsNode = Load(args[2]);
                // Without a VALUES file the dialog gets null for OptionsValues.
                dialog.OptionsValues = args.Length > 3 ? Load(args[3]) : null;
                // When no LEVEL argument is given, ArrayLevelSelected is left as the dialog has
                // it.
                if (args.Length > 4)
                {
                    dialog.ArrayLevelSelected = args[4];
                }

                // Any result other than OK, such as closing the window, counts as cancelled and
                // exits with 1 without printing the settings.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    Console.WriteLine("Cancelled.");
                    return 1;
                }
                Console.WriteLine("ArrayLevelSelected: " + dialog.ArrayLevelSelected);
                // The values are read back after the dialog closes, and null prints as "(none)".
                XmlNode values = dialog.OptionsValues;
                Console.WriteLine("OptionsValues: " + (values == null ? "(none)" : values.OuterXml));
                return 0;
            }
        }

        /// <summary>
        /// Plays the task sequence editor: adds a client deployment step and a custom reboot step
        /// to the task sequence, each page with its option page in a tab titled by its Title.
        /// </summary>
        private static int Steps(string[] args)
        {
            XmlDocument taskSequence = new XmlDocument();
            taskSequence.Load(args[2]);
            // One SmsPageData, holding the site connection and the loaded task sequence, is shared
            // by all four pages so they work on the same document.
            SmsPageData pageData = new SmsPageData(Connect(args[1]), taskSequence, null);
            DellClientDeploymentCustomAction deployment = new DellClientDeploymentCustomAction(pageData);
            DellCustomRebootAction_Extension reboot = new DellCustomRebootAction_Extension(pageData);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            // The pages become tabs in this order: the deployment step, its options, the reboot
            // step, its options.
            foreach (SmsPageControl page in new SmsPageControl[] { deployment, new DellClientDeploymentCustomActionOptions(pageData), reboot, new DellCustomRebootActionOptions(pageData) })
            {
                // The two step pages are titled by TaskStepName and the two option pages by Title.
                TabPage tab = new TabPage(page == deployment ? deployment.TaskStepName : page == reboot ? reboot.TaskStepName : page.Title);
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
            }
            // As the console does, an error in a page's event handler is reported and the editor stays.
            Application.ThreadException += (sender, e) => Console.Error.WriteLine("Error: " + e.Exception.Message);
            // Application.Run blocks until the editor window is closed, and the using block then
            // disposes the form along with the tabs and pages it contains.
            using (Form editor = new Form())
            {
                editor.Text = "Task Sequence Editor";
                editor.ClientSize = new Size(560, 170);
                editor.Controls.Add(tabs);
                Application.Run(editor);
            }
            // The command returns 0 whenever the editor is closed, whatever the pages did.
            return 0;
        }

        /// <summary>
        /// Plays the driver import wizard: reads the CAB, plans its driver packages, deletes those
        /// the site has and creates them.
        /// </summary>
        private static int ImportCab(string[] args)
        {
            // Each command opens its own connection from the site file named in args[1].
            WqlConnectionManager connection = Connect(args[1]);
            CabUtils cabUtils = new CabUtils(connection);
            CabInformation cab = cabUtils.GetCabInformation(args[2]);
            Console.WriteLine("Platform: " + cab.Platform + ", version: " + cab.Version);
            foreach (CabDriverInformation os in cab.CabDriverInformationList)
            {
                Console.WriteLine("OS: " + os.OSName + " (" + os.OSType + ") " + os.OSVersion + " " + os.Architecture);
            }
            Console.WriteLine("Architectures: " + string.Join(", ", cabUtils.GetSupportedArchitectures(cab)));
            Console.WriteLine("Windows XP drivers: " + (cab.ContainsWinXPDrivers() ? "yes" : "no"));

            // The architectures are split on commas, so "x86,x64" gives two entries. The storage
            // flag is true only when a fifth argument is exactly "storage"; "Storage" gives false.
            List<DriverPackage> packages = cabUtils.GetDriverPackages(cab, new List<string>(args[3].Split(',')), args.Length > 4 && args[4] == "storage");
            foreach (DriverPackage package in packages)
            {
                Console.WriteLine("Driver package: " + package.Name);
            }
            // The packages the site already has are found among the planned ones and printed
            // before DeleteDriverPackages removes them, and only then does CreateDriverPackages
            // run.
            List<DriverPackage> existing = cabUtils.GetDriverPackagesToRecreate(packages);
            foreach (DriverPackage package in existing)
            {
                Console.WriteLine("Deleting existing driver package: " + package.Name);
            }
            cabUtils.DeleteDriverPackages(existing);
            // Progress is reported through ProgressPrinter, so each step prints as it is reported.
            cabUtils.CreateDriverPackages(cab, packages, ProgressPrinter());
            return 0;
        }

        /// <summary>
        /// Plays the boot image wizard: lists the site's boot images, keeps those the CAB can add
        /// drivers to, deletes the images made from them before and creates them anew.
        /// </summary>
        private static int BootImages(string[] args)
        {
            WqlConnectionManager connection = Connect(args[1]);
            // The CAB is read through a CabUtils on the same connection that the boot image work
            // uses.
            CabInformation cab = new CabUtils(connection).GetCabInformation(args[2]);
            BootImageUtils bootImageUtils = new BootImageUtils(connection);
            List<BootImage> bootImages = new List<BootImage>();
            // GetBootImages fills the list passed to it, and this loop prints each name it returns
            // as unreadable.
            foreach (string failed in bootImageUtils.GetBootImages(bootImages))
            {
                Console.WriteLine("Could not read boot image: " + failed);
            }

            List<BootImage> chosen = new List<BootImage>();
            foreach (BootImage bootImage in bootImages)
            {
                // The warning is computed for every image, but the support check decides first. An
                // unsupported image is reported only as unsupported, even when it also has a
                // warning. An empty warning means the image is kept.
                string warning = bootImageUtils.AreDriversAllowedInBootImage(bootImage, cab);
                if (!cab.IsBootImageSupported(bootImage))
                {
                    Console.WriteLine("Not supported by the CAB: " + bootImage.Name);
                }
                else if (warning.Length > 0)
                {
                    // A warning that spans several lines is printed on one console line.
                    Console.WriteLine("Warning: " + warning.Replace(Environment.NewLine, " "));
                }
                else
                {
                    Console.WriteLine("Boot image: " + bootImage.Name + " (" + bootImage.Architecture + ", " + bootImage.OSVersion + ")");
                    chosen.Add(bootImage);
                }
            }
            // When no image qualifies, the command exits with 1 before anything is deleted or
            // created.
            if (chosen.Count == 0)
            {
                Console.WriteLine("No boot image to create.");
                return 1;
            }

            // Only the chosen images are checked for earlier copies, and those are printed by
            // SourceName.
            List<BootImage> existing = bootImageUtils.GetBootImagesToRecreate(chosen, cab);
            foreach (BootImage bootImage in existing)
            {
                Console.WriteLine("Deleting existing boot image: " + bootImage.SourceName);
            }
            // The deletion gets a new SccmObjectInstallerDellExtensions on the same connection.
            bootImageUtils.DeleteBootImages(new SccmObjectInstallerDellExtensions(connection), existing);
            bootImageUtils.CreateBootImage(chosen, cab, ProgressPrinter());
            return 0;
        }

        /// <summary>
        /// Describes the toolkit package that the MSI installs.
        /// </summary>
        private static int Toolkit(string[] args)
        {
            // The MsiInfo constructor runs msiinfo and throws when it fails or finds no
            // ProductVersion; Main turns that into exit code 1.
            CCTKPackage package = new CCTKPackage();
            package.PopulateFromMsiInfo(new MsiInfo(args[1]));
            Console.WriteLine("Name: " + package.PackageName);
            Console.WriteLine("Unique name: " + package.UniquePackageName);
            Console.WriteLine("Source path: " + package.PkgSourcePath);
            return 0;
        }

        private static WqlConnectionManager Connect(string siteFile)
        {
            WqlConnectionManager connection = new WqlConnectionManager();
            connection.Connect(siteFile);
            return connection;
        }

        /// <summary>
        /// A worker that prints each ProgressInformation as it is reported; it is not run, so
        /// each report is printed at once, in order.
        /// </summary>
        private static BackgroundWorker ProgressPrinter()
        {
            // WorkerReportsProgress must be true, or BackgroundWorker.ReportProgress throws
            // InvalidOperationException.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            // Every report must carry a ProgressInformation as its user state, because the handler
            // casts it directly.
            worker.ProgressChanged += (sender, e) =>
            {
                ProgressInformation progress = (ProgressInformation)e.UserState;
                // The percent comes from the report's ProgressPercentage rather than
                // progress.Percent and is right-aligned in three places, so 5 prints as "[  5%]".
                Console.WriteLine("[{0,3}%] {1} {2}", e.ProgressPercentage, progress.Status, progress.Item);
                if (!string.IsNullOrEmpty(progress.Details))
                {
                    // The seven-space indent matches the width of "[100%] ", so details line up
                    // under the status text.
                    Console.WriteLine("       " + progress.Details.Trim());
                }
                if (progress.DetailsSections != null)
                {
                    foreach (DetailsSection section in progress.DetailsSections)
                    {
                        Console.WriteLine("       " + section.SectionTitle);
                        // Trailing whitespace is dropped, and every inner line break gets the same
                        // indent, so each line of a multi-line section lines up.
                        Console.WriteLine("       " + section.SectionContent.TrimEnd().Replace("\n", "\n       "));
                    }
                }
            };
            return worker;
        }

        /// <summary>
        /// The returned node is the root element, which stays attached to its XmlDocument.
        /// </summary>
        private static XmlNode Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document.DocumentElement;
        }
    }
}
