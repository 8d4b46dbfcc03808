/*
 * Builds the vendor About window on top of About. It fills the inherited logo, header, title and
 * text controls from resources, and opens resource-held links when the logo or a link label is
 * clicked.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties;


namespace Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client
{
    public class DellAbout : About
    {
        private System.ComponentModel.IContainer components;

        #region Control Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DellAbout));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // textBoxFormHeader
            // 
            resources.ApplyResources(this.textBoxFormHeader, "textBoxFormHeader");
            this.textBoxFormHeader.TextChanged += new System.EventHandler(this.textBoxFormHeader_TextChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // linkCopyright
            // 
            resources.ApplyResources(this.linkCopyright, "linkCopyright");
            this.linkCopyright.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCopyright_LinkClicked);
            // 
            // linkSupport
            // 
            resources.ApplyResources(this.linkSupport, "linkSupport");
            this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
            // 
            // DellAbout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "DellAbout";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion 

        /// <summary>
        /// SetupCustomProperties runs before InitializeComponent attaches the TextChanged handler,
        /// so assigning the header text here does not start that handler.
        /// </summary>
        public DellAbout()
        {
            this.SetupCustomProperties();
            InitializeComponent();
        }

        /// <summary>
        /// Sets inherited controls directly, so the base About must already have created them when
        /// this runs.
        /// </summary>
        private void SetupCustomProperties()
        {
            pictureBoxLogo.Image = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.OEMLogo;
            textBoxFormHeader.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_Header;
            this.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_Title;
            // The whole header is selected so that the center alignment applies to all of its
            // text.
            textBoxFormHeader.SelectAll();
            textBoxFormHeader.SelectionAlignment = HorizontalAlignment.Center;

            linkCopyright.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_CopyrightLinkText;
            richTextBoxCenterContent.Text = Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_CenterText;
        }

        /// <summary>
        /// Each click hands the resource string to Process.Start, which opens it through the
        /// shell's registered handler.
        /// </summary>
        private void linkCopyright_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_CopyrightLink);
        }

        private void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_SupportLink);
        }

        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            Process.Start(Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_LogoLink);
        }

        /// <summary>
        /// Fires on any later change to the header text and opens the product link resource each
        /// time.
        /// </summary>
        private void textBoxFormHeader_TextChanged(object sender, EventArgs e)
        {
            Process.Start(Microsoft.ConfigurationManagement.OemDeployment.Torritix.Client.Properties.Resources.About_ProductLink);
        }
    }
}
