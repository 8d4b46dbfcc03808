/*
 * Holds the controls and working state of a Windows Forms dialog that shows a configuration in a
 * tree view, edited through a toolbar and a context menu. The state fields keep two XML documents,
 * the dialog mode as a string, a flag for changed text and a string naming the control in error.
 * Dispose releases the components container before handing off to the Form's own disposal, so
 * anything registered in that container is freed when the dialog closes.
 */
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;


/* Class Information
 * -----------------
 * Name              : ArrayBuilderDialog
 * Description       : Interaction logic for the ARRAYBUILDER Step screen
*/

namespace Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder
{
    public partial class ArrayBuilderDialog : Form
    {
        #region Variables/Constructor

        /// <summary>
        /// Container for non-visual components that are disposed along with the form; nothing shown
        /// here assigns it, so it can be null and Dispose checks it before use.
        /// </summary>
        private IContainer components;
        private Label labelRaidConfigTreeView;
        private Button buttonCancel;
        private Button buttonOK;
        private TextBox textBoxRuleName;
        private Label labelName;
        /// <summary>
        /// The image list a TreeView or ToolStrip draws its icons from; items refer to images by
        /// index or key, so reordering or renaming its images changes what those items show.
        /// </summary>
        private ImageList imageList1;
        private CheckBox checkBoxSaveToPackage;
        private OpenFileDialog openFileDialog;
        private ToolStripContainer toolStripContainer2;
        private TreeView treeView1;
        /// <summary>
        /// Three separate ErrorProvider instances, so each can set or clear its own error icon and
        /// message without affecting what the others show.
        /// </summary>
        private ErrorProvider epRuleName;
        private ErrorProvider epTreeView;
        private ErrorProvider epFailType;
        private SaveFileDialog saveFileDialog1;
        /// <summary>
        /// One context menu holds the items for every kind of entry, each group of items with its
        /// own separator field.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuStripControllerEdit;
        private ToolStripMenuItem menuStripControllerDelete;
        private ToolStripMenuItem menuStripDiskChange;
        private ToolStripMenuItem menuStripDiskDelete;
        private ToolStripMenuItem menuStripMoveUp;
        private ToolStripMenuItem menuStripMoveDown;
        private ToolStripMenuItem menuStripDiskNewAllRemaining;
        private ToolStripMenuItem menuStripDiskNewGlobalHotSpare;
        private ToolStripSeparator menuStripDiskSeparator;
        private ToolStripMenuItem menuStripDiskChangeToStandard;
        private ToolStripMenuItem menuStripDiskChangeToAllRemaining;
        /// <summary>
        /// A ToolStripTextBox placed among menu items; unlike a ToolStripMenuItem it is an editable
        /// text box, not a clickable command.
        /// </summary>
        private ToolStripTextBox menuStripDiskChangeTitle;
        private ToolStripSeparator menuStripDiskChangeHeaderSeparator;
        private Label labelErrorHandling;
        private ComboBox comboBox1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripControllersEdit;
        private ToolStripButton toolStripControllersDelete;
        private ToolStripButton toolStripArraysDelete;
        private ToolStripMenuItem toolStripDisksNewSingle;
        private ToolStripMenuItem toolStripDisksNewMultiple;
        private ToolStripMenuItem toolStripDisksNewHotSpare;
        private ToolStripMenuItem toolStripDisksNewAllRemaining;
        private ToolStripTextBox toolStripDisksChangeTitle;
        private ToolStripSeparator toolStripDisksChangeTitleSeparator;
        private ToolStripMenuItem toolStripDisksChangeToStandard;
        private ToolStripMenuItem toolStripDisksChangeToHotSpare;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripImport;
        private ToolStripButton toolStripExport;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripMoveDown;
        private ToolStripButton toolStripControllersNew;
        private ToolStripMenuItem menuStripControllerNew;
        private ToolStripMenuItem menuStripLogicalDriveDelete;
        private Label label1;
        /// <summary>
        /// Drop-down buttons expose their items only when opened, so the items declared under each
        /// group are reached through that button's drop-down rather than directly on the toolbar.
        /// </summary>
        private ToolStripDropDownButton toolStripControllers;
        private ToolStripDropDownButton toolStripVariables;
        private ToolStripDropDownButton toolStripArrays;
        private ToolStripDropDownButton toolStripLogicalDrives;
        private ToolStripDropDownButton toolStripDisks;
        private ToolStripMenuItem menuStripVariableDelete;
        private ToolStripButton toolStripLogicalDrivesNew;
        private ToolStripButton toolStripLogicalDrivesDelete;
        private ToolStripButton toolStripLogicalDrivesEdit;
        private ToolStripMenuItem menuStripVariableNew;
        private ToolStripMenuItem menuStripVariableEdit;
        private ToolStripMenuItem menuStripArrayEdit;
        private ToolStripMenuItem menuStripArrayDelete;
        private ToolStripMenuItem menuStripLogicalDriveNew;
        private ToolStripMenuItem menuStripDiskNewMultiple;
        private ToolStripMenuItem menuStripDiskNewHotSpare;
        private ToolStripMenuItem toolStripVariablesNew;
        private ToolStripMenuItem toolStripVariablesEdit;
        private ToolStripMenuItem toolStripVariableDelete;
        private ToolStripButton toolStripArraysNew;
        private ToolStripButton toolStripArraysEdit;
        private ToolStripMenuItem toolStripDisksNewGlobalHotSpare;
        private ToolStripDropDownButton toolStripDisksChange;
        private ToolStripMenuItem toolStripDisksChangeToGlobalHotSpare;
        private ToolStripMenuItem toolStripDisksChangeToAllRemaining;
        private ToolStripButton toolStripMoveUp;
        private ToolStripDropDownButton toolStripDisksNew;
        private ToolStripButton toolStripDisksDelete;
        private ToolStripMenuItem menuStripDiskChangeToHotSpare;
        private ToolStripMenuItem menuStripDiskChangeToGlobalHotSpare;
        private ToolStripSeparator menuStripControllerSeparator;
        private ToolStripSeparator menuStripVariableSeparator;
        private ToolStripSeparator menuStripArraySeparator;
        private ToolStripMenuItem menuStripLogicalDriveEdit;
        private ToolStripSeparator menuStripLogicalDriveSeparator;
        private ToolStripMenuItem menuStripDiskNew;
        private ToolStripMenuItem menuStripArrayNew;
        private ToolStripMenuItem menuStripDiskNewSingle;
        private ToolStripSeparator menuStripDiskChangeFooterSeparator;
        private ToolStripMenuItem menuStripDiskMoveToArray;
        private ToolStripMenuItem menuStripDiskRemoveFromArray;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem toolStripDisksMoveToArray;
        private ToolStripMenuItem toolStripDisksRemoveFromArray;
        private ToolStripButton toolStripViewXml;
        private ToolStripButton toolStripExpandAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripCollapseAll;
        private ToolStripMenuItem menuStripCollapseAll;
        private ToolStripSeparator menuStripMoveSeparator;
        private ToolStripMenuItem menuStripExpandAll;
        /// <summary>
        /// Panel fields named after the edges of a ToolStripContainer; the container also exposes
        /// its own read-only panels under the same names, so these fields and those properties are
        /// separate references.
        /// </summary>
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        /// <summary>
        /// A RichTextBox instead of a plain TextBox allows colour and font changes within the shown
        /// text.
        /// </summary>
        private RichTextBox richTextBoxStatus;

        // The XML which will contain the raid configuration
        private XmlDocument xmlContent;

        // The type of dialog which will be shown, new or edit
        private string actionType;

        // Flag for if the text has been changed
        private bool textWasChanged = false;

        // The erroring control for the dialog and ok button
        private string taskErrorType;

        // The XML which will contain the summary info of the raid configuration
        private XmlDocument xmlConfigInfo;

        /// <summary>
        /// The disposing flag is true when called through Dispose() and false from a finalizer;
        /// only in the first case may other managed objects be touched, so the container is
        /// released only then, while base.Dispose always runs to let the Form free its window
        /// handle and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        { if (disposing && components != null) { components.Dispose(); } base.Dispose(disposing); }

        #endregion
    }
}
