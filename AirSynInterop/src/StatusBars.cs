using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using AirSynRibbon;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;

namespace AirSynInterop
{
    internal sealed partial class CApplicationStatusBar
    {
        /// <summary>
        /// The shell creates the application status bar once, with its product and pane texts.
        /// </summary>
        internal static unsafe CApplicationStatusBar CreateInstance(char* aProduct, char* aLogsString, char* aSummaryString)
        {
            CApplicationStatusBarImp imp = new CApplicationStatusBarImp();
            imp.Initialize(RibbonInterop.WcharToString(aProduct), RibbonInterop.WcharToString(aLogsString), RibbonInterop.WcharToString(aSummaryString));
            Instance = new CApplicationStatusBar();
            Instance.implementation = imp;
            return Instance;
        }
    }

    /// <summary>
    /// The status bar's items, which the host framework draws: the command pane (the product's name
    /// until a command is set), the comment pane, the tray and the progress bar.
    /// </summary>
    internal sealed partial class CApplicationStatusBarImp
    {
        private ToolBarSource source;

        private string logsText;

        private string summaryText;

        private bool visible;

        private bool resizeEqually;

        private StatusBarMode mode;

        private void CreateStatusBar(string aProduct, string aLogsString, string aSummaryString)
        {
            source = new ToolBarSource();
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Command", Text = aProduct });
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Comment" });
            logsText = aLogsString;
            summaryText = aSummaryString;
            visible = true;
        }

        /// <summary>
        /// The summary pane and the show-log toggle, whose handler swaps its image.
        /// </summary>
        private void CreateTrayItems()
        {
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Summary", Text = summaryText });
            RibbonToggleButton showLog = new RibbonToggleButton { Id = "MFLO_ID_ShowLog", Text = logsText };
            showLog.CheckStateChanged += OnShowLogCheckStateChanged;
            source.Items.Add(showLog);
        }

        /// <summary>
        /// The progress bar starts hidden, over 0..100.
        /// </summary>
        private void CreateProgressBar()
        {
            source.Items.Add(new RibbonProgressBar { Id = "MFLO_ID_Progress", Maximum = 100, IsVisible = false });
        }

        /// <summary>
        /// nType 1 is SIZE_MINIMIZED. The framework lays the items out in the bar's width.
        /// </summary>
        internal void OnSize(uint nType, int cx, int cy)
        {
            visible = nType != 1;
        }

        internal StatusBarMode GetMode()
        {
            return mode;
        }

        internal void ShowProgressBar()
        {
            FindItem("MFLO_ID_Progress", source).IsVisible = true;
            mode = StatusBarMode.Progress;
        }

        internal void SetProgressPosition(int aPos)
        {
            ((RibbonProgressBar)FindItem("MFLO_ID_Progress", source)).Value = aPos;
        }

        internal void HideProgressBar()
        {
            FindItem("MFLO_ID_Progress", source).IsVisible = false;
            mode = StatusBarMode.Ready;
        }

        internal void SetCommand(string aCommand)
        {
            FindItem("MFLO_ID_Command", source).Text = aCommand;
        }

        internal void SetComment(string aComment)
        {
            FindItem("MFLO_ID_Comment", source).Text = aComment;
        }

        internal void RunCommand(string aCommand)
        {
            SetCommand(aCommand);
            mode = StatusBarMode.Command;
        }

        internal void BeginProgress(string aCurrentOperation, int nMinPos, int nMaxPos)
        {
            RibbonProgressBar progressBar = (RibbonProgressBar)FindItem("MFLO_ID_Progress", source);
            progressBar.Text = aCurrentOperation;
            progressBar.Minimum = nMinPos;
            progressBar.Maximum = nMaxPos;
            progressBar.Value = nMinPos;
            ShowProgressBar();
        }

