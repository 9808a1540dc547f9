/*
 * Shows a visual in a modal print preview. It writes the visual to a temporary XPS file in the
 * settings directory, reopens that file read-only and loads its fixed document into a
 * DocumentViewer. The viewer sits inside a window built from an inline XAML string. The temporary
 * file is deleted in a finally block whether or not the preview succeeds, while any other
 * exception reaches the caller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using Dxu;
using Binding = System.Windows.Data.Binding;
using ToolBar = System.Windows.Controls.ToolBar;
using UserControl = System.Windows.Controls.UserControl;
using Size = System.Windows.Size;

namespace Scan2Config
{
    static class PrintPreview
    {
        /// <summary>
        /// ShowPrintPreview replaces the title placeholders, and dv1 is the name it looks up to
        /// find the viewer.
        /// </summary>
        private const string _previewWindowXaml =
            @"<Window
                    xmlns                 ='http://schemas.microsoft.com/netfx/2007/xaml/presentation'
                    xmlns:x               ='http://schemas.microsoft.com/winfx/2006/xaml'
                    Title                 ='@@PrintPreview - @@TITLE'
                    Height                ='600'
                    Width                 ='800'
                    WindowStartupLocation ='CenterOwner'>
                    <DocumentViewer Name='dv1'/>
                 </Window>";

        internal static void ShowPrintPreview(string title, Visual visual)
        {
            string randomFileName = Path.Combine(DxuConsts.DXU_SETTINGS_DIRECTORY, Path.GetRandomFileName());

            try
            {
                // Ensure settings directory exists
                if (!Directory.Exists(Path.GetDirectoryName(randomFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(randomFileName));
                }

                // Generate the xps document.
                using (var doc = new XpsDocument(randomFileName, FileAccess.ReadWrite))
                {
                    // The write must finish and this document must be disposed before the file is
                    // reopened for reading below.
                    var writer = XpsDocument.CreateXpsDocumentWriter(doc);
                    writer.Write(visual);
                }

                using (var doc = new XpsDocument(randomFileName, FileAccess.Read))
                {
                    FixedDocumentSequence fds = doc.GetFixedDocumentSequence();

                    // open preview window
                    var stringReader = new StringReader(_previewWindowXaml.Replace("@@TITLE", System.Security.SecurityElement.Escape(title)).Replace("@@PrintPreview", System.Security.SecurityElement.Escape(Properties.Resources.Print_Preview)));
                    // Both inserted strings are XML-escaped because they land inside an attribute;
                    // a title containing & or < would otherwise break XAML parsing.
                    using (var xmlReader = new XmlTextReader(stringReader))
                    {
                        var window = XamlReader.Load(xmlReader) as Window;
                        var viewer = LogicalTreeHelper.FindLogicalNode(window, "dv1") as DocumentViewer;
                        viewer.Document = fds;

                        // hide find toolbar
                        object findToolBarHost = viewer.Template.FindName("PART_FindToolBarHost", viewer);
                        // The find toolbar is a named part of the viewer's template, so it is
                        // looked up through the template rather than the logical tree.
                        var findToolBar = findToolBarHost as ContentControl;
                        findToolBar.Visibility = Visibility.Collapsed;

                        window.ShowDialog();
                    }
                }
            }
            finally
            {
                // delete the temp file
                if (File.Exists(randomFileName))
                {
                    try
                    {
                        // Delete failures are ignored, so cleanup cannot hide an exception from
                        // the try block or fail a preview that worked.
                        File.Delete(randomFileName);
                    }
                    catch { }
                }
            }
        }
    }
}
