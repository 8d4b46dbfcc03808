/*
 * Runs a dialog where the user picks a RAID level for a disk array and edits extra per-array
 * options in a grid. The caller loads the level list through ArrayLevelSettings, sets
 * OemOptionsNode before OptionsValues so the grid can be filled, and may preselect a level through
 * ArrayLevelSelected. Choosing a list item validates it against the placeholder entry, maps the
 * display name back to a level code and shows that level's description. OK closes with
 * DialogResult.OK only when both error providers are clear, after which the caller reads
 * ArrayLevelSelected and OptionsValues.
 */
using System;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using System.Xml;
using System.Reflection;

namespace Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder
{
    public partial class ArraySettingsDialog : Form
    {
        /// <summary>
        /// Level code rather than display text, for example "0", "10", "Dynamic" or "None";
        /// GetRaidDescription and the selection handler convert between the two forms.
        /// </summary>
        private string arrayLevelSelected;
        /// <summary>
        /// Node whose child elements each carry a Name attribute holding a level code; it is filled
        /// by the ArrayLevelSettings setter.
        /// </summary>
        private XmlNode arrayLevelsXml;
        /// <summary>
        /// Option definitions passed to Utilities.FillOptionsDataGrid together with the values, so
        /// it must be set before OptionsValues is assigned.
        /// </summary>
        private XmlNode oemOptionsNode;

        /// <summary>
        /// Codes for the two non-numeric levels; GetRaidDescription matches them and the selection
        /// handler writes them back.
        /// </summary>
        private const string ARRAY_NO_RAID = "None";
        private const string ARRAY_DYNAMIC = "Dynamic";

        // Array Levels
        #region Properties

        /// <summary>
        /// ArrayLevelSelected property
        /// </summary>
        public string ArrayLevelSelected
        {
            get { return this.arrayLevelSelected; }

            set 
            {
                this.arrayLevelSelected = value;
                // Converts the code to its display name; an unrecognised code yields null, and the
                // Contains check then leaves the current selection alone while the stored code
                // still changes.
                string arrayLevelDescription = this.GetRaidDescription(this.arrayLevelSelected);

                if (this.comboBoxRaidLevel.Items.Contains(arrayLevelDescription))
                {
                    // Because the selection handler assigns this property, this line runs again
                    // with the item that is already selected, so the index does not change.
                    this.comboBoxRaidLevel.SelectedItem = arrayLevelDescription;
                }
            }
        }

        /// <summary>
        /// Xml Node of SupportedArrayLevels
        /// </summary>
        public XmlNode ArrayLevelsXml
        {
            get { return this.arrayLevelsXml; }
            set { this.arrayLevelsXml = value; }
        }

        /// <summary>
        /// Array Level Settings Property
        /// </summary>
        public XmlNode ArrayLevelSettings
        {
            // Reading yields null; the node that was loaded stays available through
            // ArrayLevelsXml.
            get { return null; }

            set
            {
                try
                {
                    // The placeholder is added first so it sits at index 0 and can be selected at
                    // the end, which makes ValidateArrayLevel flag the list until the user picks a
                    // real level.
                    comboBoxRaidLevel.Items.Clear();
                    //// Add a blank entry
                    comboBoxRaidLevel.Items.Add(Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder.Properties.Resources.ArrayBuilder_Text_Select);

                    // With no node, the list falls back to exactly three levels, 0, 1 and 5; with
                    // a node, only the levels named in its children are offered.
                    if (value != null)
                    {
                        this.ArrayLevelsXml = value;

                        string raidLevel = null;
                        string arrayLevelDescription = null;

                        for (int index = 0; index < this.ArrayLevelsXml.ChildNodes.Count; index++)
                        {
                            // Children without a Name attribute, or with an empty one, are
                            // skipped. For example Name="10" adds the RAID 10 display name, while
                            // Name="7" gets no description and causes the throw below.
                            raidLevel = IntegrationKitUtilities.GetXmlAttribute(this.ArrayLevelsXml.ChildNodes[index], "Name");

                            if (!string.IsNullOrEmpty(raidLevel))
                            {
                                arrayLevelDescription = this.GetRaidDescription(raidLevel);

                                if (string.IsNullOrEmpty(arrayLevelDescription))
                                {
                                    // The catch below shows this to the user. Items added before
                                    // the bad child stay in the list, and the placeholder
                                    // selection at the end is skipped.
                                    throw new ArgumentException(Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder.Properties.Resources.ArrayBuilder_Error_InvalidParameter, "displayName");
                                }
                                else
                                {
                                    comboBoxRaidLevel.Items.Add(arrayLevelDescription);
                                }
                            }
                        }
                    }
                    else
                    {
                        comboBoxRaidLevel.Items.Add(ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid0_DisplayName);
                        comboBoxRaidLevel.Items.Add(ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid1_DisplayName);
                        comboBoxRaidLevel.Items.Add(ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid5_DisplayName);
                    }

                    // After Clear the index is -1, so selecting the placeholder changes it and
                    // raises SelectedIndexChanged, which runs the validation.
                    comboBoxRaidLevel.SelectedItem = Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder.Properties.Resources.ArrayBuilder_Text_Select;
                }
                catch (Exception ex)
                {
                    Utilities.ShowExceptionMessage(ex, MethodBase.GetCurrentMethod());
                }
            }
        }

