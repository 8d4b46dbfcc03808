/*
 * Tests drive the array settings dialog through its properties. Each test feeds it a
 * supported-levels XML node and, in one case, OEM option definitions and saved option values. It
 * then reads back the level combo box, the description text box and the merged option values.
 * Every test sets ArrayLevelSettings before choosing a level, and the combo list asserted
 * afterwards is built from that node.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Array Settings dialog, driven through its own members as its caller does.
    /// </summary>
    public class ArraySettingsDialogTests
    {
        private const string Levels = "<SupportedArrayLevels><Level Name='0'/><Level Name='1'/><Level Name='5'/><Level Name='10'/><Level Name='Dynamic'/><Level Name='None'/></SupportedArrayLevels>";

        private static XmlNode Xml(string text)
        {
            return TestSite.Xml(text).DocumentElement;
        }

        [Fact]
        public void ListsTheLevelsChoosesOneAndReturnsTheOptionValues()
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                dialog.ArrayLevelSettings = Xml(Levels);
                dialog.OemOptionsNode = Xml("<OemOptions><Option Name='ReadPolicy' Description='Read ahead'><Setting>Adaptive</Setting><Setting>ReadAhead</Setting></Option>"
                    + "<Option Name='WritePolicy'><Setting>WriteBack</Setting><Setting>WriteThrough</Setting></Option></OemOptions>");
                dialog.OptionsValues = Xml("<ArrayOptions><Option Name='WritePolicy' Value='WriteThrough'/></ArrayOptions>");
                ComboBox levels = TestSite.Find<ComboBox>(dialog, "comboBoxRaidLevel");

                Assert.Equal(new[] { "Select", "RAID 0 (Striping)", "RAID 1 (Mirroring)", "RAID 5 (Striping with parity)", "RAID 10 (Striped mirrors)", "Dynamic", "None" },
                    levels.Items.Cast<string>());
                Assert.Equal("Select", levels.SelectedItem);

                // Index 3 counts the leading "Select" entry, so it picks the fourth item, the RAID
                // 5 label, and ArrayLevelSelected then reports the bare name "5".
                levels.SelectedIndex = 3;

                Assert.Equal("5", dialog.ArrayLevelSelected);
                Assert.StartsWith("RAID 5 stripes data", TestSite.Find<RichTextBox>(dialog, "richTextBoxRaidDescriptionText").Text);
                Assert.Equal("<ArrayOptions><Option Name=\"ReadPolicy\" Value=\"Adaptive\" /><Option Name=\"WritePolicy\" Value=\"WriteThrough\" /></ArrayOptions>",
                    dialog.OptionsValues.OuterXml);
            }
        }

        [Fact]
        public void FallsBackToRaid0To5WithoutXml()
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                // With no levels node the list falls back to RAID 0, 1 and 5 only.
                dialog.ArrayLevelSettings = null;

                Assert.Equal(new[] { "Select", "RAID 0 (Striping)", "RAID 1 (Mirroring)", "RAID 5 (Striping with parity)" },
                    TestSite.Find<ComboBox>(dialog, "comboBoxRaidLevel").Items.Cast<string>());
            }
        }

        [Theory]
        [InlineData("Dynamic", "The array level is chosen")]
        [InlineData("None", "The disks are left without an array")]
        public void SelectsTheNamedLevels(string level, string description)
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                dialog.ArrayLevelSettings = Xml(Levels);

                // Selecting a named level by its name finds the combo item with that same text,
                // because named levels carry no label.
                dialog.ArrayLevelSelected = level;

                Assert.Equal(level, TestSite.Find<ComboBox>(dialog, "comboBoxRaidLevel").SelectedItem);
                Assert.Equal(level, dialog.ArrayLevelSelected);
                Assert.StartsWith(description, TestSite.Find<RichTextBox>(dialog, "richTextBoxRaidDescriptionText").Text);
            }
        }

        [Fact]
        public void KeepsALevelThatIsNotListedWithoutSelectingIt()
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                dialog.ArrayLevelSettings = Xml("<SupportedArrayLevels><Level Name='0'/><Level Name='1'/></SupportedArrayLevels>");

                // "6" is not among the two listed levels, yet the property still returns it while
                // the combo box stays on "Select".
                dialog.ArrayLevelSelected = "6";

                Assert.Equal("6", dialog.ArrayLevelSelected);
                Assert.Equal("Select", TestSite.Find<ComboBox>(dialog, "comboBoxRaidLevel").SelectedItem);
            }
        }
    }
}
