// Stand-in for the CabinetFile library: a small working replacement that hands the work on to
// Debian's cabextract. Setting Name lists the cabinet and raises FileFound for each file, so every
// FileFound comes before the first FileExtractBefore.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CabinetFile
{
    /// <summary>
    /// A file inside a cabinet.
    /// </summary>
    public class TFile
    {
        /// <summary>
        /// The file's name without its folder.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// The file's path inside the cabinet.
        /// </summary>
        public string FullName { get; internal set; }
    }

    /// <summary>
    /// A cabinet file, listed when it is named and extracted into OutputDirectory.
    /// </summary>
    public class TCabinetFile
    {
        private string name;
        private readonly List<TFile> files = new List<TFile>();

        /// <summary>
        /// Raised with each file of the cabinet as sender when Name is set.
        /// </summary>
        public event EventHandler FileFound;

        /// <summary>
        /// Raised with the file as sender before it is extracted.
        /// </summary>
        public event EventHandler FileExtractBefore;

        public string OutputDirectory { get; set; }

        /// <summary>
        /// Only false, which keeps the paths inside the cabinet, is done.
        /// </summary>
        public bool IgnoreInsidePath { get; set; }

        /// <summary>
        /// The cabinet's path. Setting it lists the cabinet; a file that is not a cabinet throws.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.files.Clear();
                bool listing = false;
                foreach (string line in Run("-l", value).Split('\n'))
                {
                    string[] columns = line.Split(new[] { " | " }, 3, StringSplitOptions.None);
                    if (listing && columns.Length == 3)
                    {
                        TFile file = new TFile { FullName = columns[2].TrimEnd('\r'), Name = Path.GetFileName(columns[2].TrimEnd('\r')) };
                        this.files.Add(file);
                        if (this.FileFound != null)
                        {
                            this.FileFound(file, EventArgs.Empty);
                        }
                    }
                    listing |= line.StartsWith("-----------+", StringComparison.Ordinal);
                }
            }
        }

        /// <summary>
        /// Extracts the file with this path inside the cabinet.
        /// </summary>
        public void Extract(string fileName)
        {
            TFile file = this.files.Find(found => found.FullName == fileName);
            if (file != null && this.FileExtractBefore != null)
            {
                this.FileExtractBefore(file, EventArgs.Empty);
            }
            Run("-q", "-F", fileName, "-d", this.OutputDirectory, this.name);
        }

        /// <summary>
        /// Extracts every file of the cabinet.
        /// </summary>
        public void ExtractAll()
        {
            foreach (TFile file in this.files)
            {
                if (this.FileExtractBefore != null)
                {
                    this.FileExtractBefore(file, EventArgs.Empty);
                }
            }
            Run("-q", "-d", this.OutputDirectory, this.name);
        }

        private static string Run(params string[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("cabextract", "\"" + string.Join("\" \"", arguments) + "\"");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("cabextract failed on " + arguments[arguments.Length - 1] + ": " + error + output);
                }
                return output;
            }
        }
    }
}
