// A stand-in for the host program's ribbon framework (InfoCenter palette manager, its configuration, events
// and event arguments), not rebuilt: only the members AirSynInterop calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Autodesk.Internal.InfoCenter
{
    public sealed class PaletteMgr
    {
        public PaletteConfiguration Configuration { get; } = new PaletteConfiguration();

        // Raised by the framework as the user works in InfoCenter.
        public event EventHandler<InfoToolbarItemClickedEventArgs> ToolbarItemClicked;
        public event EventHandler<IcLaunchEventArgs> ItemLaunched;
        public event EventHandler SettingsDialogLaunched;
        public event EventHandler ActivePaletteClosed;
        public event EventHandler ActivePalettePinToggled;
        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler RssCollectionChanged;
        public event NotifyCollectionChangedEventHandler SearchCollectionChanged;
        public event EventHandler<SearchLocationClickedEventArgs> SearchLocationClicked;

        /// <summary>Each balloon asked for: id, category, title, XAML content.</summary>
        public List<string[]> Balloons { get; } = new List<string[]>();

        public void ShowBalloon(string id, string category, string title, string content)
        {
            Balloons.Add(new[] { id, category, title, content });
        }
    }

    public sealed class PaletteConfiguration
    {
        public bool IsEnabledDidYouKnowBalloons { get; set; }
    }

    public sealed class InfoToolbarItemClickedEventArgs : EventArgs
    {
        public int PaletteIndex { get; set; }
        public string QueryText { get; set; }
    }

    public sealed class IcLaunchEventArgs : EventArgs
    {
        public string mIcType;
        public string mCategory;
        public string mGroup;
        public string mTitle;
        public string mUrl;
    }

    public sealed class SearchLocationClickedEventArgs : EventArgs
    {
        public string QueryText { get; set; }
        public bool SearchAll { get; set; }
        public string SearchGroup { get; set; }
        public string SearchCategory { get; set; }
    }
}
