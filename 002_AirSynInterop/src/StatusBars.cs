using System;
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
    /// The status bar's state: its items, texts, progress and mode. The host framework draws it.
    /// </summary>
    internal sealed partial class CApplicationStatusBarImp
    {
        internal ToolBarSource source;
        internal string product, logsText, summaryText, command, comment, operation;
        internal int progressMin, progressMax, progressPosition, width, height;
        internal bool visible, resizeEqually;
        internal StatusBarMode mode;

        private void CreateStatusBar(string aProduct, string aLogsString, string aSummaryString)
        {
            source = new ToolBarSource();
            product = aProduct;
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
            progressMin = 0;
            progressMax = 100;
            progressPosition = 0;
        }

        /// <summary>
        /// nType 1 is SIZE_MINIMIZED.
        /// </summary>
        internal void OnSize(uint nType, int cx, int cy)
        {
            width = cx;
            height = cy;
            visible = nType != 1;
        }

        internal StatusBarMode GetMode()
        {
            return mode;
        }

        internal void ShowProgressBar()
        {
            mode = StatusBarMode.Progress;
        }

        internal void SetProgressPosition(int aPos)
        {
            progressPosition = aPos;
        }

        internal void HideProgressBar()
        {
            mode = StatusBarMode.Ready;
        }

        internal void SetCommand(string aCommand)
        {
            command = aCommand;
        }

        internal void SetComment(string aComment)
        {
            comment = aComment;
        }

        internal void RunCommand(string aCommand)
        {
            command = aCommand;
            mode = StatusBarMode.Command;
        }

        internal void BeginProgress(string aCurrentOperation, int nMinPos, int nMaxPos)
        {
            operation = aCurrentOperation;
            progressMin = nMinPos;
            progressMax = nMaxPos;
            progressPosition = nMinPos;
            ShowProgressBar();
        }

        /// <summary>
        /// Keeps the layout choice; true when there is a shown item to arrange.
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
    }

    /// <summary>
    /// Keeps the same state as the application status bar, in a window of its own whose handle the
    /// shell places in the document frame.
    /// </summary>
    internal sealed partial class CDocumentStatusBarImp
    {
        private HwndSource hwndSource;
        internal ToolBarSource source;
        internal string product, logsText, summaryText, command, comment, operation;
        internal int progressMin, progressMax, progressPosition, width, height;
        internal bool resizeEqually;
        internal StatusBarMode mode;

        private void CreateStatusBar(string aProduct, string aLogsString, string aSummaryString)
        {
            hwndSource = new HwndSource(new HwndSourceParameters(aProduct));
            source = new ToolBarSource();
            product = aProduct;
            logsText = aLogsString;
            summaryText = aSummaryString;
        }

        private void CreateTrayItems()
        {
            source.Items.Add(new RibbonItem { Id = "MFLO_ID_Summary", Text = summaryText });
            RibbonToggleButton showLog = new RibbonToggleButton { Id = "MFLO_ID_ShowLog", Text = logsText };
            showLog.CheckStateChanged += OnShowLogCheckStateChanged;
            source.Items.Add(showLog);
        }

        internal void OnSize(uint nType, int cx, int cy)
        {
            width = cx;
            height = cy;
        }

        internal StatusBarMode GetMode()
        {
            return mode;
        }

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

        internal void SetProgressPosition(int aPos)
        {
            progressPosition = aPos;
        }

        internal void SetCommand(string aCommand)
        {
            command = aCommand;
        }

        internal void SetComment(string aComment)
        {
            comment = aComment;
        }

        internal void HideProgressBar()
        {
            mode = StatusBarMode.Ready;
        }

        internal void BeginProgress(string aCurrentOperation, int nMinPos, int nMaxPos)
        {
            operation = aCurrentOperation;
            progressMin = nMinPos;
            progressMax = nMaxPos;
            progressPosition = nMinPos;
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
