using System;
using System.Xml;

namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.SccmPlugin.Utils
{
    /// <summary>
    /// Class to create a driver package as IResultObject structure
    /// </summary>
    public class DriverPackage : ICloneable
    {
        /// <summary>
        /// The numeric values are fixed at 1 and 2, so they stay stable for any code that stores or
        /// compares them.
        /// </summary>
        public enum PackageType
        {
            Driver = 1,
            StorageDriver = 2
        }

        private string _OSName;
        private string _OSType;
        private string _Version;
        private XmlNodeList _StorageInfFiles;
        private XmlNodeList _StorageOemFiles;
        private PackageType _DriverPackageType = PackageType.Driver;
        private string _Platform = string.Empty;
        private string _Architecture = string.Empty;
        private string _StorageCategory = string.Empty;

        private string _PkgSourcePath = string.Empty;
        private string _IsRelativeTo = string.Empty;

        public DriverPackage()
        {
        }

        #region PublicProperties
        /// <summary>
        /// Name of the driver package
        /// </summary>
        public PackageType DriverPackageType
        {
            get { return _DriverPackageType; }
            set { _DriverPackageType = value; }
        }

        /// <summary>
        /// Name of the driver package
        /// </summary>
        public string Name
        {
            // Example: platform "Latitude", OS "Win7", x64, A03, storage gives
            // "Latitude-Win7-x64-A03-Storage". A null part becomes an empty segment.
            get { return Platform + "-" + OSName + "-" + Architecture + "-" + Version + (DriverPackageType == PackageType.StorageDriver ? "-Storage" : ""); }
        }

        /// <summary>
        /// PackageID of the driver package to be created
        /// </summary>
        public string PackageID
        {
            // Every package of the same type returns the same ID, whatever its platform, OS or
            // version.
            get { return DriverPackageType == PackageType.StorageDriver ? "DELL_STRG_DRIVER_PKG" : "DELL_DRIVER_PKG"; }
        }

        /// <summary>
        /// Platform for which the driver package is created
        /// </summary>
        public string Platform
        {
            get { return _Platform; }
            set { _Platform = value; }
        }

        /// <summary>
        /// Architecture for which the driver package is created
        /// </summary>
        public string Architecture
        {
            get { return _Architecture; }
            set { _Architecture = value; }
        }

        /// <summary>
        /// OS name for which the driver package is created
        /// </summary>
        public string OSName
        {
            get { return _OSName; }
            set { _OSName = value; }
        }

        /// <summary>
        /// OS type for which the driver package is created
        /// </summary>
        public string OSType
        {
            get { return _OSType; }
            set { _OSType = value; }
        }

        /// <summary>
        /// CAB Version for which the driver package is created
        /// </summary>
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// StorageCategory for which the driver package is created
        /// </summary>
        public string StorageCategory
        {
            get { return _StorageCategory; }
            set { _StorageCategory = value; }
        }

        /// <summary>
        /// Storage Inf file nodes to set InnerText for SrcPath attribute of the Package node
        /// </summary>
        public XmlNodeList StorageInfFiles
        {
            get { return _StorageInfFiles; }
            set { _StorageInfFiles = value; }
        }

        /// <summary>
        /// Driver oem files for not matching the patterns in the filter
        /// </summary>
        public XmlNodeList StorageOemFiles
        {
            get { return _StorageOemFiles; }
            set { _StorageOemFiles = value; }
        }

        /// <summary>
        /// Description for the driver package
        /// </summary>
        public string Description
        {
            // Includes the current local time, so two reads of this property can return different
            // text.
            get { return Platform + ", " + OSName + ", " + Architecture + ", " + Version + (DriverPackageType == PackageType.StorageDriver ? ", Storage" : "") + ", " + DateTime.Now.ToLocalTime(); }
        }

        /// <summary>
        /// Source path of the driver package
        /// </summary>
        public string PkgSourcePath
        {
            get { return _PkgSourcePath; }
            set { _PkgSourcePath = value; }
        }

        /// <summary>
        /// IsRelativeTo attribute of the driver package
        /// </summary>
        public string IsRelativeTo
        {
            get { return _IsRelativeTo; }
            set { _IsRelativeTo = value; }
        }
        #endregion

        #region PublicMethods
        public override string ToString()
        {
            return (Name);
        }

        /// <summary>
        /// This is a shallow copy. The clone shares the same XmlNodeList objects as the original.
        /// </summary>
        public object Clone()
        {
            return (this.MemberwiseClone());
        }
        #endregion
    }
}
