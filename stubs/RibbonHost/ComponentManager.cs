// A stand-in for the host program's ribbon framework (its component manager, tooltip settings and
// quick access toolbar), not rebuilt: plain classes with only the members AirSynInterop calls.
using System;
using Autodesk.Internal.InfoCenter;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static ToolBarHost InfoCenterToolBarHost { get; set; } = new ToolBarHost();
        public static PaletteMgr InfoCenterPaletteManager { get; set; } = new PaletteMgr();
        public static QuickAccessToolBarSource QuickAccessToolBar { get; set; } = new QuickAccessToolBarSource();
        public static Autodesk.Internal.Windows.Theme CurrentTheme { get; set; }
        public static ToolTipSettings ToolTipSettings { get; set; } = new ToolTipSettings();
        public static bool AreKeyTipsVisible { get; set; }
        public static bool IsCIPEnabled { get; set; }
    }

    /// <summary>The window that hosts the InfoCenter toolbar; Zero while it has none.</summary>
    public sealed class ToolBarHost
    {
        public IntPtr Handle { get; set; }
    }

    /// <summary>The ribbon control that a control bar shows.</summary>
    public sealed class RibbonControl
    {
    }

    public sealed class ToolTipSettings
    {
        public bool IsEnabled { get; set; }
        public int InitialShowDelay { get; set; }
        public int ProgressiveDisplayDelay { get; set; }
        public bool ShowOnDisabled { get; set; }
        public bool IsProgressiveDisplayEnabled { get; set; }
        public bool ShowShortcut { get; set; }
        public bool IsVideoToolClipAutoPlayEnabled { get; set; }
        public bool ShowVideoToolClips { get; set; }
    }

    /// <summary>
    /// The quick access toolbar. A standard command's item carries the command's name as its Id.
    /// </summary>
    public sealed class QuickAccessToolBarSource
    {
        public RibbonItemCollection StandardCommands { get; } = new RibbonItemCollection();
        public bool AreCustomizeVisibilityItemPositionsFixed { get; set; }
        public QuickAccessStandardCommands DefaultCommands { get; set; }
        public bool IsAboveRibbon { get; set; }

        public void InsertStandardItem(int index, RibbonItem item)
        {
            StandardCommands.Insert(index, item);
        }

        public void AddStandardItem(RibbonItem item)
        {
            StandardCommands.Add(item);
        }

        /// <summary>Puts the item in the place of the command's item; nothing when the command has none.</summary>
        public void ReplaceStandardItem(QuickAccessStandardCommands command, RibbonItem item)
        {
            for (int i = 0; i < StandardCommands.Count; i++)
            {
                if (StandardCommands[i].Id == command.ToString())
                {
                    StandardCommands[i] = item;
                    return;
                }
            }
        }
    }
}