        /// <summary>
        /// Keeps the layout choice for Refresh; true when there is a shown item to arrange.
        /// </summary>
        internal bool ArrangeItems(bool bResizeEqually)
        {
            resizeEqually = bResizeEqually;
            foreach (RibbonItem item in source.Items)
            {
                if (item.IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        internal bool IsVisible()
        {
            return visible;
        }

        /// <summary>
        /// Shows or hides the item; false when the status bar has no item of that name.
        /// </summary>
        internal bool ShowItem(string aItemName, bool aShow)
        {
            RibbonItem item = FindItem(aItemName, source);
            if (item == null)
            {
                return false;
            }
            item.IsVisible = aShow;
            return true;
        }

        internal void Refresh()
        {
            ArrangeItems(resizeEqually);
        }
    }

    internal sealed partial class CDocumentStatusBar
    {
        /// <summary>
        /// The shell creates one document status bar per document window.
        /// </summary>
        internal unsafe CDocumentStatusBar(char* aProduct, char* aLogsString, char* aSummaryString)
        {
            implementation = new CDocumentStatusBarImp();
            implementation.Initialize(RibbonInterop.WcharToString(aProduct), RibbonInterop.WcharToString(aLogsString), RibbonInterop.WcharToString(aSummaryString));
        }

        internal IntPtr GetHandle()
        {
            return implementation.GetHandle();
        }
    }

    /// <summary>
    /// The same items as the application status bar, shown in a window of its own whose handle the
    /// shell places in the document frame. The progress bar joins them at the first progress.
    /// </summary>
    internal sealed partial class CDocumentStatusBarImp
    {
        private HwndSource hwndSource;

        private ToolBarSource source;

        private string logsText;

        private string summaryText;

        private StatusBarMode mode;

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        /// <summary>
        /// The window's root visual lists the items by their text; hidden items collapse.
        /// </summary>
        private void CreateStatusBar(string aProduct, string aLogsString, string aSummaryString)
        {
            source = new ToolBarSource();
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Command", Text = aProduct });
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Comment" });
            logsText = aLogsString;
            summaryText = aSummaryString;
            Style itemStyle = new Style(typeof(StatusBarItem));
            itemStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, new Binding("IsVisible") { Converter = new BooleanToVisibilityConverter() }));
            hwndSource = new HwndSource(new HwndSourceParameters(aProduct));
            hwndSource.RootVisual = new StatusBar { ItemsSource = source.Items, DisplayMemberPath = "Text", ItemContainerStyle = itemStyle };
        }

        private void CreateTrayItems()
        {
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Summary", Text = summaryText });
            RibbonToggleButton showLog = new RibbonToggleButton { Id = "MFLO_ID_ShowLog", Text = logsText };
            showLog.CheckStateChanged += OnShowLogCheckStateChanged;
            source.Items.Add(showLog);
        }

        internal void Release()
        {
            hwndSource.Dispose();
        }

        /// <summary>
        /// The window fills the pane that the document frame gives it.
        /// </summary>
        internal void OnSize(uint nType, int cx, int cy)
        {
            MoveWindow(hwndSource.Handle, 0, 0, cx, cy, true);
        }

        internal StatusBarMode GetMode()
        {
            return mode;
        }

        /// <summary>
        /// The window lays its items out itself; true when there is a shown item to arrange.
        /// </summary>
        internal bool ArrangeItems(bool bResizeEqually)
        {
            foreach (RibbonItem item in source.Items)
            {
                if (item.IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Nothing moves before the first progress has made the progress bar.
        /// </summary>
        internal void SetProgressPosition(int aPos)
        {
            RibbonProgressBar progressBar = (RibbonProgressBar)FindItem("MFLO_ID_Progress", source);
            if (progressBar != null)
            {
                progressBar.Value = aPos;
            }
        }

        internal void SetCommand(string aCommand)
        {
            FindItem("MFLO_ID_Command", source).Text = aCommand;
        }

        internal void SetComment(string aComment)
        {
            FindItem("MFLO_ID_Comment", source).Text = aComment;
        }

        internal void HideProgressBar()
        {
            RibbonItem progressBar = FindItem("MFLO_ID_Progress", source);
            if (progressBar != null)
            {
                progressBar.IsVisible = false;
            }
            mode = StatusBarMode.Ready;
        }

        internal void BeginProgress(string aCurrentOperation, int nMinPos, int nMaxPos)
        {
            RibbonProgressBar progressBar = (RibbonProgressBar)FindItem("MFLO_ID_Progress", source);
            if (progressBar == null)
            {
                progressBar = new RibbonProgressBar { Id = "MFLO_ID_Progress" };
                source.Items.Add(progressBar);
            }
            progressBar.Text = aCurrentOperation;
            progressBar.Minimum = nMinPos;
            progressBar.Maximum = nMaxPos;
            progressBar.Value = nMinPos;
            progressBar.IsVisible = true;
            mode = StatusBarMode.Progress;
        }

        internal bool ShowItem(string aItemName, bool aShow)
        {
            RibbonItem item = FindItem(aItemName, source);
            if (item == null)
            {
                return false;
            }
            item.IsVisible = aShow;
            return true;
        }
    }
}
