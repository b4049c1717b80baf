// A stand-in for the host program's ribbon framework (InfoCenter palette manager, its configuration and
// event arguments), not rebuilt: only the members AirSynInterop calls.
using System;
using System.Collections.Generic;

namespace Autodesk.Internal.InfoCenter
{
    public sealed class PaletteMgr
    {
        public PaletteConfiguration Configuration { get; } = new PaletteConfiguration();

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
