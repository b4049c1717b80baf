using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AirSynRibbon;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;

namespace AirSynInterop
{
    /// <summary>
    /// A WPF tooltip that shows one entry of a XAML resource dictionary.
    /// </summary>
    internal sealed class ImpAirSynToolTipService
    {
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// The file is a ResourceDictionary; the tooltip shows its entry under the key and opens.
        /// </summary>
        internal void SetContent(string contentXamlFile, string contentKey)
        {
            using (FileStream stream = File.OpenRead(contentXamlFile))
            {
                toolTip.Content = ((ResourceDictionary)XamlReader.Load(stream))[contentKey];
            }
            toolTip.IsOpen = true;
        }

        /// <summary>
        /// Closes the tooltip; without a delay to wait for, immediately or not closes it now.
        /// </summary>
        internal void Hide(int immediately)
        {
            toolTip.IsOpen = false;
        }

        internal bool IsOpen()
        {
            return toolTip.IsOpen;
        }
    }

    internal sealed partial class InfoCenterHostImp
    {
        /// <summary>
        /// The window hosting the InfoCenter journal; Release lets it go.
        /// </summary>
        private ToolBarHost journalHost;

        /// <summary>
        /// Takes the InfoCenter toolbar host and attaches the handlers to the palette manager, when
        /// InfoCenter has one.
        /// </summary>
        internal InfoCenterHostImp()
        {
            PaletteMgr paletteManager = ComponentManager.InfoCenterPaletteManager;
            journalHost = ComponentManager.InfoCenterToolBarHost;
            if (paletteManager != null)
            {
                paletteManager.ToolbarItemClicked += OnToolbarItemClicked;
                paletteManager.ItemLaunched += OnItemLaunched;
                paletteManager.SettingsDialogLaunched += OnSettingsDialogLaunched;
                paletteManager.ActivePaletteClosed += OnActivePaletteClosed;
                paletteManager.ActivePalettePinToggled += OnActivePalettePinToggled;
                paletteManager.PropertyChanged += OnPropertyChanged;
                paletteManager.RssCollectionChanged += OnRssCollectionChanged;
                paletteManager.SearchCollectionChanged += OnSearchCollectionChanged;
                paletteManager.SearchLocationClicked += OnSearchLocationClicked;
            }
        }
    }

    internal sealed partial class CQuickAccessToolBarImp
    {
        internal void SetPosition(bool bAboveRibbon)
        {
            ComponentManager.QuickAccessToolBar.IsAboveRibbon = bAboveRibbon;
        }
    }

    internal sealed partial class CRibbonControlBarImp
    {
        private RibbonControl ribbon;

        private void CreateRibbonControl()
        {
            ribbon = new RibbonControl();
        }

        /// <summary>
        /// Starts Snoop, when it sits beside this assembly, to inspect the ribbon.
        /// </summary>
        internal void Snoop()
        {
            if (ribbon != null && AirSynUtil.HasSnoop)
            {
                Process.Start(AirSynUtil.SnoopPath);
            }
        }
    }

    /// <summary>
    /// The shell creates one control bar per ribbon window.
    /// </summary>
    internal sealed class CRibbonControlBar
    {
        private CRibbonControlBarImp implementation = new CRibbonControlBarImp();

        internal int OnCreate(IntPtr lpCreateStruct)
        {
            return implementation.OnCreate(lpCreateStruct);
        }

        internal void SetTheme(ThemeSetting theme)
        {
            implementation.SetTheme(theme);
        }

        internal void Snoop()
        {
            implementation.Snoop();
        }
    }

    /// <summary>
    /// The host settings that RibbonInterop sets, and the ribbon's host-facing functions. It lives in
    /// this namespace because System.Reflection.Module would make the name ambiguous here.
    /// </summary>
    internal static class Module
    {
        internal static string HostApplicationMenuFilename;
        internal static string HostQATFilename;
        internal static string HostApplicationName;
        internal static string HostApplicationNameShort;
        internal static string HostApplicationRegistryKey;
        internal static IntPtr HostApplicationMainWindow;
        internal static bool GetStartedTabChkBtnVisible;
        internal static int GetStartedTabChkBtnState;
        internal static string HelpFile;

        internal static void ShowGetStartedTabChkBtn(bool aValue, int aState)
        {
            GetStartedTabChkBtnVisible = aValue;
            GetStartedTabChkBtnState = aState;
        }

        internal static bool IsGetStartedTabVisible()
        {
            return AirSynManager.GetStartedTabVisible;
        }

        /// <summary>
        /// The ribbon handles the key of a command on its quick access toolbar; a toggle flips.
        /// </summary>
        internal static bool ProcessAcceleratorKey(string commandId)
        {
            foreach (RibbonItem item in ComponentManager.QuickAccessToolBar.StandardCommands)
            {
                if (item.Id == commandId)
                {
                    RibbonToggleButton toggle = item as RibbonToggleButton;
                    if (toggle != null)
                    {
                        toggle.IsChecked = !toggle.IsChecked;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The help file of the current language beside this assembly.
        /// </summary>
        internal static void InitializeHelp()
        {
            HelpFile = RibbonInterop.GetAssemblyDirectory() + RibbonInterop.GetLanguageFolder() + HostApplicationNameShort + ".chm";
        }
    }
}
