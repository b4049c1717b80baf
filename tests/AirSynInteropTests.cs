using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AirSynInterop;
using AirSynRibbon;
using Autodesk.Internal.InfoCenter;
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Xunit;

namespace Tests
{
    public class AirSynInteropTests
    {
        [Fact]
        public unsafe void LoadItemsMergesTheSavedQatFileIntoTheStandardCommands()
        {
            RibbonItemCollection standard = ComponentManager.QuickAccessToolBar.StandardCommands;
            standard.Clear();
            foreach (string id in new[] { "New", "Open", "Save", "Undo" })
            {
                standard.Add(new RibbonItem { Id = id });
            }
            RibbonItem oldSave = standard[2];
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<QuickAccessToolBar><RibbonItem Id=\"Mine1\" /><RibbonItem Id=\"Save\" />"
                + "<RibbonItem Id=\"Mine2\" /><RibbonItem Id=\"Undo\" /></QuickAccessToolBar>");
            fixed (char* name = file)
            {
                RibbonInterop.SetHostQATFilename(name);
            }
            new CQuickAccessToolBar().LoadItems();
            File.Delete(file);

            Assert.Equal(new[] { "Mine1", "New", "Open", "Save", "Mine2", "Undo" }, standard.Select(i => i.Id));
            Assert.DoesNotContain(oldSave, standard);
            Assert.True(ComponentManager.QuickAccessToolBar.AreCustomizeVisibilityItemPositionsFixed);
            Assert.Equal(QuickAccessStandardCommands.Save | QuickAccessStandardCommands.Undo, ComponentManager.QuickAccessToolBar.DefaultCommands);
        }

        [Fact]
        public void GetLanguageFolderIsTheRootForEnglishAndTheLanguageNameOtherwise()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("\\", RibbonInterop.GetLanguageFolder());
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("\\deu\\", RibbonInterop.GetLanguageFolder());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SetThemeGivesTheFrameworkTheDarkOrLightTheme()
        {
            CRibbonControlBarImp bar = new CRibbonControlBarImp();
            bar.SetTheme(ThemeSetting.Dark);
            Assert.Same(Themes.Dark, ComponentManager.CurrentTheme);
            bar.SetTheme(ThemeSetting.Light);
            Assert.Same(Themes.Light, ComponentManager.CurrentTheme);
        }

        [Fact]
        public void ToggleDidYouKnowBalloonsTwiceRestoresTheSetting()
        {
            InfoCenterHost host = new InfoCenterHost();
            PaletteConfiguration configuration = ComponentManager.InfoCenterPaletteManager.Configuration;
            bool before = configuration.IsEnabledDidYouKnowBalloons;
            host.ToggleDidYouKnowBalloons();
            Assert.Equal(!before, configuration.IsEnabledDidYouKnowBalloons);
            host.ToggleDidYouKnowBalloons();
            Assert.Equal(before, configuration.IsEnabledDidYouKnowBalloons);
        }

        [Fact]
        public unsafe void StatusBarCallsReachTheStateOfItsImp()
        {
            fixed (char* product = "AirSyn", logs = "Logs", summary = "Summary", item = "mflo_id_showlog", operation = "Meshing")
            {
                CApplicationStatusBar bar = CApplicationStatusBar.CreateInstance(product, logs, summary);
                Assert.True(bar.ShowItem(item, false));
                bar.BeginProgress(operation, 0, 10);
                Assert.Equal(StatusBarMode.Progress, bar.GetMode());
                bar.EndProgress();
                Assert.Equal(StatusBarMode.Ready, bar.GetMode());
            }
        }
    }
}