        public XmlNode OptionsValues
        {
            get
            {
                // Returns null when the grid is disabled or has no rows, so a hidden options grid
                // reports no options.
                if (dataGridViewAdditionalOptions.Enabled && dataGridViewAdditionalOptions.RowCount > 0)
                {
                    return Utilities.GetOptionsDataGridValues(dataGridViewAdditionalOptions, "ArrayOptions");
                }

                return null;
            }

            // The utility returns the grid, and that result is stored back into the field.
            set
            {
                //// fill controls in the options datagrid
                dataGridViewAdditionalOptions = Utilities.FillOptionsDataGrid(dataGridViewAdditionalOptions, this.OemOptionsNode, value);
            }
        }

        public bool OptionsGridEnabled
        {
            // False hides the grid and its group box and shrinks the form to a height of 200. True
            // only sets Enabled, so it does not restore the visibility or the height.
            set
            {
                dataGridViewAdditionalOptions.Enabled = value;

                if (!value)
                {
                    dataGridViewAdditionalOptions.Visible = false;
                    groupBoxAdditionalOptions.Visible = false;
                    this.Height = 200;
                }
            }

            get { return this.dataGridViewAdditionalOptions.Enabled; }
        }

        public XmlNode OemOptionsNode
        {
            get
            {
                return this.oemOptionsNode;
            }
            set
            {
                this.oemOptionsNode = value;
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// ARRAY SETTING CONSTRUCTOR
        /// </summary>
        public ArraySettingsDialog()
        {
            // Must come first: SetupErrorProvider attaches the error providers to the combo box
            // and the grid that this call creates.
            InitializeComponent();
            this.SetupErrorProvider();

            // Keeps the dialog above other windows while it is open.
            this.TopMost = true;            
        }
        #endregion

        #region Methods
        /// <summary>
        /// Maps a level code to its localized display name. The match is exact and case-sensitive,
        /// and a null or unknown code falls to default and returns null, which the callers treat as
        /// "no such level".
        /// </summary>
        private string GetRaidDescription(string raidLevel)
        {
            string arrayLevelDescription = null;

            switch (raidLevel)
            {
                case "0":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid0_DisplayName;
                    break;
                case "1":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid1_DisplayName;
                    break;
                case "5":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid5_DisplayName;
                    break;
                 case "6":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid6_DisplayName;
                    break;
                 case "10":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid10_DisplayName;
                    break;
                 case "50":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid50_DisplayName;
                    break;
                 case "60":
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid60_DisplayName;
                    break;                
                case ArraySettingsDialog.ARRAY_DYNAMIC:
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_RaidDynamic_DisplayName;
                    break;
                case ArraySettingsDialog.ARRAY_NO_RAID:
                    arrayLevelDescription = ArrayBuilder.Properties.Resources.ArrayBuilder_Text_None;
                    break;
                default:
                    break;
            }

            return arrayLevelDescription;
        }
        #endregion
        #region Events

        /// <summary>
        /// EVENT: Raid Level Selection changed // post validate
        /// </summary>
        private void comboBoxRaidLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before anything else so that the description and the OK button change only when
            // a real level is selected rather than the placeholder.
            this.ValidateArrayLevel();

            //// Only valid description if you select an Array-Level
            if (this.epArrayLevel.GetError(this.comboBoxRaidLevel) == "")
            {
                // The display name comes back here, and the chain below converts it to a code
                // using current-culture, case-insensitive comparison. For example, picking the
                // RAID 50 name sets ArrayLevelSelected to "50" and shows the RAID 50 description.
                string raidDescription = IntegrationKitUtilities.GetComboBoxControlValue(this.comboBoxRaidLevel);
                string arrayDescriptionText = null;

                if (!string.IsNullOrEmpty(raidDescription))
                {
                    //// RAID 0
                    if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid0_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid0_Description;
                        ArrayLevelSelected = "0";
                    }
                    //// RAID 1	
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid1_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid1_Description;
                        ArrayLevelSelected = "1";
                    }
                    //// RAID 5
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid5_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid5_Description;
                        ArrayLevelSelected = "5";
                    }
                    //// RAID 6
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid6_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid6_Description;
                        ArrayLevelSelected = "6";
                    }

