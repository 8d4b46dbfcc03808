namespace Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder
{
    partial class ArraySettingsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private System.Windows.Forms.GroupBox groupBoxAdditionalOptions;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnSetting;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDescription;

        #endregion
        private System.Windows.Forms.ErrorProvider epArrayLevel;
        private System.Windows.Forms.ErrorProvider epAdditionalOptions;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArraySettingsDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBoxAdditionalOptions = new System.Windows.Forms.GroupBox();
            this.dataGridViewAdditionalOptions = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSetting = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comboBoxRaidLevel = new System.Windows.Forms.ComboBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelRaidLevel = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.richTextBoxRaidDescriptionText = new System.Windows.Forms.RichTextBox();
            this.groupBoxAdditionalOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdditionalOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxAdditionalOptions
            // 
            resources.ApplyResources(this.groupBoxAdditionalOptions, "groupBoxAdditionalOptions");
            this.groupBoxAdditionalOptions.Controls.Add(this.dataGridViewAdditionalOptions);
            this.groupBoxAdditionalOptions.Name = "groupBoxAdditionalOptions";
            this.groupBoxAdditionalOptions.TabStop = false;
            // 
            // dataGridViewAdditionalOptions
            // 
            this.dataGridViewAdditionalOptions.AllowUserToAddRows = false;
            this.dataGridViewAdditionalOptions.AllowUserToDeleteRows = false;
            this.dataGridViewAdditionalOptions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewAdditionalOptions.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewAdditionalOptions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewAdditionalOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAdditionalOptions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnSetting,
            this.ColumnDescription});
            resources.ApplyResources(this.dataGridViewAdditionalOptions, "dataGridViewAdditionalOptions");
            this.dataGridViewAdditionalOptions.MultiSelect = false;
            this.dataGridViewAdditionalOptions.Name = "dataGridViewAdditionalOptions";
            this.dataGridViewAdditionalOptions.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewAdditionalOptions.RowHeadersVisible = false;
            this.dataGridViewAdditionalOptions.RowTemplate.Height = 25;
            // 
            // ColumnName
            // 
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            // 
            // ColumnSetting
            // 
            resources.ApplyResources(this.ColumnSetting, "ColumnSetting");
            this.ColumnSetting.MaxDropDownItems = 99;
            this.ColumnSetting.Name = "ColumnSetting";
            // 
            // ColumnDescription
            // 
            resources.ApplyResources(this.ColumnDescription, "ColumnDescription");
            this.ColumnDescription.Name = "ColumnDescription";
            this.ColumnDescription.ReadOnly = true;
            // 
            // comboBoxRaidLevel
            // 
            resources.ApplyResources(this.comboBoxRaidLevel, "comboBoxRaidLevel");
            this.comboBoxRaidLevel.DropDownHeight = 150;
            this.comboBoxRaidLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRaidLevel.FormattingEnabled = true;
            this.comboBoxRaidLevel.Name = "comboBoxRaidLevel";
            this.comboBoxRaidLevel.SelectedIndexChanged += new System.EventHandler(this.comboBoxRaidLevel_SelectedIndexChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelRaidLevel
            // 
            resources.ApplyResources(this.labelRaidLevel, "labelRaidLevel");
            this.labelRaidLevel.Name = "labelRaidLevel";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // richTextBoxRaidDescriptionText
            // 
            this.richTextBoxRaidDescriptionText.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxRaidDescriptionText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBoxRaidDescriptionText.CausesValidation = false;
            this.richTextBoxRaidDescriptionText.Cursor = System.Windows.Forms.Cursors.Default;
            this.richTextBoxRaidDescriptionText.DetectUrls = false;
            resources.ApplyResources(this.richTextBoxRaidDescriptionText, "richTextBoxRaidDescriptionText");
            this.richTextBoxRaidDescriptionText.Name = "richTextBoxRaidDescriptionText";
            this.richTextBoxRaidDescriptionText.ReadOnly = true;
            this.richTextBoxRaidDescriptionText.ShortcutsEnabled = false;
            this.richTextBoxRaidDescriptionText.TabStop = false;
            // 
            // ArraySettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.richTextBoxRaidDescriptionText);
            this.Controls.Add(this.groupBoxAdditionalOptions);
            this.Controls.Add(this.comboBoxRaidLevel);
            this.Controls.Add(this.labelRaidLevel);
            this.Name = "ArraySettingsDialog";
            this.groupBoxAdditionalOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAdditionalOptions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelRaidLevel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RichTextBox richTextBoxRaidDescriptionText;
        private System.Windows.Forms.ComboBox comboBoxRaidLevel;
        private System.Windows.Forms.DataGridView dataGridViewAdditionalOptions;
    }
}
