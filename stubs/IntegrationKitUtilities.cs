// Stand-in for the integration kit's IntegrationKitUtilities: a small working replacement with
// only the members this project calls.
using System.Windows.Forms;
using System.Xml;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Helpers for XML nodes and controls.
    /// </summary>
    public partial class IntegrationKitUtilities
    {
        #region XML and controls

        /// <summary>
        /// Value of the node's attribute, or null when the node or the attribute is missing.
        /// </summary>
        public static string GetXmlAttribute(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null || node.Attributes[attributeName] == null)
            {
                return null;
            }
            return node.Attributes[attributeName].Value;
        }

        /// <summary>
        /// Text of the combo box's selected item, or null when nothing is selected.
        /// </summary>
        public static string GetComboBoxControlValue(ComboBox comboBox)
        {
            return comboBox.SelectedItem == null ? null : comboBox.SelectedItem.ToString();
        }

        #endregion
    }
}