                    //// RAID 10
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid10_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid10_Description;
                        ArrayLevelSelected = "10";
                    }
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid50_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid50_Description;
                        ArrayLevelSelected = "50";
                    }
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid60_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_Raid60_Description;
                        ArrayLevelSelected = "60";
                    }
                    //// RAID DYNAMIC
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_RaidDynamic_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_RaidDynamic_Description;
                        ArrayLevelSelected = ArraySettingsDialog.ARRAY_DYNAMIC;
                    }
                    //// RAID NONE 
                    else if (string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_RaidNone_DisplayName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        arrayDescriptionText = ArrayBuilder.Properties.Resources.ArraySettings_RaidLevels_RaidNone_Description;
                        ArrayLevelSelected = ArraySettingsDialog.ARRAY_NO_RAID;
                    }
                }

                // Show the description of the raid selected
                if (!string.IsNullOrEmpty(arrayDescriptionText))
                {
                    this.richTextBoxRaidDescriptionText.Text = arrayDescriptionText;
                }

                // Enabled once any non-placeholder item is selected; this handler never disables
                // it again.
                this.buttonOK.Enabled = true;
            }
        }

        /// <summary>
        /// EVENT: Button OK Clicked
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // buttonOK has no DialogResult of its own, so when validation fails the form stays
            // open with its current values.
            if (this.AllControlsAreValid())
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // The message explains the failure, and focus returns to the dialog so the user
                // can correct the selection.
                Utilities.ShowNotificationMessage(ArrayBuilder.Properties.Resources.ArraySettings_Error_InvalidControlsOnPage, ArrayBuilder.Properties.Resources.Text_Error);
                this.Focus();
            }
        }

        /// <summary>
        /// EVENT: Button Cancel Clicked
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and the caller sees Cancel.
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Reads only errors already recorded on the two providers; it does not validate again. An
        /// empty error string means the control is valid.
        /// </summary>
        private bool AllControlsAreValid()
        {
            try
            {
                bool valid = true;

                //// Evaluating ArrayLevel SelectedIndex
                if (this.epArrayLevel.GetError(this.comboBoxRaidLevel) != "")
                {
                    valid = false;
                }

                //// Validate options selected
                if (this.epAdditionalOptions.GetError(this.dataGridViewAdditionalOptions) != "")
                {
                    valid = false;
                }

                return valid;
            }
            catch (Exception ex)
            {
                // Any exception counts as invalid, so the dialog never closes with OK after a
                // failure here.
                Utilities.ShowExceptionMessage(ex, MethodBase.GetCurrentMethod());

                return false;
            }
        }

        /// <summary>
        /// The providers are created in code, not by the designer. Each shows a non-blinking icon 2
        /// pixels to the right of its control, and the empty message starts both controls with no
        /// error showing.
        /// </summary>
        private void SetupErrorProvider()
        {
            //// setting up error provider icon
            this.epArrayLevel = new ErrorProvider();
            this.epArrayLevel.SetIconAlignment(this.comboBoxRaidLevel, ErrorIconAlignment.MiddleRight);
            this.epArrayLevel.SetIconPadding(this.comboBoxRaidLevel, 2);
            this.epArrayLevel.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.epArrayLevel.SetError(this.comboBoxRaidLevel, "");

            this.epAdditionalOptions = new ErrorProvider();
            this.epAdditionalOptions.SetIconAlignment(this.dataGridViewAdditionalOptions, ErrorIconAlignment.MiddleRight);
            this.epAdditionalOptions.SetIconPadding(this.dataGridViewAdditionalOptions, 2);
            this.epAdditionalOptions.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.epAdditionalOptions.SetError(this.dataGridViewAdditionalOptions, "");
        }

        /// <summary>
        /// Sets an error only when the current value equals the placeholder text, compared
        /// ordinally and ignoring case. A null or empty value clears the error, as does any real
        /// level.
        /// </summary>
        private void ValidateArrayLevel()
        {
            try
            {
                //// Check empty
                string raidDescription = IntegrationKitUtilities.GetComboBoxControlValue(this.comboBoxRaidLevel);

                //// Evaluate if value equals to Select
                if (!string.IsNullOrEmpty(raidDescription) && string.Compare(raidDescription, ArrayBuilder.Properties.Resources.ArrayBuilder_Text_Select, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // This message makes AllControlsAreValid return false and stops the selection
                    // handler from updating the description.
                    this.epArrayLevel.SetError(this.comboBoxRaidLevel, ArrayBuilder.Properties.Resources.ArraySettings_Error_SelectAnArrayLevel);
                }
                else
                {
                    this.epArrayLevel.SetError(this.comboBoxRaidLevel, "");
                }
            }
            catch (Exception ex)
            {
                Utilities.ShowExceptionMessage(ex, MethodBase.GetCurrentMethod());
            }
        }

        private void ValidateDataGrid()
        {
        }
        #endregion
    }
}
