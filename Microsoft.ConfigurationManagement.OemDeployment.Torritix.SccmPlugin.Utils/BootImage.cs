using System;
using System.Collections.Generic;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// BootImage class that represents a boot image package of the site
    /// It holds what BootImageUtils reads of the source image and sets for the new image made from it
    /// </summary>
    public class BootImage
    {
        /// <summary>
        /// BootImage constructor with the package name and the site's architecture code
        /// </summary>
        /// <param name="name"></param>
        /// <param name="architectureCode">0 or 9</param>
        public BootImage(String name, String architectureCode)
        {
            Name = name;
            SourceName = name;
            SetArchitectureUsingCode(architectureCode);
        }

        #region PublicProperties
        /// <summary>
        /// Name of the boot image; CreateBootImagePackageXml sets the new image's name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Name the boot image was read under
        /// </summary>
        public String SourceName { get; set; }

        /// <summary>
        /// Architecture like x86 or x64
        /// </summary>
        public String Architecture { get; private set; }

        /// <summary>
        /// PackageID of the boot image
        /// </summary>
        public String PackageID { get; set; }

        /// <summary>
        /// Source path of the boot image's WIM file
        /// </summary>
        public String PkgSourcePath { get; set; }

        /// <summary>
        /// Source path of the source boot image's WIM file
        /// </summary>
        public String SourcePkgSourcePath { get; set; }

        /// <summary>
        /// Version of the source boot image as the site holds it
        /// </summary>
        public String SourceOSVersion { get; set; }

        /// <summary>
        /// Description of the boot image
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// Driver CAB versions whose drivers the boot image holds, like A01
        /// </summary>
        public List<String> DellDriverVersionList { get; set; }

        /// <summary>
        /// OS version of the boot image
        /// </summary>
        public Version OSVersion { get; set; }

        /// <summary>
        /// Path of the new boot image's WIM file, relative to the site share
        /// </summary>
        public String PkgPath { get; set; }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Sets the Architecture from the site's code: 0 is x86 and 9 is x64; any other code throws
        /// </summary>
        /// <param name="architectureCode"></param>
        public void SetArchitectureUsingCode(String architectureCode)
        {
            switch (architectureCode)
            {
                case "0":
                    Architecture = "x86";
                    break;
                case "9":
                    Architecture = "x64";
                    break;
                default:
                    throw new ArgumentException("Unknown boot image architecture code: " + architectureCode);
            }
        }
        #endregion
    }
}
