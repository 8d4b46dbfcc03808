// Stand-in for the SMS Provider's connection classes: the site server is not here. The site is an
// XML file the user writes: a root element whose SiteCode and ServerName attributes name the site,
// and one child element per object, named by its class (SMS_Package, SMS_BootImagePackage, …),
// with the object's properties as attributes. Connecting loads the file; Put and Delete write it
// back. A new package gets a PackageID (site code and a number), any other new object an ID.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// A connection to a site.
    /// </summary>
    public abstract class ConnectionManagerBase
    {
        private readonly Dictionary<string, object> namedValueDictionary = new Dictionary<string, object>();

        /// <summary>
        /// Values of the connection: ConnectedSiteCode and ServerName.
        /// </summary>
        public Dictionary<string, object> NamedValueDictionary
        {
            get { return this.namedValueDictionary; }
        }
    }

    /// <summary>
    /// An object of the site, or one property of it.
    /// </summary>
    public interface IResultObject
    {
        /// <summary>
        /// The named property of the object.
        /// </summary>
        IResultObject this[string propertyName] { get; }

        /// <summary>
        /// The object's properties: Properties["Name"] is this["Name"].
        /// </summary>
        IResultObject Properties { get; }

        /// <summary>
        /// The property's value as text, null when the object does not have it.
        /// </summary>
        string StringValue { get; set; }

        bool AutoCommit { get; set; }

        /// <summary>
        /// Writes the object to the site, adding it when it is new.
        /// </summary>
        void Put();

        /// <summary>
        /// Removes the object from the site.
        /// </summary>
        void Delete();
    }
}

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    /// <summary>
    /// A connection to the site file.
    /// </summary>
    public class WqlConnectionManager : ConnectionManagerBase
    {
        private XmlDocument site;
        private string siteFile;

        /// <summary>
        /// Loads the site file and fills ConnectedSiteCode and ServerName from its root.
        /// </summary>
        public bool Connect(string siteFile)
        {
            this.site = new XmlDocument();
            this.site.Load(siteFile);
            this.siteFile = siteFile;
            this.NamedValueDictionary["ConnectedSiteCode"] = this.site.DocumentElement.GetAttribute("SiteCode");
            this.NamedValueDictionary["ServerName"] = this.site.DocumentElement.GetAttribute("ServerName");
            return true;
        }

        /// <summary>
        /// A new object of the class, added to the site by its Put.
        /// </summary>
        public IResultObject CreateInstance(string className)
        {
            return new ResultObject(this, this.site.CreateElement(className), null);
        }

        /// <summary>
        /// The site's objects of the class, in the file's order.
        /// </summary>
        public List<IResultObject> GetInstances(string className)
        {
            List<IResultObject> instances = new List<IResultObject>();
            foreach (XmlElement element in this.site.DocumentElement.GetElementsByTagName(className))
            {
                instances.Add(new ResultObject(this, element, null));
            }
            return instances;
        }

        internal void Put(XmlElement element)
        {
            if (element.ParentNode == null)
            {
                bool isPackage = element.Name.EndsWith("Package", StringComparison.Ordinal);
                string key = isPackage ? "PackageID" : "ID";
                string prefix = isPackage ? (string)this.NamedValueDictionary["ConnectedSiteCode"] : string.Empty;
                int number = 0;
                string id;
                do
                {
                    id = prefix + (++number).ToString("X5");
                }
                while (this.site.SelectSingleNode("/*/*[@" + key + "='" + id + "']") != null);
                element.SetAttribute(key, id);
                this.site.DocumentElement.AppendChild(element);
            }
            this.site.Save(this.siteFile);
        }

        internal void Delete(XmlElement element)
        {
            element.ParentNode.RemoveChild(element);
            this.site.Save(this.siteFile);
        }
    }

    /// <summary>
    /// An element of the site file, or one of its attributes when a property is named.
    /// </summary>
    internal class ResultObject : IResultObject
    {
        private readonly WqlConnectionManager connection;
        private readonly XmlElement element;
        private readonly string propertyName;

        internal ResultObject(WqlConnectionManager connection, XmlElement element, string propertyName)
        {
            this.connection = connection;
            this.element = element;
            this.propertyName = propertyName;
        }

        public IResultObject this[string propertyName]
        {
            get { return new ResultObject(this.connection, this.element, propertyName); }
        }

        public IResultObject Properties
        {
            get { return this; }
        }

        public string StringValue
        {
            get { return this.element.HasAttribute(this.propertyName) ? this.element.GetAttribute(this.propertyName) : null; }
            set { this.element.SetAttribute(this.propertyName, value); }
        }

        public bool AutoCommit { get; set; }

        public void Put()
        {
            this.connection.Put(this.element);
        }

        public void Delete()
        {
            this.connection.Delete(this.element);
        }
    }
}
