// A stand-in for the host program's ribbon framework (ribbon items, the progress bar, their collections, the toolbar
// source and the standard quick access commands), not rebuilt: only the members AirSynInterop calls.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public sealed class RibbonToggleButton : RibbonItem
    {
        private bool isChecked;

        /// <summary>Raised when IsChecked changes.</summary>
        public event EventHandler CheckStateChanged;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>An ImageSource in the host; typed object so that no WPF type is named here.</summary>
        public object Image { get; set; }
    }

    /// <summary>A progress bar item: Text names the operation, Value lies in Minimum..Maximum.</summary>
    public sealed class RibbonProgressBar : RibbonItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public int Value { get; set; }
    }

    public sealed class RibbonItemCollection : Collection<RibbonItem>
    {
    }

    [Flags]
    public enum QuickAccessStandardCommands
    {
        New = 1,
        Open = 2,
        Save = 4,
        Print = 8,
        Undo = 16,
        Redo = 32
    }
}

namespace Autodesk.Windows.ToolBars
{
    public sealed class ToolBarSource
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }
}
