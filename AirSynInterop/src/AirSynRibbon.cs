/*
 * Holds the static state and helpers that the interop classes share: language and visibility
 * flags, a resource table built on first use, the Snoop location, message boxes owned by the host
 * window, and the quick access toolbar file reader. The message-box helpers use a static set that
 * records which hideable dialogs the user has turned off, and that set lasts for the life of the
 * process. The toolbar reader turns the host's file into bare items that carry only their ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using AirSynInterop;
using Autodesk.Windows;

namespace AirSynRibbon
{
    /// <summary>
    /// The status bar implementations set Ready on HideProgressBar, Command on RunCommand, and
    /// Progress on ShowProgressBar or BeginProgress.
    /// </summary>
    internal enum StatusBarMode
    {
        Ready,
        Command,
        Progress
    }

    internal enum ThemeSetting
    {
        Light,
        Dark
    }

    internal static class AirSynManager
    {
        internal static bool GetStartedTabVisible;
        internal static bool TestMode;
        internal static string CurrentLanguage;

        private static Hashtable resources;

        /// <summary>
        /// Built on first use, so that code which shows no image loads no WPF type. The show-log
        /// images are blank placeholders.
        /// </summary>
        internal static Hashtable Resources
        {
            get
            {
                // The first read fills the table, and every later read returns the same instance.
                if (resources == null)
                {
                    resources = new Hashtable();
                    resources["MFLO_ID_ShowLog"] = BlankImage();
                    resources["MFLO_ID_ShowLog_checked"] = BlankImage();
                    resources["TaskDialog_Content"] = "This task dialog takes its text from the resources.";
                }
                return resources;
            }
        }

        private static object BlankImage()
        {
            // Each row has a stride of 16 pixels × 4 bytes = 64 bytes, so the buffer holds 16 × 64
            // = 1024 bytes. All of them are zero, which in Bgra32 gives a fully transparent image.
            return BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
        }

        internal static void SetCurrentLanguage(string language)
        {
            CurrentLanguage = language;
        }

        internal static void SaveState(string file, string build)
        {
            // A null build or language is written as an empty attribute. Save creates the file or
            // overwrites it.
            new XElement("AirSynState", new XAttribute("build", build ?? string.Empty),
                new XAttribute("GetStartedTabVisible", GetStartedTabVisible),
                new XAttribute("Language", CurrentLanguage ?? string.Empty)).Save(file);
        }
    }

    internal static class AirSynUtil
    {
        internal static string SnoopPath
        {
            get { return Path.Combine(RibbonInterop.GetAssemblyDirectory(), "Snoop.exe"); }
        }

        /// <summary>
        /// The file check runs on each read, so Snoop is found even if it is copied in after
        /// startup.
        /// </summary>
        internal static bool HasSnoop
        {
            get { return File.Exists(SnoopPath); }
        }

        internal static void ShowMessage(string message, string mainInstruction)
        {
            // The main instruction and the message are joined with a blank line between them. Type
            // 0 is a plain OK box.
            TaskDialogs.Show(Module.HostApplicationMainWindow, mainInstruction + "\n\n" + message, 0);
        }
    }

    internal static class MenuServices
    {
        internal static bool IsSearchEnabled;
        internal static bool ShowDefaultMenuContent;
        internal static bool UseCustomSearchTemplate;
    }

    /// <summary>
    /// Task dialogs as Win32 message boxes owned by the host window.
    /// </summary>
    internal static class TaskDialogs
    {
        /// <summary>
        /// These are the standard Win32 MessageBox button-set and return-code values.
        /// </summary>
        private const uint MB_YESNO = 4;
        private const int IDYES = 6;
        private const int IDNO = 7;

        /// <summary>
        /// The hideable dialogs that the user chose not to see again.
        /// </summary>
        internal static readonly HashSet<int> Hidden = new HashSet<int>();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

        internal static int Show(IntPtr hOwner, string text, uint type)
        {
            // The caption is always the host's application name. The result is the ID of the
            // button the user pressed.
            return MessageBox(hOwner, text, Module.HostApplicationName, type);
        }

        internal static void ShowUsingCode(IntPtr hOwner)
        {
            Show(hOwner, "This task dialog is built in code.", 0);
        }

        internal static void ShowUsingResources(IntPtr hOwner)
        {
            Show(hOwner, (string)AirSynManager.Resources["TaskDialog_Content"], 0);
        }

        internal static void ShowHideableDialog1(IntPtr hOwner)
        {
            ShowHideable(hOwner, 1);
        }

        internal static void ShowHideableDialog2(IntPtr hOwner)
        {
            ShowHideable(hOwner, 2);
        }

        internal static void ShowHideableDialog3(IntPtr hOwner)
        {
            ShowHideable(hOwner, 3);
        }

        private static void ShowHideable(IntPtr hOwner, int id)
        {
            // A hidden id shows nothing, because the check short-circuits. Only a No adds the id:
            // after dialog 2 is answered No, Hidden is {2}, and later calls for 2 return at once.
            if (!Hidden.Contains(id) && Show(hOwner, "Hideable dialog " + id + ".\n\nShow this dialog again?", MB_YESNO) == IDNO)
            {
                Hidden.Add(id);
            }
        }

        internal static void ShowHideableDialogSettingsDialog(IntPtr hOwner)
        {
            // Yes empties the whole set, so every hideable dialog appears again on its next call.
            if (Show(hOwner, Hidden.Count + " hideable dialog(s) hidden. Show them all again?", MB_YESNO) == IDYES)
            {
                Hidden.Clear();
            }
        }
    }

    internal static class QuickAccessToolBarCommands
    {
        /// <summary>
        /// The host's QAT file is a small XAML-like list whose child elements carry the item ids:
        /// &lt;QuickAccessToolBar&gt;&lt;RibbonItem Id="Save" /&gt;&lt;RibbonItem Id="MyCommand" /&gt;&lt;/QuickAccessToolBar&gt;
        /// </summary>
        internal static class QATXamlReader
        {
            /// <summary>
            /// The items of the file named by Module.HostQATFilename, or null when there is no file.
            /// </summary>
            internal static RibbonItemCollection LoadQATItems()
            {
                string file = Module.HostQATFilename;
                // A missing name or file gives null rather than an empty collection.
                if (file == null || !File.Exists(file))
                {
                    return null;
                }
                RibbonItemCollection items = new RibbonItemCollection();
                // Only direct children of the root are read, whatever their element names are. A
                // child without an Id attribute yields an item whose Id is null.
                foreach (XElement element in XDocument.Load(file).Root.Elements())
                {
                    items.Add(new RibbonItem { Id = (string)element.Attribute("Id") });
                }
                return items;
            }

            /// <summary>
            /// A standard command's id is the command's name; any other id gives 0.
            /// </summary>
            internal static QuickAccessStandardCommands IdStringToStandardCommand(string id)
            {
                // The match is exact and case-sensitive against member names. A numeric string
                // such as "1" therefore falls through and returns 0.
                if (Enum.IsDefined(typeof(QuickAccessStandardCommands), id))
                {
                    return (QuickAccessStandardCommands)Enum.Parse(typeof(QuickAccessStandardCommands), id);
                }
                return 0;
            }
        }
    }
}
