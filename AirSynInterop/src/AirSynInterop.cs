/*
 * Connects callers that pass raw UTF-16 char pointers and window handles to the managed ribbon UI.
 * Wrapper classes for the tooltip service, the application and document status bars, the
 * InfoCenter host and the quick access toolbar each hold a private implementation object and
 * forward calls to it, converting strings on the way. The wrappers are reached through a static
 * Instance set by CreateInstance; after Release their forwarding methods throw, because the
 * implementation reference is null. The Imp partial classes build status bars, swap toggle images,
 * log InfoCenter events and load quick access items. RibbonInterop is a static facade over global
 * settings held by ComponentManager, MenuServices, Module and AirSynManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media;
using AirSynRibbon;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;

namespace AirSynInterop
{
    /// <summary>
    /// Forwards tooltip requests to one ImpAirSynToolTipService. It works only between
    /// CreateInstance and Release, since every forwarding method dereferences implementation
    /// without a null check.
    /// </summary>
    internal sealed class AirSynToolTipService
    {
        /// <summary>
        /// Holds the most recently created service; it is null before CreateInstance and after
        /// ReleaseInstance.
        /// </summary>
        internal static AirSynToolTipService Instance;

        private ImpAirSynToolTipService implementation;

        /// <summary>
        /// The shell creates the tooltip service once.
        /// </summary>
        internal static AirSynToolTipService CreateInstance()
        {
            // A second call replaces Instance with a new wrapper and implementation. The previous
            // wrapper is not released here, so any holder of it keeps its own implementation.
            Instance = new AirSynToolTipService();
            Instance.implementation = new ImpAirSynToolTipService();
            return Instance;
        }

        internal static void ReleaseInstance()
        {
            // The null check lets ReleaseInstance run again, or before CreateInstance, without
            // throwing.
            if (Instance != null)
            {
                Instance.Release();
            }
            Instance = null;
        }

        internal void Release()
        {
            // Only drops the reference; afterwards SetContent, Hide and IsOpen throw
            // NullReferenceException.
            implementation = null;
        }

        internal void SetContent(string contentXamlFile, string contentKey)
        {
            implementation.SetContent(contentXamlFile, contentKey);
        }

        internal void Hide(int immediately)
        {
            implementation.Hide(immediately);
        }

        internal bool IsOpen()
        {
            return implementation.IsOpen();
        }
    }

    internal sealed partial class CApplicationStatusBar
    {
        internal static CApplicationStatusBar Instance;

        private CApplicationStatusBarImp implementation;

        /// <summary>
        /// Returns the field as it stands, so it yields null until Instance is assigned; it never
        /// creates an instance.
        /// </summary>
        internal static CApplicationStatusBar GetInstance()
        {
            return Instance;
        }

        internal void Release()
        {
            // Unlike CDocumentStatusBar.Release, this does not call Release on the implementation
            // before dropping it. Any later forwarding call throws NullReferenceException.
            implementation = null;
        }

        internal void OnSize(uint nType, int cx, int cy)
        {
            implementation.OnSize(nType, cx, cy);
        }

        internal StatusBarMode GetMode()
        {
            return implementation.GetMode();
        }

        internal void ShowProgressBar()
        {
            implementation.ShowProgressBar();
        }

        internal void SetProgressPosition(int aPos)
        {
            implementation.SetProgressPosition(aPos);
        }

        internal void HideProgressBar()
        {
            implementation.HideProgressBar();
        }

        /// <summary>
        /// Marshal.PtrToStringUni copies UTF-16 characters up to the first null terminator. A null
        /// pointer becomes a null string, which is passed on as is.
        /// </summary>
        internal unsafe void SetCommand(char* strCommand)
        {
            implementation.SetCommand(Marshal.PtrToStringUni(new IntPtr(strCommand)));
        }

        internal unsafe void SetComment(char* strComment)
        {
            implementation.SetComment(Marshal.PtrToStringUni(new IntPtr(strComment)));
        }

        internal unsafe void RunCommand(char* strCommand)
        {
            implementation.RunCommand(Marshal.PtrToStringUni(new IntPtr(strCommand)));
        }

        /// <summary>
        /// Only the operation text is converted; the min and max bounds pass through untouched.
        /// </summary>
        internal unsafe void BeginProgress(char* strCurrentOperation, int nMinPos, int nMaxPos)
        {
            implementation.BeginProgress(Marshal.PtrToStringUni(new IntPtr(strCurrentOperation)), nMinPos, nMaxPos);
        }

        internal void EndProgress()
        {
            implementation.EndProgress();
        }

        internal bool ArrangeItems(bool bResizeEqually)
        {
            return implementation.ArrangeItems(bResizeEqually);
        }

        internal bool IsVisible()
        {
            return implementation.IsVisible();
        }

        /// <summary>
        /// The name is converted the same null-terminated way, and the implementation's bool result
        /// is returned unchanged.
        /// </summary>
        internal unsafe bool ShowItem(char* aItemName, bool aShow)
        {
            return implementation.ShowItem(Marshal.PtrToStringUni(new IntPtr(aItemName)), aShow);
        }

        internal void Refresh()
        {
            implementation.Refresh();
        }
    }

    internal sealed partial class CApplicationStatusBarImp
    {
        /// <summary>
        /// Builds the application status bar in three steps, in this order: the bar itself from the
        /// three strings, then tray items, then the progress bar. The document status bar skips the
        /// progress bar step.
        /// </summary>
        internal void Initialize(string aProduct, string aLogsString, string aSummaryString)
        {
            CreateStatusBar(aProduct, aLogsString, aSummaryString);
            CreateTrayItems();
            CreateProgressBar();
        }

        /// <summary>
        /// Static handler, so it needs no instance state; the sender alone decides which button
        /// changes.
        /// </summary>
        internal static void OnShowLogCheckStateChanged(object sender, EventArgs args)
        {
            RibbonToggleButton button = sender as RibbonToggleButton;
            if (button != null)
            {
                // The checked state picks between two image resources, so the icon follows
                // IsChecked after every toggle. A sender that is not a RibbonToggleButton is
                // ignored.
                if (button.IsChecked)
                {
                    button.Image = (ImageSource)AirSynManager.Resources["MFLO_ID_ShowLog_checked"];
                }
                else
                {
                    button.Image = (ImageSource)AirSynManager.Resources["MFLO_ID_ShowLog"];
                }
            }
        }

        /// <summary>
        /// Ending progress delegates entirely to HideProgressBar.
        /// </summary>
        internal void EndProgress()
        {
            HideProgressBar();
        }

        /// <summary>
        /// Scans source.Items in order and returns the first match, or null when no item matches or
        /// the source has no items.
        /// </summary>
        internal RibbonItem FindItem(string itemId, ToolBarSource source)
        {
            foreach (RibbonItem item in source.Items)
            {
                // Comparison is case-insensitive under the current culture, so itemId "showlog"
                // matches an item with Id "ShowLog". String.Compare treats two nulls as equal, so
                // a null itemId matches the first item whose Id is also null.
                if (string.Compare(itemId, item.Id, true, CultureInfo.CurrentCulture) == 0)
                {
                    return item;
                }
            }
            return null;
        }
    }

    internal sealed partial class CDocumentStatusBar
    {
        /// <summary>
        /// Nulled by Release, after which every forwarding method throws NullReferenceException.
        /// </summary>
        private CDocumentStatusBarImp implementation;

        internal void Release()
        {
            // The implementation gets its own Release call before the reference is dropped. A
            // second call to this Release throws, because implementation is already null.
            implementation.Release();
            implementation = null;
        }

        internal void OnSize(uint nType, int cx, int cy)
        {
            implementation.OnSize(nType, cx, cy);
        }

        internal StatusBarMode GetMode()
        {
            return implementation.GetMode();
        }

        internal bool ArrangeItems(bool bResizeEqually)
        {
            return implementation.ArrangeItems(bResizeEqually);
        }

        internal void SetProgressPosition(int aPos)
        {
            implementation.SetProgressPosition(aPos);
        }

        internal unsafe void SetCommand(char* strCommand)
        {
            implementation.SetCommand(Marshal.PtrToStringUni(new IntPtr(strCommand)));
        }

        internal unsafe void SetComment(char* strComment)
        {
            implementation.SetComment(Marshal.PtrToStringUni(new IntPtr(strComment)));
        }

        internal void HideProgressBar()
        {
            implementation.HideProgressBar();
        }

        internal unsafe void BeginProgress(char* strCurrentOperation, int nMinPos, int nMaxPos)
        {
            implementation.BeginProgress(Marshal.PtrToStringUni(new IntPtr(strCurrentOperation)), nMinPos, nMaxPos);
        }

        internal void EndProgress()
        {
            implementation.EndProgress();
        }

        internal unsafe bool ShowItem(char* aItemName, bool aShow)
        {
            return implementation.ShowItem(Marshal.PtrToStringUni(new IntPtr(aItemName)), aShow);
        }
    }

    internal sealed partial class CDocumentStatusBarImp
    {
        /// <summary>
        /// Same as the application variant, minus the progress bar step.
        /// </summary>
        internal void Initialize(string aProduct, string aLogsString, string aSummaryString)
        {
            CreateStatusBar(aProduct, aLogsString, aSummaryString);
            CreateTrayItems();
        }

        internal IntPtr GetHandle()
        {
            return hwndSource.Handle;
        }

        /// <summary>
        /// Identical to the application status bar handler: same resource keys, same image swap.
        /// </summary>
        internal static void OnShowLogCheckStateChanged(object sender, EventArgs args)
        {
            RibbonToggleButton button = sender as RibbonToggleButton;
            if (button != null)
            {
                if (button.IsChecked)
                {
                    button.Image = (ImageSource)AirSynManager.Resources["MFLO_ID_ShowLog_checked"];
                }
                else
                {
                    button.Image = (ImageSource)AirSynManager.Resources["MFLO_ID_ShowLog"];
                }
            }
        }

        internal void EndProgress()
        {
            HideProgressBar();
        }

        /// <summary>
        /// Same case-insensitive, first-match lookup as CApplicationStatusBarImp.FindItem,
        /// including the null-matches-null case.
        /// </summary>
        internal RibbonItem FindItem(string itemId, ToolBarSource source)
        {
            foreach (RibbonItem item in source.Items)
            {
                if (string.Compare(itemId, item.Id, true, CultureInfo.CurrentCulture) == 0)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds one InfoCenterHostImp behind a static Instance and forwards handle, balloon and toggle
    /// calls to it.
    /// </summary>
    internal sealed class InfoCenterHost
    {
        internal static InfoCenterHost Instance;

        private InfoCenterHostImp implementation;

        /// <summary>
        /// The shell creates the InfoCenter host once.
        /// </summary>
        internal static InfoCenterHost CreateInstance()
        {
            // As with the tooltip service, a repeated call replaces Instance without releasing the
            // earlier wrapper.
            Instance = new InfoCenterHost();
            Instance.implementation = new InfoCenterHostImp();
            return Instance;
        }

        internal static InfoCenterHost GetInstance()
        {
            return Instance;
        }

        internal void Release()
        {
            // Releases the implementation before dropping it. A second Release throws
            // NullReferenceException.
            implementation.Release();
            implementation = null;
        }

        internal IntPtr GetHandle()
        {
            return implementation.GetHandle();
        }

        internal void ShowTestBalloon()
        {
            implementation.ShowTestBalloon();
        }

        internal void ToggleDidYouKnowBalloons()
        {
            implementation.ToggleDidYouKnowBalloons();
        }
    }

    internal sealed partial class InfoCenterHostImp
    {
        /// <summary>
        /// Only journalHost is cleared.
        /// </summary>
        internal void Release()
        {
            journalHost = null;
        }

        internal IntPtr GetHandle()
        {
            // The handle belongs to the shared InfoCenter toolbar host in ComponentManager, not to
            // an object owned by this class.
            return ComponentManager.InfoCenterToolBarHost.Handle;
        }

        internal void ShowTestBalloon()
        {
            // The palette manager may be null; both balloon methods then do nothing.
            PaletteMgr paletteManager = ComponentManager.InfoCenterPaletteManager;
            if (paletteManager != null)
            {
                // Passes an id, a title, a message and a XAML fragment for the body. The fragment
                // declares the WPF presentation and XAML namespaces so it can be parsed on its
                // own, and xml:space preserve keeps its whitespace.
                paletteManager.ShowBalloon("IC_DYK_1", "AirSyn", "InfoCenter - Test Did You Know Balloon Notification", "<StackPanel xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"                 xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"                 xmlns:src=\"clr-namespace:Autodesk.Windows;assembly=AdWindows\"                 Height=\"Auto\" Width=\"Auto\" xml:space=\"preserve\" >                 <TextBlock Width =\"Auto\" Margin=\"0,5,0,5\" TextWrapping=\"Wrap\"                 Background=\"Transparent\" Cursor=\"Arrow\">This is the Main Test message.</TextBlock>                 <StackPanel Height=\"Auto\" Width=\"Auto\">                     <TextBlock Width =\"Auto\" Margin=\"0,5,0,5\" TextWrapping=\"Wrap\"                     Background=\"Transparent\" Cursor=\"Arrow\">This is the Expanded Test Message.</TextBlock>                 </StackPanel>                </StackPanel>");
            }
        }

        internal void ToggleDidYouKnowBalloons()
        {
            PaletteMgr paletteManager = ComponentManager.InfoCenterPaletteManager;
            if (paletteManager != null)
            {
                // Inverts the configuration flag, so two calls restore the original setting.
                paletteManager.Configuration.IsEnabledDidYouKnowBalloons = !paletteManager.Configuration.IsEnabledDidYouKnowBalloons;
            }
        }

        /// <summary>
        /// These InfoCenter handlers only write diagnostics through Debug.WriteLine, which is
        /// compiled out, argument concatenation included, when the DEBUG symbol is not defined. In
        /// such builds they have no effect.
        /// </summary>
        internal static void OnToolbarItemClicked(object sender, InfoToolbarItemClickedEventArgs args)
        {
            // Nothing is logged unless both sender and args are non-null.
            if (sender != null && args != null)
            {
                Debug.WriteLine("InofCenter Toolbar Button Clicked");
                Debug.WriteLine("--PaletteIndex:" + args.PaletteIndex);
                Debug.WriteLine("--Query:" + args.QueryText);
            }
        }

        internal static void OnItemLaunched(object sender, IcLaunchEventArgs args)
        {
            if (sender != null && args != null)
            {
                Debug.WriteLine("InfoCenter Item Clicked");
                Debug.WriteLine(" --Type:" + args.mIcType);
                Debug.WriteLine(" --Category:" + args.mCategory);
                Debug.WriteLine(" --Group:" + args.mGroup);
                Debug.WriteLine(" --Title:" + args.mTitle);
                Debug.WriteLine(" --Url:" + args.mUrl);
            }
        }

        internal static void OnSettingsDialogLaunched(object sender, EventArgs args)
        {
            Debug.WriteLine("InfoCenter Settings Dialog launched");
        }

        internal static void OnActivePaletteClosed(object sender, EventArgs args)
        {
            Debug.WriteLine("InfoCenter Active Palette Closed");
        }

        internal static void OnActivePalettePinToggled(object sender, EventArgs args)
        {
            Debug.WriteLine("InfoCenter Active Palette Pin State Toggled");
        }

        internal static void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Debug.WriteLine("Property changed: " + args.PropertyName);
        }

        internal static void OnRssCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Debug.WriteLine("RSS Collection Changed: " + args.Action.ToString());
        }

        internal static void OnSearchCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Debug.WriteLine("Search Collection Changed: " + args.Action.ToString());
        }

        internal static void OnSearchLocationClicked(object sender, SearchLocationClickedEventArgs args)
        {
            // Only args is checked here; sender is not read.
            if (args != null)
            {
                Debug.WriteLine("Search DropDown Item Clicked");
                Debug.WriteLine(" --Query: " + args.QueryText);
                // A search over all locations logs a single line; only a targeted search logs its
                // group and category.
                if (args.SearchAll)
                {
                    Debug.WriteLine(" --Search ALL");
                }
                else
                {
                    Debug.WriteLine(" --Group: " + args.SearchGroup);
                    Debug.WriteLine(" --Category: " + args.SearchCategory);
                }
            }
        }
    }

    /// <summary>
    /// Forwards quick access toolbar calls to one CQuickAccessToolBarImp, with the same create,
    /// release and replace rules as the tooltip service.
    /// </summary>
    internal sealed class CQuickAccessToolBar
    {
        internal static CQuickAccessToolBar Instance;

        private CQuickAccessToolBarImp implementation;

        /// <summary>
        /// The shell creates the quick access toolbar once.
        /// </summary>
        internal static CQuickAccessToolBar CreateInstance()
        {
            Instance = new CQuickAccessToolBar();
            Instance.implementation = new CQuickAccessToolBarImp();
            return Instance;
        }

        internal static void ReleaseInstance()
        {
            if (Instance != null)
            {
                Instance.Release();
            }
            Instance = null;
        }

        internal void Release()
        {
            // Only drops the reference; SetPosition and LoadItems throw afterwards.
            implementation = null;
        }

        internal void SetPosition(bool bAboveRibbon)
        {
            implementation.SetPosition(bAboveRibbon);
        }

        internal void LoadItems()
        {
            implementation.LoadItems();
        }
    }

    internal sealed partial class CQuickAccessToolBarImp
    {
        /// <summary>
        /// Merges items loaded from XAML into ComponentManager.QuickAccessToolBar. Custom items are
        /// inserted around the standard ones, and recognised standard commands are replaced in
        /// place. Afterwards the method sets the position flag and the set of default commands.
        /// </summary>
        internal void LoadItems()
        {
            // A null collection leaves the toolbar untouched, including the two properties set at
            // the end.
            RibbonItemCollection items = QuickAccessToolBarCommands.QATXamlReader.LoadQATItems();
            if (items != null)
            {
                // position is the index where the next custom item goes in StandardCommands. It
                // grows by one per item and can jump ahead to a matched standard item, but never
                // moves back.
                int position = 0;
                QuickAccessStandardCommands defaultCommands = 0;
                foreach (RibbonItem item in items)
                {
                    // A value of 0 means the item is not a standard command; items with a null Id
                    // stay at 0 and are treated as custom.
                    QuickAccessStandardCommands command = 0;
                    if (item.Id != null)
                    {
                        command = QuickAccessToolBarCommands.QATXamlReader.IdStringToStandardCommand(item.Id);
                        // Collects the flags of every recognised standard command, later stored as
                        // DefaultCommands.
                        defaultCommands = defaultCommands | command;
                    }
                    try
                    {
                        RibbonItemCollection standardItems = ComponentManager.QuickAccessToolBar.StandardCommands;
                        // A custom item is inserted at position while that index is inside the
                        // list, and appended once position reaches the end.
                        if (command == 0)
                        {
                            if (position < standardItems.Count)
                            {
                                ComponentManager.QuickAccessToolBar.InsertStandardItem(position, item);
                            }
                            else
                            {
                                ComponentManager.QuickAccessToolBar.AddStandardItem(item);
                            }
                        }
                        else
                        {
                            // The matching standard item is found with case-sensitive Equals,
                            // unlike FindItem's case-insensitive compare. An index of -1 means no
                            // match and leaves position unchanged.
                            int index = -1;
                            for (int i = 0; i < standardItems.Count; i++)
                            {
                                if (standardItems[i].Id != null && standardItems[i].Id.Equals(item.Id))
                                {
                                    index = i;
                                    break;
                                }
                            }
                            // Example: standard list A, B, C and loaded items X (custom), C, Y
                            // (custom). X is inserted at 0, giving X, A, B, C, and position
                            // becomes 1. C is found at index 3, so position jumps to 3 and then to
                            // 4, and Y is appended after C.
                            if (index > position)
                            {
                                position = index;
                            }
                            // The replacement is keyed by the command flag; the index found above
                            // serves only to advance position.
                            ComponentManager.QuickAccessToolBar.ReplaceStandardItem(command, item);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Runs even when the item failed inside the try, whose exceptions are
                    // swallowed, so a failed item still uses up a position.
                    position = position + 1;
                }
                // Both properties are set only after every item has been processed.
                ComponentManager.QuickAccessToolBar.AreCustomizeVisibilityItemPositionsFixed = true;
                ComponentManager.QuickAccessToolBar.DefaultCommands = defaultCommands;
            }
        }
    }

    internal sealed partial class CRibbonControlBarImp
    {
        /// <summary>
        /// Builds the ribbon control when the window is created.
        /// </summary>
        internal int OnCreate(IntPtr lpCreateStruct)
        {
            CreateRibbonControl();
            // Always returns 0; lpCreateStruct is not read.
            return 0;
        }

        internal void SetTheme(ThemeSetting theme)
        {
            Autodesk.Internal.Windows.Theme currentTheme;
            // Only ThemeSetting.Dark selects the dark theme; every other value, including
            // undefined enum values, falls back to Light. The choice is written to the global
            // ComponentManager.CurrentTheme.
            if (theme == ThemeSetting.Dark)
            {
                currentTheme = Autodesk.Internal.Windows.Themes.Dark;
            }
            else
            {
                currentTheme = Autodesk.Internal.Windows.Themes.Light;
            }
            ComponentManager.CurrentTheme = currentTheme;
        }
    }

    /// <summary>
    /// Static entry points that convert char pointers and forward settings, menu options, dialogs
    /// and tooltip options to global owners, keeping no state of their own.
    /// </summary>
    internal static class RibbonInterop
    {
        internal static unsafe string WcharToString(char* value)
        {
            // new string(char*) copies up to the first null character, and a null pointer gives an
            // empty string. The status bar wrappers' Marshal.PtrToStringUni gives null instead, so
            // the two conversion paths differ on null input.
            return new string(value);
        }

        internal static string GetAssemblyDirectory()
        {
            // Location is the file path of this assembly; the directory part is returned without a
            // trailing separator.
            string location = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(location);
        }

        internal static string GetLanguageFolder()
        {
            string language = string.Empty;
            // Returns a path fragment wrapped in backslashes. The enu name maps to a single
            // backslash; any other language adds its lowercased three-letter Windows name, so a
            // German culture (DEU) gives \deu\.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            if (culture != null)
            {
                language = Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName.ToLower();
            }
            string folder = "\\";
            // The comparison is against the lowercased name, so only enu keeps the root folder.
            if (language != "enu")
            {
                folder = folder + language + "\\";
            }
            return folder;
        }

        internal static void ShowGetStartedTabChkBtn(bool aValue, int aState)
        {
            // The Get Started tab show and query calls go to Module, but SetGetStartedTabVisible
            // writes AirSynManager, so setting and reading visibility go through different
            // classes.
            Module.ShowGetStartedTabChkBtn(aValue, aState);
        }

        internal static bool IsGetStartedTabVisible()
        {
            return Module.IsGetStartedTabVisible();
        }

        internal static void SetGetStartedTabVisible(bool value)
        {
            AirSynManager.GetStartedTabVisible = value;
        }

        internal static unsafe void SetHostApplicationMenuFilename(char* pszAppMenuFilename)
        {
            // Each host setter copies the native string once into a static Module property; later
            // changes to the native buffer are not seen.
            Module.HostApplicationMenuFilename = WcharToString(pszAppMenuFilename);
        }

        internal static unsafe void SetHostQATFilename(char* pszQATFilename)
        {
            Module.HostQATFilename = WcharToString(pszQATFilename);
        }

        internal static unsafe void SetHostApplicationName(char* pszAppName)
        {
            Module.HostApplicationName = WcharToString(pszAppName);
        }

        internal static unsafe void SetHostApplicationNameShort(char* pszAppNameShort)
        {
            Module.HostApplicationNameShort = WcharToString(pszAppNameShort);
        }

        internal static unsafe void SetHostApplicationRegistryKey(char* pszAppRegistryKey)
        {
            Module.HostApplicationRegistryKey = WcharToString(pszAppRegistryKey);
        }

        internal static void SetHostApplicationWindow(IntPtr hwnd)
        {
            // The window handle is stored as is, without validation.
            Module.HostApplicationMainWindow = hwnd;
        }

        internal static bool IsSearchEnabledInMenu()
        {
            // Menu options are static MenuServices properties, so they apply to every menu, not to
            // one instance.
            return MenuServices.IsSearchEnabled;
        }

        internal static void EnableSearchInMenu(bool value)
        {
            MenuServices.IsSearchEnabled = value;
        }

        internal static bool IsShowingDefaultMenuContent()
        {
            return MenuServices.ShowDefaultMenuContent;
        }

        internal static void ShowDefaultMenuContent(bool value)
        {
            MenuServices.ShowDefaultMenuContent = value;
        }

        internal static bool IsUsingCustomSearchTemplate()
        {
            return MenuServices.UseCustomSearchTemplate;
        }

        internal static void UseCustomSearchTemplate(bool value)
        {
            MenuServices.UseCustomSearchTemplate = value;
        }

        internal static void ShowTaskDialogUsingCode(IntPtr hOwner)
        {
            // Each dialog method passes its owner handle unchanged to TaskDialogs.
            TaskDialogs.ShowUsingCode(hOwner);
        }

        internal static void ShowTaskDialogUsingResource(IntPtr hOwner)
        {
            TaskDialogs.ShowUsingResources(hOwner);
        }

        internal static void ShowHideableDialog1(IntPtr hOwner)
        {
            TaskDialogs.ShowHideableDialog1(hOwner);
        }

        internal static void ShowHideableDialog2(IntPtr hOwner)
        {
            TaskDialogs.ShowHideableDialog2(hOwner);
        }

        internal static void ShowHideableDialog3(IntPtr hOwner)
        {
            TaskDialogs.ShowHideableDialog3(hOwner);
        }

        internal static void ShowHideableDialogSettingsDialog(IntPtr hOwner)
        {
            TaskDialogs.ShowHideableDialogSettingsDialog(hOwner);
        }

        internal static bool HasSnoop()
        {
            return AirSynUtil.HasSnoop;
        }

        internal static void SnoopRibbon(CRibbonControlBar ribbonControlBar)
        {
            // A null control bar is ignored rather than passed on.
            if (ribbonControlBar != null)
            {
                ribbonControlBar.Snoop();
            }
        }

        internal static bool IsToolTipEnabled()
        {
            // All tooltip getters and setters act on the single ComponentManager.ToolTipSettings
            // object, so a change applies to every tooltip. Values are passed without range
            // checks.
            return ComponentManager.ToolTipSettings.IsEnabled;
        }

        internal static void SetIsToolTipEnabled(bool enable)
        {
            ComponentManager.ToolTipSettings.IsEnabled = enable;
        }

        internal static void SetToolTipInitialShowDelay(int value)
        {
            ComponentManager.ToolTipSettings.InitialShowDelay = value;
        }

        internal static int GetToolTipInitialShowDelay()
        {
            return ComponentManager.ToolTipSettings.InitialShowDelay;
        }

        internal static void SetToolTipProgressiveDisplayDelay(int value)
        {
            ComponentManager.ToolTipSettings.ProgressiveDisplayDelay = value;
        }

        internal static int GetToolTipProgressiveDisplayDelay()
        {
            return ComponentManager.ToolTipSettings.ProgressiveDisplayDelay;
        }

        internal static bool AreKeyTipsVisible()
        {
            return ComponentManager.AreKeyTipsVisible;
        }

        internal static unsafe bool ProcessAcceleratorKey(char* aCommandId)
        {
            // The command id is converted first, and Module's result is returned unchanged.
            return Module.ProcessAcceleratorKey(WcharToString(aCommandId));
        }

        internal static bool IsToolTipEnabledOnDisabled()
        {
            return ComponentManager.ToolTipSettings.ShowOnDisabled;
        }

        internal static void SetIsToolTipEnabledOnDisabled(bool enable)
        {
            ComponentManager.ToolTipSettings.ShowOnDisabled = enable;
        }

        internal static bool IsProgressiveDisplayEnabled()
        {
            return ComponentManager.ToolTipSettings.IsProgressiveDisplayEnabled;
        }

        internal static void SetIsProgressiveDisplayEnabled(bool enable)
        {
            ComponentManager.ToolTipSettings.IsProgressiveDisplayEnabled = enable;
        }

        internal static bool GetShowShortcutInToolTip()
        {
            return ComponentManager.ToolTipSettings.ShowShortcut;
        }

        internal static void SetShowShortcutInToolTip(bool show)
        {
            ComponentManager.ToolTipSettings.ShowShortcut = show;
        }

        internal static unsafe void SaveState(char* pszFile, char* build)
        {
            // Both pointers are converted with WcharToString, so a null pointer reaches SaveState
            // as an empty string.
            AirSynManager.SaveState(WcharToString(pszFile), WcharToString(build));
        }

        internal static void InitializeHelp()
        {
            Module.InitializeHelp();
        }

        internal static unsafe void SetCurrentLanguage(char* pszLanguage)
        {
            AirSynManager.SetCurrentLanguage(WcharToString(pszLanguage));
        }

        internal static unsafe void ShowMessage(char* pszMsg, char* pszMainInstruction)
        {
            AirSynUtil.ShowMessage(WcharToString(pszMsg), WcharToString(pszMainInstruction));
        }

        internal static bool GetIsCIPEnabled()
        {
            // The CIP flag is global state on ComponentManager.
            return ComponentManager.IsCIPEnabled;
        }

        internal static void SetIsCIPEnabled(bool bIsCIPEnable)
        {
            ComponentManager.IsCIPEnabled = bIsCIPEnable;
        }

        internal static void SetTestMode(bool bTestMode)
        {
            // Test mode is a static flag on AirSynManager, so it affects everything that reads it.
            AirSynManager.TestMode = bTestMode;
        }

        internal static bool IsVideoToolClipAutoPlayEnabled()
        {
            // The video tooltip options share the same global ToolTipSettings object as the other
            // tooltip settings.
            return ComponentManager.ToolTipSettings.IsVideoToolClipAutoPlayEnabled;
        }

        internal static void SetIsVideoToolClipAutoPlayEnabled(bool enable)
        {
            ComponentManager.ToolTipSettings.IsVideoToolClipAutoPlayEnabled = enable;
        }

        internal static bool GetShowVideoToolClips()
        {
            return ComponentManager.ToolTipSettings.ShowVideoToolClips;
        }

        internal static void SetShowVideoToolClips(bool show)
        {
            ComponentManager.ToolTipSettings.ShowVideoToolClips = show;
        }
    }
}
