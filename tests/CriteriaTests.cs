/*
 * Drives the quality criteria tab of a frmDOEBuilder from Ui.Builder through its real controls:
 * the criteria tree, the detail panels, the template entry that adds criteria, the list pickers
 * and renaming. Tests select and check tree nodes, set control values, and then assert on the
 * tree, the tab caption, the visible panel and the criterion XML held in each node's Tag. Tree and
 * Node let each test name a node by its path below the Quality Criteria root. One test builds the
 * two panel types directly on a document and hand-written XML, to reach inputs the form itself
 * does not produce.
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
    public class CriteriaTests
    {
        static TreeView Tree(frmDOEBuilder aBuilder)
        {
            return Ui.Find<TreeView>(aBuilder, "treeViewCriteria");
        }

        /// <summary>
        /// Node puts the Quality Criteria root in front of the given path, so callers start one
        /// level below it, as in "Warpage", "Warpage".
        /// </summary>
        static TreeNode Node(frmDOEBuilder aBuilder, params string[] aPath)
        {
            return Ui.Node(Tree(aBuilder), new[] { "Quality Criteria" }.Concat(aPath).ToArray());
        }

        [Fact]
        public void Tree_selects_criteria_only_and_cascades_checks_to_the_caption()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 2))
            {
                TabPage page = Ui.Find<TabPage>(builder, "pageCriteria");
                TreeNode filling = Node(builder, "Filling");
                // Selecting a group node is expected to be refused, leaving the tree with no
                // selection, so only criteria can be selected.
                Tree(builder).SelectedNode = filling;
                Assert.Null(Tree(builder).SelectedNode);

                // Checking Filling checks all three of its children. The caption counts checked
                // criteria and reads Quality Criteria(3), and ImageIndex 0 shows that some
                // criterion is checked.
                filling.Checked = true;
                Assert.True(filling.Nodes.Cast<TreeNode>().All(n => n.Checked));
                Assert.Equal("Quality Criteria(3)", page.Text);
                Assert.Equal(0, page.ImageIndex);
                // Unchecking one child also clears the parent's check and drops the count from 3
                // to 2.
                filling.Nodes[0].Checked = false;
                Assert.False(filling.Checked);
                Assert.Equal("Quality Criteria(2)", page.Text);

                foreach (TreeNode n in filling.Nodes)
                {
                    n.Checked = false;
                }
                // With no criterion checked anywhere, ImageIndex switches to 1. Checking the
                // Warpage group later brings it back to 0.
                Assert.Equal(1, page.ImageIndex);
                // The Warpage group has two criteria plus the New criterion... template entry.
                // Checking the group checks only the two criteria, so the count becomes 2.
                TreeNode group = Node(builder, "Warpage", "Warpage");
                group.Checked = true;
                Assert.Equal(new[] { true, true, false }, group.Nodes.Cast<TreeNode>().Select(n => n.Checked));
                Assert.Equal("Quality Criteria(2)", page.Text);
                Assert.Equal(0, page.ImageIndex);
            }
        }

        [Fact]
        public void Each_criterion_shows_its_panel_refuses_bad_weights_and_keeps_edits()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 2))
            {
                TreeView tree = Tree(builder);
                // Each selected criterion should show exactly one of these three panels. The
                // asserts record which one as a three-value visibility array.
                Control rlt = Ui.Find<Control>(builder, "panelRlt"), msg = Ui.Find<Control>(builder, "panelMsg"), warp = Ui.Find<Control>(builder, "panelWarp");
                tree.SelectedNode = Node(builder, "Filling", "Injection pressure");
                Assert.Equal(new[] { true, false, false }, new[] { rlt.Visible, msg.Visible, warp.Visible });
                Assert.Equal("Maximum", Ui.Find<ComboBox>(rlt, "cmboWhat").Text);
                TextBox weight = Ui.Find<TextBox>(rlt, "txtWeight");
                // A weight of 0 is rejected: Validate returns false, and Assert.Single expects
                // exactly one entry from the Ui.Answering wrapper.
                weight.Text = "0";
                Assert.Single(Ui.Answering(() => Assert.False(Ui.Validate(weight))));
                // The weight 2.5 and goal index 1 are edits that must survive switching to other
                // criteria and back. They are checked at the end of this test.
                weight.Text = "2.5";
                Ui.Find<ComboBox>(rlt, "cmboGoal").SelectedIndex = 1;

                tree.SelectedNode = Node(builder, "Filling", "Short shot");
                Assert.Equal(new[] { false, true, false }, new[] { rlt.Visible, msg.Visible, warp.Visible });
                tree.SelectedNode = Node(builder, "Warpage", "Warpage", "Deflection at node list");
                Assert.Equal(new[] { false, false, true }, new[] { rlt.Visible, msg.Visible, warp.Visible });
                // Deflection at node list shows the anchor plane box. Critical dimension hides
                // that box and puts its own name in the node list label.
                Assert.Equal("Deflection, all effects", Ui.Find<ComboBox>(warp, "cmboMshRlt").Text);
                Assert.True(Ui.Find<TextBox>(warp, "txtAnchorPlane").Visible);
                tree.SelectedNode = Node(builder, "Warpage", "Warpage", "Critical dimension");
                Assert.False(Ui.Find<TextBox>(warp, "txtAnchorPlane").Visible);
                Assert.Equal("Critical dimension", Ui.Find<Label>(warp, "lblNodeList").Text);

                // Coming back shows 2.5 and Maximize, so the panel stored the edits with the
                // criterion instead of losing them when it was hidden.
                tree.SelectedNode = Node(builder, "Filling", "Injection pressure");
                Assert.Equal("2.5", weight.Text);
                Assert.Equal("Maximize", Ui.Find<ComboBox>(rlt, "cmboGoal").Text);
            }
        }

        [Fact]
        public void Template_entry_inserts_a_checked_criterion_of_the_chosen_type_on_OK_only()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 2))
            {
                TreeView tree = Tree(builder);
                TreeNode group = Node(builder, "Warpage", "Warpage");
                // Selecting the template entry at index 2 brings up a form. Answering Cancel must
                // leave the group with its three nodes unchanged.
                Ui.Answering(() => tree.SelectedNode = group.Nodes[2], DialogResult.OK, form => form.DialogResult = DialogResult.Cancel);
                Assert.Equal(3, group.Nodes.Count);

                // On OK with rdoNodeList chosen, a new node is inserted at index 2 so the template
                // entry stays last, and the new node is both checked and selected.
                Ui.Answering(() => tree.SelectedNode = group.Nodes[2], DialogResult.OK, form =>
                {
                    Ui.Find<RadioButton>(form, "rdoNodeList").Checked = true;
                    form.DialogResult = DialogResult.OK;
                });
                TreeNode added = group.Nodes[2];
                Assert.Equal(new[] { "Deflection at node list", "Critical dimension", "Deflection, all effects", "New criterion..." }, Ui.Texts(group.Nodes));
                Assert.True(added.Checked);
                Assert.Same(added, tree.SelectedNode);
                // The new node's Tag is its XML element. It is expected to get subid 2 and an
                // anchor_plane child, matching a node-list criterion, which shows the anchor plane
                // box.
                Assert.Equal("2", ((XmlElement)added.Tag).GetAttribute("subid"));
                Assert.NotNull(((XmlNode)added.Tag).SelectSingleNode("anchor_plane"));
            }
        }

        [Fact]
        public void Node_list_and_anchor_plane_boxes_take_the_host_lists_on_OK_only()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 2))
            {
                TreeView tree = Tree(builder);
                Control warp = Ui.Find<Control>(builder, "panelWarp");
                TextBox nodes = Ui.Find<TextBox>(warp, "txtNodeList"), plane = Ui.Find<TextBox>(warp, "txtAnchorPlane");
                // offered keeps the names the picker listed on its last use, so each call can
                // check which host list it was given.
                string[] offered = null;
                // pickSecond selects the second listed entry and confirms with OK. The same
                // handler serves both the node list box and the anchor plane box.
                Action<Form> pickSecond = form =>
                {
                    TreeView list = Ui.Find<TreeView>(form, "treeLayerList");
                    offered = Ui.Texts(list.Nodes).ToArray();
                    list.SelectedNode = list.Nodes[1];
                    form.DialogResult = DialogResult.OK;
                };

                // The offered names depend on the criterion. Critical dimension gets Gap A-B and
                // Width C-D, while Deflection at node list gets Flange nodes and Boss nodes, and
                // anchor planes come from a third list.
                tree.SelectedNode = Node(builder, "Warpage", "Warpage", "Critical dimension");
                Ui.Answering(() => Ui.Raise(nodes, "DoubleClick", EventArgs.Empty), DialogResult.OK, pickSecond);
                Assert.Equal(new[] { "Gap A-B", "Width C-D" }, offered);
                Assert.Equal("Width C-D", nodes.Text);

                tree.SelectedNode = Node(builder, "Warpage", "Warpage", "Deflection at node list");
                Ui.Answering(() => Ui.Raise(nodes, "DoubleClick", EventArgs.Empty), DialogResult.OK, pickSecond);
                Assert.Equal(new[] { "Flange nodes", "Boss nodes" }, offered);
                Ui.Answering(() => Ui.Raise(plane, "DoubleClick", EventArgs.Empty), DialogResult.OK, pickSecond);
                Assert.Equal(new[] { "Base plane", "Side plane" }, offered);
                Assert.Equal("Side plane", plane.Text);
                // Cancelling the picker must keep the earlier Side plane value.
                Ui.Answering(() => Ui.Raise(plane, "DoubleClick", EventArgs.Empty), DialogResult.OK, form => form.DialogResult = DialogResult.Cancel);
                Assert.Equal("Side plane", plane.Text);
                // A picker built directly with argument 1 and answered by pickSecond returns the
                // ids { 1 }. The test expects no entries from Ui.Answering while reading them.
                using (frmSelListNameList lists = new frmSelListNameList(Ui.Field<CMainDoc>(builder, "mDoc"), 1))
                {
                    int[] ids = null;
                    Ui.Answering(() => lists.ShowDialog(), DialogResult.OK, pickSecond);
                    Assert.Empty(Ui.Answering(() => ids = lists.GetSelectedListNodeIds()));
                    Assert.Equal(new[] { 1 }, ids);
                }

                // UpdateCriteriaData writes the panel into the selected criterion's XML. node_ids
                // gets the chosen name, while anchor_plane holds the ids 10 20 30 rather than the
                // text Side plane shown in the box.
                Ui.Find<ctrlDOECriteria>(builder, "Criteria").UpdateCriteriaData(null);
                XmlNode criterion = (XmlNode)tree.SelectedNode.Tag;
                Assert.Equal("Boss nodes", criterion.SelectSingleNode("node_ids").InnerText);
                Assert.Equal("10 20 30", criterion.SelectSingleNode("anchor_plane").InnerText);
            }
        }

        [Fact]
        public void Panels_report_edits_again_after_a_criterion_they_cannot_fill_and_the_warp_panel_stores_the_result_it_shows()
        {
            // The XML has two criteria: the first has a two-word goal and result id 5, and the
            // second has result id 3000.
            CMainDoc doc = Program.OpenStudy(Ui.Sample);
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<process><criterion goal='minimize maximize'><result id='5'/></criterion><criterion><result id='3000'/></criterion></process>");
            XmlNode criterion = xml.DocumentElement.FirstChild;
            using (panelRltCriteria rlt = new panelRltCriteria(doc))
            using (panelWarpCriteria warp = new panelWarpCriteria(doc))
            {
                // Filling a panel from a criterion it cannot show, or the warp panel from null,
                // must leave the document's block alarm off, so that later edits are still
                // reported.
                rlt.SetData(criterion.NextSibling);
                Assert.False(doc.GetBlockAlarm());
                rlt.SetData(criterion);
                Assert.False(doc.GetBlockAlarm());
                warp.SetData(null);
                Assert.False(doc.GetBlockAlarm());

                ((XmlElement)criterion).SetAttribute("type", "average maximum");
                ((XmlElement)criterion).SetAttribute("component", "X");
                // Once type and component are set, the warp panel selects result 3000 in
                // cmboMshRlt and writes that id into result/@id, replacing 5, so the XML matches
                // what the box shows.
                warp.SetData(criterion);
                Assert.Equal(3000, ((MeshResult)Ui.Find<ComboBox>(warp, "cmboMshRlt").SelectedItem).ResultId);
                Assert.Equal("3000", criterion.SelectSingleNode("result/@id").Value);
            }
        }

        [Fact]
        public void Renames_refuse_empty_or_taken_names_and_stay_with_the_criterion()
        {
            using (frmDOEBuilder builder = Ui.Builder(null, 2))
            {
                TreeNode dimension = Node(builder, "Warpage", "Warpage", "Critical dimension");
                Tree(builder).SelectedNode = dimension;
                // The expected return values are the message texts: one for an empty name, one for
                // a name Injection pressure already uses, and none for Gap.
                Assert.Equal(new[] { "Invalid value: Name" }, Ui.Rename(dimension, ""));
                Assert.Equal(new[] { "Please use a unique name." }, Ui.Rename(dimension, "Injection pressure"));
                Assert.Empty(Ui.Rename(dimension, "Gap"));

                // mId2Data holds CCriterionData by criterion id. The new name must reach the
                // stored data under key 11_1, not only the node text.
                Hashtable data = Ui.Field<Hashtable>(Ui.Find<ctrlDOECriteria>(builder, "Criteria"), "mId2Data");
                Assert.Equal("Gap", ((CCriterionData)data["11_1"]).GetName());
            }
        }
    }
}
