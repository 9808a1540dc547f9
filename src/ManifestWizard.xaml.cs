/*
 * Builds a deploy manifest from the files picked in a dialog, and copies those files into a fixed
 * manifest folder beside it. OK_Click checks the name, removes an existing file of that name once
 * the user agrees, and calls WriteManifest. WriteManifest appends a config section, then an update
 * section, then an install section, each only when it has a file to list. Every write reopens the
 * manifest in append mode, so the file must start empty or absent. Per-file problems are collected
 * as strings and shown in one warning, and the full manifest path is left in ManifestName for the
 * caller.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;

namespace Scan2Config
{
    /// <summary>
    /// Interaction logic for ManifestWizard.xaml
    /// </summary>
    public partial class ManifestWizard : Window
    {
        /// <summary>
        /// Holds every picker added through Add_Click, in the order added;
        /// WriteApplicationsToManifest writes their files under the install header in this order.
        /// </summary>
        readonly List<FilePicker> Applist = new List<FilePicker>();
        public ManifestWizard()
        {
            InitializeComponent();
        }


        /// <summary>
        /// All manifests and the files they list are written flat into this one folder, keyed only
        /// by file name.
        /// </summary>
        private static string ManifestDirectory = @"c:\Velrara\DXUManifests\";
        private static string ConfigHeader  = "[Config]\n";
        private static string InstallHeader = "[Install]\n";
        private static string UpdateHeader  = "[Update]\n";
        /// <summary>
        /// Full path of the manifest just written, set by WriteManifest and read by the caller
        /// after the dialog returns true.
        /// </summary>
        public  string ManifestName { get; set; }


        private void Add_Click(object sender, RoutedEventArgs e)
        {
            FilePicker picker = new FilePicker();
            // The picker is both shown in the panel and tracked in Applist, because the panel's
            // children are not read back when writing.
            AppPanel.Children.Add(picker);
            Applist.Add(picker);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Creates the folder first so the existence check and the appends below work on a
            // fresh machine; it does nothing when the folder already exists.
            Directory.CreateDirectory(ManifestWizard.ManifestDirectory);
            string manifestName = ManifestBox.Text;
            // A blank or whitespace name does nothing and leaves the dialog open.
            if (!String.IsNullOrWhiteSpace(manifestName))
            {
                if (File.Exists(ManifestWizard.ManifestDirectory + manifestName))
                {
                    if (MessageBox.Show("Manifest file exists, overwrite?", "Overwrite?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Deleting is needed because every section is appended; without it the new
                        // sections would follow the old manifest's content.
                        File.Delete(ManifestWizard.ManifestDirectory + manifestName);
                        WriteManifest();
                    }
                    else return;
                }
                else
                {
                    WriteManifest();
                }
                // Closes the dialog with success even when warnings were shown, since
                // WriteManifest returns no result.
                DialogResult = true;
            }
        }

        private void WriteManifest()
        {
            ManifestName = ManifestWizard.ManifestDirectory + ManifestBox.Text;

            List<string> errors = new List<string>();
            
            // Each section is written only when it has something to list; a section's error array
            // is null when it had no problems.
            if (!String.IsNullOrWhiteSpace(ConfigPicker.filename))
            {
                string[] sectionErrors = WriteConfigToManifest();
                if (sectionErrors != null) errors.AddRange(sectionErrors);
            }

            if (!String.IsNullOrWhiteSpace(FirmwarePicker.filename))
            {
                string[] sectionErrors = WriteFirmwareToManifest();
                if (sectionErrors != null) errors.AddRange(sectionErrors);
            }
            if (Applist.Count > 0)
            {
                string[] sectionErrors = WriteApplicationsToManifest();
                if (sectionErrors != null) errors.AddRange(sectionErrors);
            }

            if (errors.Count > 0)
            {
                string problems = "Errors:\n" + String.Join("\n", errors);
                MessageBox.Show(problems, "Warning", MessageBoxButton.OK);
            }
        }

        private string[] WriteConfigToManifest()
        {
            // The header is appended before the file is checked, so a missing file still leaves
            // its header in the manifest.
            WriteManifestHeader(ManifestWizard.ConfigHeader);

            string error = WriteLineToManifest(ConfigPicker.filename);
            if (String.IsNullOrWhiteSpace(error)) return null;
            return new string[] { error };
        }

        private string[] WriteFirmwareToManifest()
        {
            WriteManifestHeader(ManifestWizard.UpdateHeader);

            string error = WriteLineToManifest(FirmwarePicker.filename);
            if (String.IsNullOrWhiteSpace(error)) return null;
            return new string[] { error };
        }

        private string[] WriteApplicationsToManifest()
        {
            WriteManifestHeader(ManifestWizard.InstallHeader);

            List<string> errors = new List<string>();
            foreach (FilePicker picker in Applist)
            {
                string error = WriteLineToManifest(picker.filename);
                if(!String.IsNullOrWhiteSpace(error)) errors.Add(error);
            }
            if (errors.Count > 0) return errors.ToArray();
            return null;
        }


        /// <summary>
        /// Appends the bare file name to the manifest and copies the file into the manifest folder.
        /// A missing source adds no line; an existing copy is kept and reported, as is a failed copy.
        /// </summary>
        private string WriteLineToManifest(string filename)
        {
            // When the source is missing, no line is appended and only the message is returned.
            if (File.Exists(filename))
            {
                using (StreamWriter output = File.AppendText(ManifestWizard.ManifestDirectory + ManifestBox.Text))
                {
                    output.WriteLine(getFileOnly(filename));
                }
                
                // CopyFile returns false both when the copy fails and when the target already
                // exists; the existence check below tells these two cases apart.
                if (!CopyFile(filename))
                {
                    if (!File.Exists(ManifestDirectory + getFileOnly(filename))) return filename + " could not be copied to the manifest directory";
                    return filename + " already exists in the manifest directory. The one already stored there will be used.";
                }
            }
            else
            {
                return filename + " does not exist or cannot be accessed";
            }

            return null;
        }

        private void WriteManifestHeader(string tag)
        {
            using (StreamWriter output = File.AppendText(ManifestWizard.ManifestDirectory + ManifestBox.Text))
            {
                // Only the config header has no blank line before it; config is written first, so
                // the blank line separates each later section from the one before.
                if(!tag.Equals(ManifestWizard.ConfigHeader)) output.WriteLine();
                output.WriteLine(tag);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private bool CopyFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    // No overwrite flag is passed, so a file of the same name already in the
                    // folder makes this throw, and the catch returns false.
                    File.Copy(filename, ManifestDirectory + getFileOnly(filename));
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        private string getFileOnly(string fileAndPath)
        {
            // Keeps the text after the last backslash, e.g. "C:\Apps\tool.exe" gives "tool.exe"; a
            // path without a backslash comes back whole.
            string[] parts = fileAndPath.Split('\\');
            return parts[parts.Length - 1];
        }


    }
}
