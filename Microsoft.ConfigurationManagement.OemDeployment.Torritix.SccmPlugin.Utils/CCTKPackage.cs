/*
 * Holds a configuration toolkit package's source path and version for use in the site's object
 * model. The version comes either from a version string given to the constructor or from an
 * MsiInfo through PopulateFromMsiInfo, which also builds the relative source path.
 * UniquePackageName appends that version to a fixed name.
 */
using System;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// Class to encapsulate CCTK package information in the ConfigMgr object model
    /// </summary>
    public class CCTKPackage : ICloneable
    {

        private const string OSDCCTKPackageFolderPath = @"OSD\lib\Packages\Deployment\Dell\Client";


        public const string Manufacturer = "Dell";

        public const int PackageType = 0;

        private string _PkgSourcePath = String.Empty;

        private System.Version _VersionInfo;

        public CCTKPackage(string PVersion, string PackageSourcePath)
        {
            PkgSourcePath = PackageSourcePath;
            // new Version throws on a null or malformed string.
            _VersionInfo = new Version(PVersion);
        }

        public CCTKPackage()
        {
            PkgSourcePath = "";
            _VersionInfo = null;
        }

        public String PkgSourcePath
        {
            get
            {
                return _PkgSourcePath;
            }
            set
            {
                _PkgSourcePath = value;
            }
        }
        public Version VersionInfo
        {
            get
            {
                return _VersionInfo;
            }
        }
        public string UniquePackageName
        {
            get
            {
                // With the parameterless constructor, _VersionInfo is null, and concatenation
                // treats null as empty, so the name ends in a trailing space.
                return "Dell Client Configuration ToolKit " + _VersionInfo;
            }
        }
        public string PackageName
        {
            get
            {
                return "Client Configuration ToolKit";
            }
        }
        public override string ToString()
        {
            return (PackageName);
        }

        public object Clone()
        {
            // A shallow copy: the copy shares the same Version object.
            return (this.MemberwiseClone());
        }

        public void PopulateFromMsiInfo(MsiInfo Msi)
        {
            // For MSI version 2.1 the path becomes <package folder>\2.1\CCTK.
            PkgSourcePath = System.IO.Path.Combine(OSDCCTKPackageFolderPath, Msi.VersionInfo.ToString());
            PkgSourcePath = System.IO.Path.Combine(PkgSourcePath, "CCTK");
            _VersionInfo = Msi.VersionInfo;
        }
    }
}
