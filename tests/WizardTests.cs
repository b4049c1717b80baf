/*
 * Drives the DOE builder wizard end to end with the shared Ui helpers: the sample study's trees,
 * the method and options pages, navigation and help, and Cancel and Finish. In the Finish test, a
 * setup is written into the study held by Host, saved, and read back by a second builder. Check
 * switches to page 1 before ticking a factor, and Show pumps messages after changing tabs, so
 * page-change handlers have run before assertions. The last test calls CMainDoc.CustomizeFactors
 * directly on a study opened through Host, with no form shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using doegui;
using SimHost;
using Xunit;

namespace Tests
{
    public class WizardTests
    {
        /// <summary>
        /// The builder opens on page 0 with Melt temperature already selected in the factor tree
        /// under the single Housing root.
        /// </summary>
        [Fact]
        public void Wizard_opens_on_the_sample_study_with_its_factors_and_criteria()
        {
            using (frmDOEBuilder builder = Ui.Builder())
            {
                TreeView factors = Ui.Find<TreeView>(builder, "treeFactors");
                Assert.Equal(new[] { "Melt and mold", "Filling and packing", "Cooling", "Part surface" }, Ui.Texts(factors.Nodes[0].Nodes));
                Assert.Equal(new[] { "Packing time", "Packing pressure" }, Ui.Texts(Ui.Node(factors, "Housing", "Filling and packing", "Packing profile").Nodes));
                Assert.Equal("Melt temperature", factors.SelectedNode.Text);

                // The criteria tree has one root whose warpage branch ends in a New criterion...
                // entry, mirroring the factor tree's New factor... entry.
                TreeView criteria = Ui.Find<TreeView>(builder, "treeViewCriteria");
                TreeNode root = criteria.Nodes[0];
                Assert.Equal(new[] { "Filling", "Packing", "Warpage" }, Ui.Texts(root.Nodes));
                Assert.Equal(new[] { "Injection pressure", "Clamp force", "Short shot" }, Ui.Texts(root.Nodes[0].Nodes));
                Assert.Equal(new[] { "Volumetric shrinkage" }, Ui.Texts(root.Nodes[1].Nodes));
                Assert.Equal(new[] { "Deflection at node list", "Critical dimension", "New criterion..." }, Ui.Texts(root.Nodes[2].Nodes[0].Nodes));
            }
        }

        /// <summary>
        /// Prefixes the path with the Housing root and ticks the node with page 1 current, as a
        /// user would, returning the node so callers can rename it.
        /// </summary>
        static TreeNode Check(frmDOEBuilder aBuilder, params string[] aPath)
        {
            Show(aBuilder, 1);
            TreeNode node = Ui.Node(Ui.Find<TreeView>(aBuilder, "treeFactors"), new[] { "Housing" }.Concat(aPath).ToArray());
            node.Checked = true;
            return node;
        }

        /// <summary>
        /// DoEvents lets the tab-change handlers finish before the caller reads or edits controls.
        /// </summary>
        static void Show(frmDOEBuilder aBuilder, int aPage)
        {
            Ui.Find<TabControl>(aBuilder, "tabCtrlBuilder").SelectedIndex = aPage;
            Application.DoEvents();
        }

        /// <summary>
        /// Three checked factors give 3 runs under the default method, with the Variables tab
        /// unticked (image 1).
        /// </summary>
        [Fact]
        public void Method_page_sets_the_run_count_and_the_factor_rules()
        {
            using (frmDOEBuilder builder = Ui.Builder())
            {
                Label runs = Ui.Find<Label>(builder, "lblNumberOfRuns");
                TabPage factors = Ui.Find<TabPage>(builder, "pageFactors");
                Check(builder, "Melt and mold", "Melt temperature");
                Check(builder, "Melt and mold", "Mold temperature");
                Check(builder, "Filling and packing", "Injection time");
                Show(builder, 0);
                Assert.Equal(new object[] { "Number of runs: 3", 1 }, new object[] { runs.Text, factors.ImageIndex });

                // Fractional factorial gives 4 runs and ticks the Variables tab; central composite
                // gives 15.
                Ui.Find<RadioButton>(builder, "rdoFractionalFactorial").Checked = true;
                Assert.Equal(new object[] { "Number of runs: 4", 0 }, new object[] { runs.Text, factors.ImageIndex });
                Ui.Find<RadioButton>(builder, "rdoCentralComposite").Checked = true;
                Assert.Equal("Number of runs: 15", runs.Text);

                NumericUpDown subFactors = Ui.Find<NumericUpDown>(builder, "numSubFactors");
                // Factorial composite enables the sub-factor count. With 3 factors, 4 sub-factors
                // gives 0 runs and unticks the tab, while 2 gives 13 and ticks it again.
                Ui.Find<RadioButton>(builder, "rdoFactorialComposite").Checked = true;
                Assert.True(subFactors.Enabled);
                subFactors.Value = 4;
                Assert.Equal(new object[] { "Number of runs: 0", 1 }, new object[] { runs.Text, factors.ImageIndex });
                subFactors.Value = 2;
                Assert.Equal(new object[] { "Number of runs: 13", 0 }, new object[] { runs.Text, factors.ImageIndex });
            }
        }

        [Fact]
        public void Options_page_is_ticked_for_1_to_20_relaunches()
        {
            using (frmDOEBuilder builder = Ui.Builder())
            {
                NumericUpDown relaunches = Ui.Find<NumericUpDown>(builder, "numMaxRelaunch");
                TabPage options = Ui.Find<TabPage>(builder, "pageOptions");
                // Relaunch counts of 0, 1, 20 and 21 give images 1, 0, 0 and 1, so both ends of 1
                // to 20 count as valid.
                Assert.Equal(new[] { 1, 0, 0, 1 }, new decimal[] { 0, 1, 20, 21 }.Select(n => { relaunches.Value = n; return options.ImageIndex; }));
            }
        }

        [Fact]
        public void Back_Next_tabs_and_Help_follow_the_page_and_Cancel_saves_nothing()
        {
            using (frmDOEBuilder builder = Ui.Builder())
            {
                TabControl tabs = Ui.Find<TabControl>(builder, "tabCtrlBuilder");
                Button back = Ui.Find<Button>(builder, "btnBack"), next = Ui.Find<Button>(builder, "btnNext"), help = Ui.Find<Button>(builder, "btnHelp");
                // Back is disabled on the first page and Next on the last, page 3. Help reports
                // topic 3 on page 1 and topic 5 on page 3.
                Assert.False(back.Enabled);
                next.PerformClick();
                Assert.Equal(1, tabs.SelectedIndex);
                help.PerformClick();
                Assert.Equal(3, Host.LastHelpTopic);
                tabs.SelectedIndex = 3;
                Assert.False(next.Enabled);
                help.PerformClick();
                Assert.Equal(5, Host.LastHelpTopic);
                back.PerformClick();
                Assert.Equal(2, tabs.SelectedIndex);

                // Even with a factor checked, Cancel leaves the study without a DOE or udm
                // element.
                Check(builder, "Melt and mold", "Melt temperature");
                Ui.Find<Button>(builder, "btnCancel").PerformClick();
                Assert.Null(Host.Study.SelectSingleNode("/study/DOE | /study/udm"));
            }
        }

        [Fact]
        public void Finish_saves_the_setup_into_the_study_and_a_second_start_shows_it()
        {
            // The study is saved to a temporary file so a second builder can load it.
            string saved = Path.GetTempFileName();
            using (frmDOEBuilder builder = Ui.Builder())
            {
                Ui.Find<RadioButton>(builder, "rdoCentralComposite").Checked = true;
                Check(builder, "Filling and packing", "Packing profile", "Packing pressure");
                Ui.Rename(Check(builder, "Melt and mold", "Mold temperature"), "Tool temperature");
                Check(builder, "Melt and mold", "Melt temperature");
                // With the middle value at 230 and the max at 250, a min of 215 gives an uneven
                // range (15 below, 20 above), which makes Finish ask about middle values.
                Ui.Find<TextBox>(Ui.Find<Control>(builder, "mCtrlNdbc"), "txtMin").Text = "215";

                Show(builder, 2);
                TreeView criteria = Ui.Find<TreeView>(builder, "treeViewCriteria");
                TreeNode pressure = Ui.Node(criteria, "Quality Criteria", "Filling", "Injection pressure");
                pressure.Checked = true;
                Ui.Rename(pressure, "Peak pressure");
                Ui.Find<TextBox>(Ui.Find<Control>(builder, "panelRlt"), "txtWeight").Text = "2";
                Ui.Find<NumericUpDown>(builder, "numMaxRelaunch").Value = 5;

                // Answering Yes is what GetModifyMiddleValues reports afterwards.
                Assert.Equal(new[] { "The range of \"Melt temperature\" is not symmetric about its value. Modify the middle values?" },
                    Ui.Answering(() => Ui.Find<Button>(builder, "btnFinish").PerformClick(), DialogResult.Yes));
                Assert.True(builder.GetModifyMiddleValues());
                Host.Save(saved);
            }
            // The saved file is reopened on page 1. Checked factors come back in tree order, not
            // in the order they were ticked.
            using (frmDOEBuilder builder = Ui.Builder(saved, 1))
            {
                TreeView factors = Ui.Find<TreeView>(builder, "treeFactors"), criteria = Ui.Find<TreeView>(builder, "treeViewCriteria");
                Assert.True(Ui.Find<RadioButton>(builder, "rdoCentralComposite").Checked);
                Assert.Equal(new[] { "Melt temperature", "Tool temperature", "Packing pressure" }, Checked(factors.Nodes));
                Assert.Equal("215", Ui.Find<TextBox>(Ui.Find<Control>(builder, "mCtrlNdbc"), "txtMin").Text);
                Show(builder, 2);
                Assert.Equal(new[] { "Peak pressure" }, Checked(criteria.Nodes));
                // The weight box shows a criterion's weight only once that criterion is selected.
                criteria.SelectedNode = Ui.Node(criteria, "Quality Criteria", "Filling", "Peak pressure");
                Assert.Equal("2", Ui.Find<TextBox>(Ui.Find<Control>(builder, "panelRlt"), "txtWeight").Text);
                Assert.Equal(5, Ui.Find<NumericUpDown>(builder, "numMaxRelaunch").Value);
            }
            File.Delete(saved);
        }

        /// <summary>
        /// Collects the texts of checked nodes depth-first, each parent before its children.
        /// </summary>
        static string[] Checked(TreeNodeCollection aNodes)
        {
            return aNodes.Cast<TreeNode>().SelectMany(n => (n.Checked ? new[] { n.Text } : new string[0]).Concat(Checked(n.Nodes))).ToArray();
        }

        [Fact]
        public void CustomizeFactors_renews_sequence_lists_and_renames_duplicate_factors()
        {
            IntPtr study = Host.Open(Ui.Sample);
            XmlElement cooling = (XmlElement)Host.Study.SelectSingleNode("//tcod[@tcodid='10800']");
            // Giving this tcod element an existing factor's name creates a clash for
            // CustomizeFactors to resolve.
            cooling.SetAttribute("name", "Melt temperature");
            new CMainDoc(study, study, IntPtr.Zero, Host.Study, CDoeUtils.LoadCriteriaFromDoeDat(study)).CustomizeFactors();
            // The clash is resolved by appending _1. The sequence attributes of both elements are
            // rewritten to the lists asserted.
            Assert.Equal("Melt temperature_1", cooling.GetAttribute("name"));
            Assert.Equal("Pack,Warp", cooling.GetAttribute("sequence"));
            Assert.Equal("Fill,Pack", ((XmlElement)Host.Study.SelectSingleNode("//tcod[@tcodid='10100']")).GetAttribute("sequence"));
        }
    }
}
