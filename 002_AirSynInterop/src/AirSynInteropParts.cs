using System;
using System.Diagnostics;
using AirSynRibbon;
using Autodesk.Windows;

namespace AirSynInterop
{
    /// <summary>
    /// The tooltip's content (a XAML file and the key of the content in it) and whether it is open.
    /// </summary>
    internal sealed class ImpAirSynToolTipService
    {
        internal string contentXamlFile;
        internal string contentKey;
        private bool open;

        internal void SetContent(string contentXamlFile, string contentKey)
        {
            this.contentXamlFile = contentXamlFile;
            this.contentKey = contentKey;
            open = true;
        }

        /// <summary>
        /// Closes the tooltip; without a delay to wait for, immediately or not closes it now.
        /// </summary>
        internal void Hide(int immediately)
        {
            open = false;
        }

        internal bool IsOpen()
        {
            return open;
        }
    }

    internal sealed partial class InfoCenterHostImp
    {
        /// <summary>
        /// The window hosting the InfoCenter journal; Release lets it go.
        /// </summary>
        internal object journalHost;
    }

    internal sealed partial class CQuickAccessToolBarImp
    {
        internal bool aboveRibbon;

        internal void SetPosition(bool bAboveRibbon)
        {
            aboveRibbon = bAboveRibbon;
        }
    }

    internal sealed partial class CRibbonControlBarImp
    {
        internal RibbonControl ribbon;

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

    internal sealed class CRibbonControlBar
    {
        private CRibbonControlBarImp implementation = new CRibbonControlBarImp();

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
