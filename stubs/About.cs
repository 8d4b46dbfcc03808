// Stand-in for the integration kit's about box: a small working replacement with the controls
// this project uses.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ConfigurationManagement.OemDeployment
{
    /// <summary>
    /// An about box: logo, header, centre text, copyright and support links; OK closes it.
    /// </summary>
    public class About : Form
    {
        protected PictureBox pictureBoxLogo;
        protected RichTextBox textBoxFormHeader;
        protected RichTextBox richTextBoxCenterContent;
        protected LinkLabel linkCopyright;
        protected LinkLabel linkSupport;
        protected Button buttonOK;

        public About()
        {
            this.pictureBoxLogo = new PictureBox { Name = "pictureBoxLogo", Location = new Point(12, 12), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            this.textBoxFormHeader = new RichTextBox { Name = "textBoxFormHeader", Location = new Point(84, 12), Size = new Size(288, 30), ReadOnly = true, BorderStyle = BorderStyle.None };
            this.richTextBoxCenterContent = new RichTextBox { Name = "richTextBoxCenterContent", Location = new Point(12, 84), Size = new Size(360, 80), ReadOnly = true };
            this.linkCopyright = new LinkLabel { Name = "linkCopyright", Location = new Point(12, 174), AutoSize = true };
            this.linkSupport = new LinkLabel { Name = "linkSupport", Location = new Point(12, 196), AutoSize = true };
            this.buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(297, 226), Size = new Size(75, 23) };
            this.buttonOK.Click += (sender, e) => this.Close();
            this.ClientSize = new Size(384, 261);
            this.Controls.AddRange(new Control[] { this.pictureBoxLogo, this.textBoxFormHeader, this.richTextBoxCenterContent, this.linkCopyright, this.linkSupport, this.buttonOK });
        }
    }
}
