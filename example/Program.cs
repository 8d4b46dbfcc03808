// The host's part of each job, one command each: what the console and its wizards do to call
// this project's code, with input from files the user names.
using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.OemDeployment.ArrayBuilder;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : string.Empty;
            switch (command)
            {
                case "array":
                    if (args.Length >= 3)
                    {
                        return ArraySettings(args);
                    }
                    break;
            }
            Console.Error.WriteLine("usage: Example.exe array LEVELS.xml OPTIONS.xml [VALUES.xml] [LEVEL]");
            return 2;
        }

        /// <summary>
        /// Plays the caller of the Array Settings dialog.
        /// </summary>
        private static int ArraySettings(string[] args)
        {
            using (ArraySettingsDialog dialog = new ArraySettingsDialog())
            {
                dialog.ArrayLevelSettings = Load(args[1]);
                dialog.OemOptionsNode = Load(args[2]);
                dialog.OptionsValues = args.Length > 3 ? Load(args[3]) : null;
                if (args.Length > 4)
                {
                    dialog.ArrayLevelSelected = args[4];
                }

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    Console.WriteLine("Cancelled.");
                    return 1;
                }
                Console.WriteLine("ArrayLevelSelected: " + dialog.ArrayLevelSelected);
                XmlNode values = dialog.OptionsValues;
                Console.WriteLine("OptionsValues: " + (values == null ? "(none)" : values.OuterXml));
                return 0;
            }
        }

        private static XmlNode Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            return document.DocumentElement;
        }
    }
}
