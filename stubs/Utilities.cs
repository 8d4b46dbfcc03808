// Stand-in for the integration kit's Utilities: a small working replacement with only the
// members this project calls. OEM options are read as
// <Options><Option Name="…" Description="…"><Setting>…</Setting>…</Option></Options>, and their
// values as <Root><Option Name="…" Value="…" /></Root>.
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Message boxes and the OEM options grid.
    /// </summary>
    public class Utilities
    {
        #region Messages

        /// <summary>
        /// Shows the exception's message with the method it came from.
        /// </summary>
        public static void ShowExceptionMessage(Exception ex, MethodBase method)
        {
            MessageBox.Show(method.Name + ": " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows a notice with the given title.
        /// </summary>
        public static void ShowNotificationMessage(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Options grid

        /// <summary>
        /// Fills one row per OEM option: its name, its settings in the combo cell and its
        /// description, in the grid's first three columns. The value comes from optionsValues
        /// when it names one of the settings, else the first setting is chosen.
        /// </summary>
        public static DataGridView FillOptionsDataGrid(DataGridView grid, XmlNode oemOptionsNode, XmlNode optionsValues)
        {
            grid.Rows.Clear();
            if (oemOptionsNode == null)
            {
                return grid;
            }

            foreach (XmlNode option in oemOptionsNode.SelectNodes("Option"))
            {
                string name = IntegrationKitUtilities.GetXmlAttribute(option, "Name");
                DataGridViewRow row = grid.Rows[grid.Rows.Add()];
                DataGridViewComboBoxCell settingCell = (DataGridViewComboBoxCell)row.Cells[1];
                foreach (XmlNode setting in option.SelectNodes("Setting"))
                {
                    settingCell.Items.Add(setting.InnerText);
                }

                string value = GetOptionValue(optionsValues, name);
                if (value == null || !settingCell.Items.Contains(value))
                {
                    value = settingCell.Items.Count > 0 ? (string)settingCell.Items[0] : null;
                }

                row.Cells[0].Value = name;
                settingCell.Value = value;
                row.Cells[2].Value = IntegrationKitUtilities.GetXmlAttribute(option, "Description");
            }
            return grid;
        }

        /// <summary>
        /// Reads the grid back as one Option element a row under a root of the given name.
        /// </summary>
        public static XmlNode GetOptionsDataGridValues(DataGridView grid, string rootName)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(rootName);
            document.AppendChild(root);

            foreach (DataGridViewRow row in grid.Rows)
            {
                XmlElement option = document.CreateElement("Option");
                option.SetAttribute("Name", Convert.ToString(row.Cells[0].Value));
                option.SetAttribute("Value", Convert.ToString(row.Cells[1].Value));
                root.AppendChild(option);
            }
            return root;
        }

        private static string GetOptionValue(XmlNode optionsValues, string name)
        {
            if (optionsValues == null)
            {
                return null;
            }
            foreach (XmlNode option in optionsValues.SelectNodes("Option"))
            {
                if (IntegrationKitUtilities.GetXmlAttribute(option, "Name") == name)
                {
                    return IntegrationKitUtilities.GetXmlAttribute(option, "Value");
                }
            }
            return null;
        }

        #endregion
    }
}
