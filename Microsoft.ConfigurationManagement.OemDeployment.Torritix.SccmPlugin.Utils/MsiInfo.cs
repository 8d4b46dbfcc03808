using System;
using System.Diagnostics;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// MsiInfo class that represents an MSI file's product information
    /// The Property table is read through msiinfo (Debian's msitools)
    /// </summary>
    public class MsiInfo
    {
        /// <summary>
        /// MsiInfo constructor with filename; throws when the file has no readable ProductVersion
        /// </summary>
        /// <param name="msiFileName"></param>
        public MsiInfo(String msiFileName)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("msiinfo", "export \"" + msiFileName + "\" Property");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process process = Process.Start(startInfo))
            {
                String output = process.StandardOutput.ReadToEnd();
                String error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("Error - Invalid MSI: " + msiFileName + Environment.NewLine + error);
                }
                // Each row is "name<TAB>value".
                foreach (String line in output.Split('\n'))
                {
                    String[] fields = line.TrimEnd('\r').Split('\t');
                    if (fields.Length == 2 && fields[0] == "ProductVersion")
                    {
                        VersionInfo = new Version(fields[1]);
                    }
                }
            }
            if (VersionInfo == null)
            {
                throw new Exception("Error - No ProductVersion in MSI: " + msiFileName);
            }
        }

        #region PublicProperties
        /// <summary>
        /// ProductVersion of the MSI
        /// </summary>
        public Version VersionInfo { get; private set; }
        #endregion
    }
}
