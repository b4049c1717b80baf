/*
 * Exercises the AirSynInterop and AirSynRibbon entry points against the ribbon framework's shared
 * static state: the quick access toolbar, the current theme and the InfoCenter palette manager
 * held by ComponentManager. Host objects are made through CreateInstance and then fetched back
 * through Instance or GetInstance before they are used. Each test sets up the state it needs,
 * calls the interop method and then asserts on what reached the framework. The unsafe tests pin
 * managed strings with fixed because those interop methods take char pointers. A test that changes
 * the thread culture restores it in a finally block.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AirSynInterop;
using AirSynRibbon;
using Autodesk.Internal.InfoCenter;
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;
using Xunit;

namespace Tests
{
    public class AirSynInteropTests
    {
        [Fact]
        public unsafe void Load_items_merges_the_saved_QAT_file_into_the_standard_commands_and_the_position_reaches_the_toolbar()
        {
            // StandardCommands is shared framework state. It is cleared and refilled with New,
            // Open, Save and Undo so the merge starts from a known list of four.
            RibbonItemCollection standard = ComponentManager.QuickAccessToolBar.StandardCommands;
            standard.Clear();
            foreach (string id in new[] { "New", "Open", "Save", "Undo" })
            {
                standard.Add(new RibbonItem { Id = id });
            }
            // The original Save object is kept so the test can later show that the merged list
            // still has a Save id but no longer holds this object.
            RibbonItem oldSave = standard[2];
            string file = Path.GetTempFileName();
            // The saved file lists Mine1, Save, Mine2 and Undo. The asserts expect this merge:
            // Mine1 goes first, New and Open keep their places, Save follows, Mine2 goes after
            // Save and Undo ends the list.
            File.WriteAllText(file, "<QuickAccessToolBar><RibbonItem Id=\"Mine1\" /><RibbonItem Id=\"Save\" />"
                + "<RibbonItem Id=\"Mine2\" /><RibbonItem Id=\"Undo\" /></QuickAccessToolBar>");
            // The file name is handed over before the toolbar instance is created and before
            // LoadItems runs, which is the order this test relies on.
            fixed (char* name = file)
            {
                RibbonInterop.SetHostQATFilename(name);
            }
            CQuickAccessToolBar.CreateInstance();
            CQuickAccessToolBar.Instance.LoadItems();
            // SetPosition(true) is expected to put the toolbar above the ribbon, as the first
            // assert checks.
            CQuickAccessToolBar.Instance.SetPosition(true);
            File.Delete(file);
            Assert.True(ComponentManager.QuickAccessToolBar.IsAboveRibbon);

            Assert.Equal(new[] { "Mine1", "New", "Open", "Save", "Mine2", "Undo" }, standard.Select(i => i.Id));
            Assert.DoesNotContain(oldSave, standard);
            Assert.True(ComponentManager.QuickAccessToolBar.AreCustomizeVisibilityItemPositionsFixed);
            // Save and Undo are the only ids in both the saved file and the starting list, and the
            // expected DefaultCommands flags are exactly those two.
            Assert.Equal(QuickAccessStandardCommands.Save | QuickAccessStandardCommands.Undo, ComponentManager.QuickAccessToolBar.DefaultCommands);
        }

        [Fact]
        public void Language_folder_is_the_root_for_English_and_the_language_name_otherwise()
        {
            // The culture is saved so the finally block can restore it for later tests that run on
            // this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // The expected results are the root "\\" for en-US and the subfolder "\\deu\\" for
                // de-DE.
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
        public void The_control_bar_gives_the_framework_the_dark_or_light_theme()
        {
            // Assert.Same checks that SetTheme installs the exact shared Themes instance for each
            // setting, not just an equal object.
            CRibbonControlBar bar = new CRibbonControlBar();
            bar.SetTheme(ThemeSetting.Dark);
            Assert.Same(Themes.Dark, ComponentManager.CurrentTheme);
            bar.SetTheme(ThemeSetting.Light);
            Assert.Same(Themes.Light, ComponentManager.CurrentTheme);
        }

        [Fact]
        public void Toggling_did_you_know_balloons_twice_restores_the_setting()
        {
            InfoCenterHost.CreateInstance();
            InfoCenterHost host = InfoCenterHost.GetInstance();
            // Once the host exists, a SearchLocationClicked handler is expected on the palette
            // manager.
            Assert.NotNull(Ui.Field<System.EventHandler<SearchLocationClickedEventArgs>>(ComponentManager.InfoCenterPaletteManager, "SearchLocationClicked"));
            PaletteConfiguration configuration = ComponentManager.InfoCenterPaletteManager.Configuration;
            // The starting value is not fixed, so it is recorded first. One toggle must invert it
            // and a second must bring it back, whatever it began as.
            bool before = configuration.IsEnabledDidYouKnowBalloons;
            host.ToggleDidYouKnowBalloons();
            Assert.Equal(!before, configuration.IsEnabledDidYouKnowBalloons);
            host.ToggleDidYouKnowBalloons();
            Assert.Equal(before, configuration.IsEnabledDidYouKnowBalloons);
        }

        [Fact]
        public unsafe void Status_bar_calls_reach_its_items()
        {
            // All six native string arguments are pinned in a single fixed statement, so their
            // pointers stay valid for every status bar call inside the block.
            fixed (char* product = "AirSyn", logs = "Logs", summary = "Summary", item = "mflo_id_showlog", operation = "Meshing", comment = "Done")
            {
                CApplicationStatusBar.CreateInstance(product, logs, summary);
                CApplicationStatusBar bar = CApplicationStatusBar.GetInstance();
                // The internal implementation object and its toolbar source are fetched so items
                // can be looked up by id and checked directly.
                CApplicationStatusBarImp imp = Ui.Field<CApplicationStatusBarImp>(bar, "implementation");
                ToolBarSource source = Ui.Field<ToolBarSource>(imp, "source");
                RibbonProgressBar progress = (RibbonProgressBar)imp.FindItem("MFLO_ID_Progress", source);
                // ShowItem gets the lower-case id mflo_id_showlog but hides the item found as
                // MFLO_ID_ShowLog, so id matching is expected to ignore case.
                Assert.True(bar.ShowItem(item, false));
                Assert.False(imp.FindItem("MFLO_ID_ShowLog", source).IsVisible);
                bar.SetComment(comment);
                Assert.Equal("Done", imp.FindItem("MFLO_ID_Comment", source).Text);
                // Traced example: BeginProgress sets text Meshing with range 5 to 10, and
                // SetProgressPosition moves the bar to 7 inside it. The assert reads back 5, 10
                // and 7 with the bar visible, and the mode is Progress.
                bar.BeginProgress(operation, 5, 10);
                bar.SetProgressPosition(7);
                Assert.Equal(new object[] { "Meshing", 5, 10, 7, true }, new object[] { progress.Text, progress.Minimum, progress.Maximum, progress.Value, progress.IsVisible });
                Assert.Equal(StatusBarMode.Progress, bar.GetMode());
                // EndProgress is expected both to hide the bar and to return the mode to Ready.
                bar.EndProgress();
                Assert.False(progress.IsVisible);
                Assert.Equal(StatusBarMode.Ready, bar.GetMode());
            }
        }
    }
}
