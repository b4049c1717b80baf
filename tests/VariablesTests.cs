/*
 * Exercises the wizard's Variables page: each test opens the sample study on page 1, drives the
 * factor tree and the editor panels through the shared Ui helpers as a user would, and checks what
 * the controls show. It also checks what lands in the stored factor data. Message boxes raised by
 * validation or by leaving an editor are answered by Ui.Answering, and their texts are compared
 * with the expected warnings. The Factor helper reaches past the displayed text into the
 * parameters control's private map, so the tests can confirm the converted values the wizard
 * actually keeps.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using doegui;
using Xunit;

namespace Tests
{
    public class VariablesTests
    {
        /// <summary>
        /// Reads a factor from the parameters control's private mFactorDataMap, keyed by factor
        /// name, so after a rename the new name must be used; an unknown name gives null and the
        /// next call on it throws.
        /// </summary>
        static CFactorData Factor(frmDOEBuilder aBuilder, string aName)
        {
            return (CFactorData)Ui.Field<Hashtable>(Ui.Find<ctrlDOEParameters>(aBuilder, "mCtrlParameters"), "mFactorDataMap")[aName];
        }

        [Fact]
        public void Tree_selects_factors_only_cascades_checks_and_refuses_a_ninth_factor()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 1))
            {
                TreeView tree = Ui.Find<TreeView>(builder, "treeFactors");
                TabPage page = Ui.Find<TabPage>(builder, "pageFactors");
                TreeNode group = Ui.Node(tree, "Housing", "Melt and mold");

                // Selecting a group node moves the selection to its first factor, so the editor
                // never shows a group.
                tree.SelectedNode = group;
                Assert.Equal("Melt temperature", tree.SelectedNode.Text);

                // The tab caption carries the count of checked factors; ImageIndex 0 is the ticked
                // state, the same value the Options test expects for valid settings.
                group.Nodes[0].Checked = true;
                Assert.Equal("Variables(1)", page.Text);
                Assert.Equal(0, page.ImageIndex);
                // Checks cascade both ways: checking the group checks its children, and unchecking
                // one child clears the group's tick.
                group.Checked = true;
                Assert.True(group.Nodes[1].Checked);
                group.Nodes[1].Checked = false;
                Assert.False(group.Checked);

                // Adding the thickness factor raises the count yet turns the image to 1, so the
                // image depends on more than the count alone.
                Ui.Node(tree, "Housing", "Part surface", "Thickness change").Checked = true;
                Assert.Equal(1, page.ImageIndex);

                // Checking the whole Housing root would pass eight factors; exactly one warning
                // appears and the selection stops at 8, as the caption shows.
                Assert.Equal(new[] { "At most 8 factors can be selected." }, Ui.Answering(() => Ui.Node(tree, "Housing").Checked = true));
                Assert.Equal("Variables(8)", page.Text);
            }
        }

        [Fact]
        public void Single_value_factor_shows_current_units_refuses_bad_limits_and_stores_SI()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 1))
            {
                // The single-value editor shows the melt temperature in display units, 210/230/250
                // for min, middle and max.
                ctrlDOESingleValueParameter editor = Ui.Find<ctrlDOESingleValueParameter>(builder, "mCtrlNdbc");
                TextBox min = Ui.Find<TextBox>(editor, "txtMin"), mid = Ui.Find<TextBox>(editor, "txtMid"), max = Ui.Find<TextBox>(editor, "txtMax");
                Assert.Equal(new[] { "210", "230", "250" }, new[] { min.Text, mid.Text, max.Text });

                // A lower limit of 230, equal to the middle value, is refused with the lower-limit
                // message.
                min.Text = "230";
                Assert.Equal(new[] { "Invalid value: Lower limit" }, Ui.Answering(() => Ui.Validate(min)));
                min.Text = "170";
                // 170 still raises exactly one message; the test leaves its text open. The upper
                // limit 330 is then refused with the upper-limit message.
                Assert.Single(Ui.Answering(() => Ui.Validate(min)));
                max.Text = "330";
                Assert.Equal(new[] { "Invalid value: Upper limit" }, Ui.Answering(() => Ui.Validate(max)));

                // With limits of 220 and 245 and the middle value at 230, leaving the editor
                // raises no message and stores SI values: 220 + 273.15 = 493.15 and 245 + 273.15 =
                // 518.15.
                min.Text = "220";
                max.Text = "245";
                Assert.Empty(Ui.Answering(() => Ui.Raise(editor, "Leave", EventArgs.Empty)));
                Assert.Equal(493.15, Factor(builder, "Melt temperature").GetMin(), 6);
                Assert.Equal(518.15, Factor(builder, "Melt temperature").GetMax(), 6);

                // A blank lower limit is reported on Leave and the box is reset to "0.0".
                min.Text = " ";
                Assert.Contains("Invalid value: Lower limit", Ui.Answering(() => Ui.Raise(editor, "Leave", EventArgs.Empty)));
                Assert.Equal("0.0", min.Text);
            }
        }

        [Fact]
        public void XY_factor_grid_keeps_numbers_collapses_unticked_points_and_plots()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 1))
            {
                TreeView tree = Ui.Find<TreeView>(builder, "treeFactors");
                // Selecting a profile factor brings up the XY grid editor. Here the Y min column
                // is visible and the X min column hidden, and row 1 holds 72 and 88 in columns 5
                // and 6.
                tree.SelectedNode = Ui.Node(tree, "Housing", "Filling and packing", "Packing profile", "Packing pressure");
                ctrlDOEXYData editor = Ui.Find<ctrlDOEXYData>(builder, "mCtrlXYData");
                DataGridView grid = Ui.Find<DataGridView>(editor, "gridXYData");
                Assert.Equal(3, grid.Rows.Count);
                Assert.False(grid.Columns["clmMinX"].Visible);
                Assert.True(grid.Columns["clmMinY"].Visible);
                Assert.Equal(new object[] { "72", "88" }, new[] { grid.Rows[1].Cells[5].Value, grid.Rows[1].Cells[6].Value });

                // A non-numeric entry made between begin-edit and end-edit is reverted to the
                // value held when the edit began, 72.
                Ui.Raise(grid, "CellBeginEdit", new DataGridViewCellCancelEventArgs(5, 1));
                grid.Rows[1].Cells[5].Value = "low";
                Ui.Raise(grid, "CellEndEdit", new DataGridViewCellEventArgs(5, 1));
                Assert.Equal("72", grid.Rows[1].Cells[5].Value);
                // Setting the cell directly skips the edit events, so 70 is kept unchecked.
                grid.Rows[1].Cells[5].Value = "70";

                // Clicking column 0 of row 2 makes its columns 5 and 6 equal, both 40.
                Ui.Raise(grid, "CellClick", new DataGridViewCellEventArgs(0, 2));
                Assert.Equal(new object[] { "40", "40" }, new[] { grid.Rows[2].Cells[5].Value, grid.Rows[2].Cells[6].Value });

                CheckBox show = Ui.Find<CheckBox>(editor, "chkShowXYPlot");
                frmDOEXYPlot plot = Ui.Field<frmDOEXYPlot>(editor, "mXyPlot");
                show.Checked = true;
                Assert.True(plot.Visible);
                // The plot's row 1 carries the edited minimum 70 next to the maximum 88.
                Assert.Equal(new double[] { 5, 5, 5, 80, 70, 88 }, plot.mRows[1]);
                show.Checked = false;
                Assert.False(plot.Visible);
                // A user close of the plot is cancelled, so the form outlives the click, while a
                // close because the owner closes goes through.
                FormClosingEventArgs userClosing = new FormClosingEventArgs(CloseReason.UserClosing, false), ownerClosing = new FormClosingEventArgs(CloseReason.FormOwnerClosing, false);
                Ui.Raise(plot, "FormClosing", userClosing);
                Ui.Raise(plot, "FormClosing", ownerClosing);
                Assert.Equal(new[] { true, false }, new[] { userClosing.Cancel, ownerClosing.Cancel });

                // Leave stores the grid in SI: 70 becomes 70e6 at point (1, 1), and the collapsed
                // 40 becomes 40e6 at point (2, 1).
                Ui.Raise(editor, "Leave", EventArgs.Empty);
                Assert.Equal(70e6, Factor(builder, "Packing pressure").GetPointMin(1, 1), 3);
                Assert.Equal(40e6, Factor(builder, "Packing pressure").GetPointMax(2, 1), 3);

                // Reloading the same node with 0 as the second argument swaps the visible pair
                // from the Y columns to the X columns.
                editor.SetXmlNode((XmlNode)tree.SelectedNode.Tag, 0, Ui.Field<Hashtable>(editor, "mFactorDataMap"));
                Assert.True(grid.Columns["clmMinX"].Visible);
                Assert.False(grid.Columns["clmMinY"].Visible);
            }
        }

        [Fact]
        public void Thickness_factor_takes_free_layers_refuses_bad_deltas_and_hides_layers_for_percentage()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 1))
            {
                TreeView tree = Ui.Find<TreeView>(builder, "treeFactors");
                // Layer id 1 is registered on the document before the panel opens; afterwards the
                // picker offers exactly the three names asserted below.
                Ui.Field<CMainDoc>(builder, "mDoc").AddLyerId(1);
                tree.SelectedNode = Ui.Node(tree, "Housing", "Part surface", "Thickness change");
                ctrlGeometryFactorPanel panel = Ui.Find<ctrlGeometryFactorPanel>(builder, "mThicknessPanel");
                TextBox layers = Ui.Find<TextBox>(panel, "txtList"), delta = Ui.Find<TextBox>(panel, "txtMin");

                string[] offered = null;
                // Double-clicking the layer box opens a modal picker. The answer callback records
                // its items, picks the first and closes it with OK.
                Ui.Answering(() => Ui.Raise(layers, "DoubleClick", EventArgs.Empty), DialogResult.OK, form =>
                {
                    ListBox list = Ui.Find<ListBox>(form, "listLayers");
                    offered = list.Items.Cast<LayerInfo>().Select(l => l.LayerName).ToArray();
                    list.SelectedIndex = 0;
                    form.DialogResult = DialogResult.OK;
                });
                Assert.Equal(new[] { "Core", "Bottom skin", "Rib" }, offered);
                // The box shows the picked name quoted with a trailing space. The factor stores 2,
                // not the list position 0 that was picked.
                Assert.Equal("\"Core\" ", layers.Text);
                Assert.Equal(new double[] { 2 }, Factor(builder, "Thickness change").GetEntList());

                // Deltas of -1 and 25 each raise one message and the box falls back to 0.5.
                delta.Text = "-1";
                Assert.Single(Ui.Answering(() => Ui.Validate(delta)));
                Assert.Equal("0.5", delta.Text);
                delta.Text = "25";
                Assert.Single(Ui.Answering(() => Ui.Validate(delta)));
                Assert.Equal("0.5", delta.Text);

                // Setting delta_type to 1 on a factor's XML before selecting it shows the same
                // panel with the layer box hidden, the case the test name calls percentage.
                TreeNode cooling = Ui.Node(tree, "Housing", "Cooling", "Cooling time");
                ((XmlElement)cooling.Tag).SetAttribute("delta_type", "1");
                tree.SelectedNode = cooling;
                Assert.True(panel.Visible);
                Assert.False(layers.Visible);
            }
        }

        [Fact]
        public void New_factor_entry_adds_a_unique_factor_and_renames_stay_unique()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 1))
            {
                TreeView tree = Ui.Find<TreeView>(builder, "treeFactors");
                // With Thickness change checked, selecting the New factor... entry inserts
                // "Thickness change_1" above the entry, and the new factor starts checked.
                Ui.Node(tree, "Housing", "Part surface", "Thickness change").Checked = true;
                tree.SelectedNode = Ui.Node(tree, "Housing", "Part surface", "New factor...");
                Assert.Equal(new[] { "Thickness change", "Thickness change_1", "New factor..." }, Ui.Texts(Ui.Node(tree, "Housing", "Part surface").Nodes));
                Assert.True(Factor(builder, "Thickness change_1").GetChecked());

                TreeNode mold = Ui.Node(tree, "Housing", "Melt and mold", "Mold temperature");
                tree.SelectedNode = mold;
                // Renaming goes through the tree's label editor. A name already taken and a blank
                // name are each refused with one message.
                Assert.Equal(new[] { "Please use a unique name." }, Ui.Rename(mold, "Melt temperature"));
                Assert.Equal(new[] { "Invalid value: Name" }, Ui.Rename(mold, " "));
                // A valid rename is silent and reaches the node text, the factor map key and the
                // XML name attribute alike.
                Assert.Empty(Ui.Rename(mold, "Tool temperature"));
                Assert.Equal("Tool temperature", mold.Text);
                Assert.Equal("Tool temperature", Factor(builder, "Tool temperature").GetName());
                Assert.Equal("Tool temperature", ((XmlElement)mold.Tag).GetAttribute("name"));
            }
        }
    }
}
