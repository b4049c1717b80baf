/*
 * Shows a DOE study's quality criteria as a checkable tree beside one of three detail panels, and
 * keeps three things in step: the tree, the criteria XML, and a table of per-criterion data.
 * LoadXml merges the study's saved criteria into the doe.dat criteria, fills mId2Data from them
 * and builds the tree; a criterion starts checked when its id string is in that table. Selecting a
 * criterion first writes the shown panel back into the previous criterion's XML, then shows the
 * result, message or warp panel for the new one. Selecting or checking a template entry instead
 * asks for a type and inserts a copy before the template. Check changes cascade up or down the
 * tree, and the shared flag Module1.CriteriaCheckInProgress keeps the handlers from reacting to
 * their own changes; SaveXml clears the study's saved criteria and imports the checked ones back.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace doegui
{
    /// <summary>
    /// Summary description for ctrlDOECriteria.
    /// </summary>
    public partial class ctrlDOECriteria : UserControl
    {
        /// <summary>
        /// Node whose criterion the detail panel shows now. UpdateCriteriaData(null) writes the
        /// panel back into this node's XML, and null means there is nothing to write back.
        /// </summary>
        private TreeNode mCurSelectedNode;
        /// <summary>
        /// Gives access to doe.dat, the study XML, resource strings, unique names and ids, and the
        /// modify notification.
        /// </summary>
        private CMainDoc mDoc;

        private Panel panel2;
        /// <summary>
        /// Hosts the three detail panels, each docked to fill it; AfterSelect sets its height to
        /// suit the panel it shows.
        /// </summary>
        private Panel panel1;
        private panelRltCriteria panelRlt;
        private panelMsgCriteria panelMsg;
        private panelWarpCriteria panelWarp;

        /// <summary>
        /// Heights the three panels have right after construction. AfterSelect sizes panel1 from
        /// the result and message heights, and asks the warp panel for its height at that time.
        /// </summary>
        protected int mRltPanelHeight;
        protected int mMsgPanelHeight;
        protected int mWarpPanelHeight;
        /// <summary>
        /// Criterion id passed to LoadXml and the tree node found for it, which Load selects; -1
        /// and null mean no initial selection.
        /// </summary>
        protected int mIniSelCriterionId;
        protected TreeNode mIniSelCriterionNode;
        /// <summary>
        /// Maps CCriterionData.GetIdStr of id and subid to the criterion's data. A key present at
        /// load makes AddCriterionNode check the node and use the stored name, and renames live
        /// here until SaveCriterionTcod writes them into the XML. It is null until LoadXml runs,
        /// which makes UpdateCriteriaData do nothing.
        /// </summary>
        protected Hashtable mId2Data;
        private SplitContainer splitContainer1;
        private TreeView treeViewCriteria;
        private Panel panelBottom;
        private Label lblDescription;
        private Panel panelTop;
        private Label lblTitle;
        private Container components;

        /// <summary>
        /// Builds the designer layout and the three detail panels. panelMsg starts hidden; the
        /// other two stay visible until Load or AfterSelect decide.
        /// </summary>
        public ctrlDOECriteria(CMainDoc aDoc)
        {
            mDoc = aDoc;

            // bConstructed turns true only after every step. If any step throws, the finally block
            // disposes the half-built control and the exception still propagates to the caller.
            bool bConstructed = false;
            try
            {
                InitializeComponent();

                // Owner drawing is needed so that treeViewCriteria_DrawNode can paint the "new
                // criterion" entry itself. Every other node goes back to the default drawing. Mono
                // draws neither the check boxes nor the selection of owner-drawn nodes, so under Mono
                // the tree draws itself.
                treeViewCriteria.DrawMode = (Type.GetType("Mono.Runtime") == null) ? TreeViewDrawMode.OwnerDrawAll : TreeViewDrawMode.Normal;

                panelRlt = new panelRltCriteria(mDoc);
                // The height is read before the panel is docked with Fill, so it is the panel's
                // own designed height, not the size panel1 gives it later.
                mRltPanelHeight = panelRlt.Height;
                panel1.Controls.Add(panelRlt);
                panelRlt.Dock = DockStyle.Fill;
                Point panelRltLocation = new Point(0, 0);
                panelRlt.Location = panelRltLocation;
                panelRlt.Name = "panelRlt";
                panelRlt.TabIndex = 0;

                panelMsg = new panelMsgCriteria(mDoc);
                panelMsg.Visible = false;
                mMsgPanelHeight = panelMsg.Height;
                panel1.Controls.Add(panelMsg);
                panelMsg.Dock = DockStyle.Fill;
                Point panelMsgLocation = new Point(0, 0);
                panelMsg.Location = panelMsgLocation;
                panelMsg.Name = "panelMsg";
                panelMsg.TabIndex = 0;

                panelWarp = new panelWarpCriteria(mDoc);
                mWarpPanelHeight = panelWarp.Height;
                panel1.Controls.Add(panelWarp);
                panelWarp.Dock = DockStyle.Fill;
                Point panelWarpLocation = new Point(0, 0);
                panelWarp.Location = panelWarpLocation;
                panelWarp.Name = "panelWarp";
                panelWarp.TabIndex = 0;

                // mId2Data stays null here, so calls to UpdateCriteriaData made before LoadXml
                // return at once.
                mIniSelCriterionId = -1;
                mIniSelCriterionNode = null;
                mId2Data = null;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds the tree from doe.dat's criteria under one root node. The criteria the study saved
        /// (study/DOE/criteria) first take the place of their own in doe.dat or, when made from a
        /// template, their place before it, and their data fill mId2Data, which checks them. The
        /// criterion with the given id is selected when the control loads.
        /// </summary>
        public void LoadXml(int iniSelCriterionId)
        {
            XmlDocument xDoeDat = mDoc.GetXmlDoeDat();
            // With no doe.dat or no /doe_dat/criteria element, the method still resets all state
            // below and leaves the tree empty.
            XmlNode xCriteria = (xDoeDat == null) ? null : xDoeDat.SelectSingleNode("/doe_dat/criteria");
            XmlNode xOwn, xTemplate, xCopy;
            CCriterionData xData;
            string idPath;

            // Selection state and the data table are reset before the tree is rebuilt, so nodes
            // from an earlier load are no longer referenced.
            mIniSelCriterionId = iniSelCriterionId;
            mIniSelCriterionNode = null;
            mCurSelectedNode = null;
            mId2Data = new Hashtable();
            treeViewCriteria.Nodes.Clear();
            if (xCriteria == null)
            {
                return;
            }

            foreach (XmlNode xSaved in mDoc.GetXmlFactors().SelectNodes("/study/DOE/criteria/criterion"))
            {
                xData = ReadCriterionData(xSaved);
                // Example: a saved criterion with id 5 and subid 2 looks for .//criterion[@id='5'
                // and @subid='2' and not(@template='1')] as its own entry, and for
                // .//criterion[@id='5' and @template='1'] as its template.
                idPath = ".//criterion[@id='" + xData.GetId().ToString() + "'";
                xOwn = xCriteria.SelectSingleNode(idPath + " and @subid='" + xData.GetSubId().ToString() + "' and not(@template='1')]");
                xTemplate = xCriteria.SelectSingleNode(idPath + " and @template='1']");
                // ImportNode makes a deep copy owned by doe.dat; only a node of that document can
                // be put in place of or before one of its nodes.
                xCopy = xDoeDat.ImportNode(xSaved, true);
                if (xOwn != null)
                {
                    xOwn.ParentNode.ReplaceChild(xCopy, xOwn);
                }
                else if (xTemplate != null)
                {
                    xTemplate.ParentNode.InsertBefore(xCopy, xTemplate);
                }
                else
                {
                    // A saved criterion that matches neither its own entry nor a template is
                    // dropped and gets no data, so it is neither shown nor checked.
                    continue;
                }
                // Only criteria that found a place get an entry. A later saved criterion with the
                // same id string overwrites the data of an earlier one.
                mId2Data[xData.GetIdStr()] = xData;
            }

            // The root node carries the criteria element as Tag; BeforeSelect refuses to select it
            // because that element is not a criterion.
            TreeNode tRoot = treeViewCriteria.Nodes.Add(mDoc.GetRcStr("Str_QualityCriteria"));
            tRoot.Tag = xCriteria;
            AddNodes(xCriteria, tRoot);
            treeViewCriteria.ExpandAll();
        }

        /// <summary>
        /// Counts the checked criteria at any depth of the tree, the ones SaveXml saves.
        /// </summary>
        public int GetNumberOfCriteria()
        {
            return CountCheckedCriteria(treeViewCriteria.Nodes);
        }

        /// <summary>
        /// Recurses into every node's children and counts a node only when it is checked and tagged
        /// with a criterion element; checked root, process and group nodes add nothing. Example: a
        /// checked group holding two checked criteria and one unchecked criterion counts 2.
        /// </summary>
        protected static int CountCheckedCriteria(TreeNodeCollection tNodes)
        {
            int count = 0;
            XmlNode xCriterion;

            foreach (TreeNode tNode in tNodes)
            {
                xCriterion = tNode.Tag as XmlNode;
                if (tNode.Checked && xCriterion != null && xCriterion.Name == "criterion")
                {
                    count += 1;
                }
                count += CountCheckedCriteria(tNode.Nodes);
            }
            return count;
        }

        /// <summary>
        /// Writes the shown panel back and replaces the study's saved criteria with the checked ones.
        /// </summary>
        public void SaveXml()
        {
            // Writing the shown panel back first puts its pending edits into the XML that the walk
            // below copies.
            UpdateCriteriaData(null);
            // RemoveAll drops every child and attribute of the study's criteria element, so the
            // save replaces what was saved before instead of adding to it.
            CDoeUtils.FindDoeChildNode(mDoc.GetXmlFactors(), "criteria").RemoveAll();
            // Fresh collections start the walk at the tree's top level; SaveXml does not keep the
            // list of saved data that the walk gathers.
            SaveCriteriaInUdm(new ArrayList(), new Hashtable(), null);
        }

        /// <summary>
        /// Saves a checked criterion: its data, under the name the tree shows, join the list, and its
        /// XML, carrying that name, is imported into the study's saved criteria.
        /// </summary>
        protected void SaveCriterionTcod(ArrayList aSavedCriteria, XmlNode xCriterion)
        {
            CCriterionData xData = ReadCriterionData(xCriterion);
            // xShown holds the name the tree shows after any rename. Without an entry, the name
            // stays as ReadCriterionData read it, already without a group prefix.
            CCriterionData xShown = (CCriterionData) mId2Data[xData.GetIdStr()];
            XmlNode xName = CDoeUtils.GetChildNode(xCriterion, "name");

            if (xShown != null)
            {
                xData.SetName(xShown.GetName());
            }
            if (xName != null)
            {
                // The name element of the doe.dat criterion itself is overwritten before
                // SaveCriterion copies it, so the stored copy carries the shown name.
                xName.InnerText = xData.GetName();
            }
            aSavedCriteria.Add(xData);
            SaveCriterion(CDoeUtils.FindDoeChildNode(mDoc.GetXmlFactors(), "criteria"), xCriterion);
        }

        /// <summary>
        /// The data of a criterion as its XML holds them; the name drops a "group:" prefix, as the
        /// tree shows it.
        /// </summary>
        protected static CCriterionData ReadCriterionData(XmlNode xCriterion)
        {
            CCriterionData xData = new CCriterionData();
            XmlNode xName = CDoeUtils.GetChildNode(xCriterion, "name");
            XmlNode xNodeIds = CDoeUtils.GetChildNode(xCriterion, "node_ids");
            XmlNode xAnchor = CDoeUtils.GetChildNode(xCriterion, "anchor_plane");
            string strWeight = CDoeUtils.GetAttribute(xCriterion, "weight");
            string strRltId = CDoeUtils.GetAttribute(CDoeUtils.GetChildNode(xCriterion, "result"), "id");
            string[] strParts;

            xData.SetId(CCriterionData.GetCriterionId(xCriterion));
            xData.SetSubId(CCriterionData.GetCriterionSubId(xCriterion));
            xData.SetSequence(CCriterionData.GetCriterionWhen(xCriterion));
            xData.SetIndicatorType(CCriterionData.GetCriterionWhat(xCriterion));
            xData.SetIndicatorCmpt(CCriterionData.GetCriterionWhatCmptIndex(xCriterion));
            if (xName != null)
            {
                // Only the last colon-separated part is kept: "Warp:Peak" gives "Peak", "a:b:c"
                // gives "c", and a name without colons is kept whole.
                strParts = xName.InnerText.Split(':');
                xData.SetName(strParts[strParts.Length - 1]);
            }
            // A missing or empty weight or result id leaves the data's own default value in place.
            if (!string.IsNullOrEmpty(strWeight))
            {
                xData.SetWeight(CDoeUtils.StringToDouble(strWeight));
            }
            if (!string.IsNullOrEmpty(strRltId))
            {
                xData.SetRltId(Convert.ToInt32(strRltId));
            }
            if (xNodeIds != null)
            {
                xData.SetWarpNodeList(xNodeIds.InnerText);
            }
            if (xAnchor != null)
            {
                xData.SetAnchorPlaneName(CDoeUtils.GetAttribute(xAnchor, "name") ?? "");
                if (xAnchor.InnerText.Trim().Length > 0)
                {
                    // Node numbers are split on single spaces, so "3 8 12" becomes {3, 8, 12}. Two
                    // spaces in a row give an empty entry, and int.Parse throws on it.
                    xData.SetAnchorNodeList(Array.ConvertAll(xAnchor.InnerText.Trim().Split(' '), int.Parse));
                }
            }
            return xData;
        }

        /// <summary>
        /// The panel that shows a criterion: the warp panel for node lists and critical dimensions,
        /// else the result or the message panel.
        /// </summary>
        protected UserControl GetCriterionPanel(XmlNode xCriterion)
        {
            int nRltId, nMsgId;

            // node_ids is tested first, so a criterion with both node_ids and a result still shows
            // in the warp panel. Every copy made by CreateNewCriterion gets a node_ids element.
            if (CDoeUtils.GetChildNode(xCriterion, "node_ids") != null)
            {
                return panelWarp;
            }
            GetRltMsgIds(xCriterion, out nRltId, out nMsgId);
            if (nRltId > 0)
            {
                return panelRlt;
            }
            // When neither id is above zero this returns null, and AfterSelect then hides all
            // three panels.
            return (nMsgId > 0) ? panelMsg : null;
        }

        /// <summary>
        /// Writes the values of the panel that shows a criterion (null: the node shown) back into its
        /// XML and renews its data, which keep the name they have.
        /// </summary>
        public void UpdateCriteriaData(TreeNode tNode)
        {
            XmlNode xCriterion;
            UserControl xPanel;
            CCriterionData xData, xOld;

            if (tNode == null)
            {
                tNode = mCurSelectedNode;
            }
            xCriterion = (tNode == null) ? null : tNode.Tag as XmlNode;
            // Root, process and group nodes, and calls made before LoadXml, have nothing to write
            // back.
            if (xCriterion == null || xCriterion.Name != "criterion" || mId2Data == null)
            {
                return;
            }
            // This makes the same panel choice AfterSelect made when it showed the node, so
            // GetData reads the panel that holds this criterion's values.
            xPanel = GetCriterionPanel(xCriterion);
            if (xPanel == panelRlt)
            {
                panelRlt.GetData(xCriterion);
            }
            else if (xPanel == panelMsg)
            {
                panelMsg.GetData(xCriterion);
            }
            else if (xPanel == panelWarp)
            {
                panelWarp.GetData(xCriterion);
            }
            // The data are read again from the XML the panel just updated, so weights, result ids
            // and node lists in mId2Data follow the panel.
            xData = ReadCriterionData(xCriterion);
            xOld = (CCriterionData) mId2Data[xData.GetIdStr()];
            // The stored name wins over the XML name, which keeps a rename made in AfterLabelEdit.
            // The tree label is used only when the criterion had no entry yet.
            xData.SetName((xOld != null) ? xOld.GetName() : tNode.Text);
            mId2Data[xData.GetIdStr()] = xData;
        }

        /// <summary>
        /// Returns the criterion XML of the checked node at a zero-based index, counting checked
        /// nodes one level below each process node in tree order. Example: with A unchecked, B
        /// checked and C checked, index 0 gives B and index 1 gives C, because count grows only
        /// past checked nodes that are not the one asked for.
        /// </summary>
        public XmlNode GetCriteriaData(int index)
        {
            IEnumerator myEnumerator;

            XmlNode xSelectedCriterion = null;

            int count;

            TreeNode lowestLevel, firstLevel, lowestLevelParent = null;

            // The bound comes from GetNumberOfCriteria, which counts checked criteria at any
            // depth. An index outside it returns null without walking the tree.
            if (index < 0 || index >= GetNumberOfCriteria())
            {
                return null;
            }

            try
            {
                count = 0;
                firstLevel = treeViewCriteria.Nodes[0];

                if (firstLevel != null)
                {
                    myEnumerator = firstLevel.Nodes.GetEnumerator();
                    while (myEnumerator.MoveNext())
                    {
                        lowestLevelParent = (TreeNode) myEnumerator.Current;

                        IEnumerator subEnumerator = lowestLevelParent.Nodes.GetEnumerator();
                        while (subEnumerator.MoveNext())
                        {
                            lowestLevel = (TreeNode) subEnumerator.Current;

                            if (lowestLevel.Checked)
                            {
                                if (count == index)
                                {
                                    xSelectedCriterion = (XmlNode) lowestLevel.Tag;
                                    break;
                                }
                                else
                                {
                                    count += 1;
                                }
                            }
                        }

                        // The outer loop stops as soon as the inner loop has found the criterion.
                        if (xSelectedCriterion != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (XmlException xe)
            {
                // Errors are reported in a message box, and the method then returns what it had
                // found before the failure, usually null.
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                MessageBox.Show(ge.Message);
            }

            return xSelectedCriterion;
        }

        /// <summary>
        /// Walks the tree depth first from tProcess, or from the top level when tProcess is null,
        /// and saves each checked criterion through SaveCriterionTcod. aCriteriaParents records,
        /// for each XML parent of a criterion, the first criterion met under it, whether checked or
        /// not.
        /// </summary>
        public void SaveCriteriaInUdm(ArrayList aSavedCriteria, Hashtable aCriteriaParents, TreeNode tProcess)
        {
            XmlNode xCriterion = null;

            TreeNode tNode;

            TreeNodeCollection tNodes;

            IEnumerator myEnumerator;

            // A null list stops the walk at once.
            if (aSavedCriteria == null)
            {
                return;
            }

            try
            {
                if (tProcess == null)
                {
                    tNodes = treeViewCriteria.Nodes;
                }
                else
                {
                    tNodes = tProcess.Nodes;
                }

                myEnumerator = tNodes.GetEnumerator();

                while (myEnumerator.MoveNext())
                {
                    tNode = (TreeNode) myEnumerator.Current;

                    xCriterion = tNode.Tag as XmlNode;
                    if (xCriterion != null &&
                        xCriterion.Name == "criterion")
                    {
                        if (tNode.Checked)
                        {
                            this.SaveCriterionTcod(aSavedCriteria, xCriterion);
                        }

                        if (xCriterion.ParentNode != null)
                        {
                            if (!aCriteriaParents.Contains(xCriterion.ParentNode))
                            {
                                aCriteriaParents.Add(xCriterion.ParentNode, xCriterion);
                            }
                        }
                    }

                    // Every node is descended into, criteria included, so criteria inside groups
                    // are reached at the third level below the root.
                    SaveCriteriaInUdm(aSavedCriteria, aCriteriaParents, tNode);
                }
            }
            catch (XmlException xe)
            {
                // An error is reported in a message box and ends the walk at this level only. Each
                // recursive call catches its own errors, so the levels above carry on with their
                // remaining nodes.
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                MessageBox.Show(ge.Message);
            }
        }

        /// <summary>
        /// Marks xCriterion as checked="1" and copies its analysis name from the nearest ancestor
        /// "process" element. It then imports a deep copy into the factors document and appends it
        /// under xSavedCriteria. If there is no process ancestor, only the checked flag changes
        /// and nothing is copied.
        /// </summary>
        protected void SaveCriterion(XmlNode xSavedCriteria, XmlNode xCriterion)
        {
            XmlNode xProcessNode, xAncestor, xImported;

            xProcessNode = null;
            xAncestor = null;
            xImported = null;

            if (xSavedCriteria == null || xCriterion == null)
            {
                return;
            }
            try
            {
                if (xCriterion.Name != "criterion")
                {
                    return;
                }

                XmlAttribute a;
                
                // The checked flag is set on the doe.dat node itself, so both that node and the
                // copy below carry checked="1".
                if (xCriterion.Attributes["checked"] == null)
                {
                    a = xCriterion.OwnerDocument.CreateAttribute("checked");
                    a.Value = "1";
                    xCriterion.Attributes.Append(a);
                }
                else
                {
                    xCriterion.Attributes["checked"].Value = "1";
                }

                xAncestor = xCriterion;
                // Climbs past any criterion_group to the first ancestor named process; the climb
                // ends when no parent is left.
                while (xProcessNode == null && xAncestor.ParentNode != null)
                {
                    xAncestor = xAncestor.ParentNode;
                    if (xAncestor.Name == "process")
                    {
                        xProcessNode = xAncestor;
                        break;
                    }
                }
                if (xProcessNode != null)
                {
                    XmlAttribute xAttrAnalysis = xProcessNode.Attributes["anal"];

                    if ( xAttrAnalysis != null)
                    {
                        // XmlAttributeCollection.Append removes an attribute of the same name
                        // already present. The criterion therefore holds one anal value, the one
                        // taken from its process.
                        XmlAttribute xAtrTemp = xCriterion.OwnerDocument.CreateAttribute("anal");
                        xAtrTemp.Value = xAttrAnalysis.Value;
                        xCriterion.Attributes.Append(xAtrTemp);
                    }
                    
                    // ImportNode is required because xSavedCriteria belongs to another
                    // XmlDocument. Appending a node from a different document throws.
                    xImported = mDoc.GetXmlFactors().ImportNode(xCriterion, true);
                    if (xImported != null)
                    {
                        xSavedCriteria.AppendChild(xImported);
                    }
                }
            }
            catch (XmlException xe)
            {
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                MessageBox.Show(ge.Message);
            }
        }

        /// <summary>
        /// Clears the check mark of every ancestor that is not a criterion, up to the root, so a
        /// container is not left checked after a criterion below it is unchecked. AfterCheck calls
        /// this with CriteriaCheckInProgress raised, so these unchecks do not cascade back down.
        /// </summary>
        protected void UnCheckAllParents(TreeNode tNode)
        {
            TreeNode tParentNode = null;

            XmlNode xParentNode = null;

            if (tNode == null)
            {
                return;
            }

            tParentNode = tNode.Parent;

            if (tParentNode != null)
            {
                // A group node has no Tag, so a null here also counts as a container and is
                // unchecked.
                xParentNode = (XmlNode) tParentNode.Tag;

                if (xParentNode == null || xParentNode.Name != "criterion")
                {
                    if (tParentNode.Checked)
                    {
                        tParentNode.Checked = false;
                    }
                }
                UnCheckAllParents(tParentNode);
            }
        }

        /// <summary>
        /// Sets every descendant of tNode, or of the whole tree when tNode is null, to bChecked. It
        /// descends through containers; criterion nodes are set but not descended into, and
        /// template entries are left as they are.
        /// </summary>
        protected void CheckAllChildren(TreeNode tNode, bool bChecked)
        {
            TreeNode tChildNode;

            TreeNodeCollection tNodes;

            IEnumerator myEnumerator;

            XmlNode xChildNode;

            myEnumerator = null;
            tChildNode = null;
            xChildNode = null;

            if (tNode == null)
            {
                tNodes = treeViewCriteria.Nodes;
            }
            else
            {
                tNodes = tNode.Nodes;
            }

            if (tNodes != null)
            {
                myEnumerator = tNodes.GetEnumerator();

                while (myEnumerator.MoveNext())
                {
                    tChildNode = (TreeNode) myEnumerator.Current;

                    if (tChildNode.Tag != null && ((XmlNode) tChildNode.Tag).Name == "criterion")
                    {
                        bool bIsTemplateCriterion = false;
                        xChildNode = (XmlNode) tChildNode.Tag;
                        // A template value above zero marks a template entry, which never takes a
                        // check from its container; a copy made by CreateNewCriterion has "0" and
                        // follows its container. A value that is not a number makes
                        // Convert.ToInt32 throw.
                        if (xChildNode != null && xChildNode.Attributes["template"] != null)
                        {
                            int iTemplate = Convert.ToInt32(xChildNode.Attributes["template"].Value);
                            bIsTemplateCriterion = iTemplate > 0;
                        }
                        if (bIsTemplateCriterion == false)
                        {
                            if (tChildNode.Checked != bChecked)
                            {
                                tChildNode.Checked = bChecked;
                            }
                        }
                    }
                    else
                    {
                        if (tChildNode.Checked != bChecked)
                        {
                            tChildNode.Checked = bChecked;
                        }
                        CheckAllChildren(tChildNode, bChecked);
                    }
                }
            }
        }

        /// <summary>
        /// Sets aRltId when xNode has a result child. Only if aRltId stayed at or below zero, it
        /// sets aMsgId when xNode has a message child. Both values are parsed from the id attribute
        /// of xNode itself and stay -1 when that attribute is absent or empty. Example: id 5 with a
        /// result child gives 5 and -1; with only a message child it gives -1 and 5.
        /// </summary>
        protected void GetRltMsgIds(XmlNode xNode, out int aRltId, out int aMsgId)
        {
            string rltIdStr, msgIdStr;

            XmlNode xChild = null;

            msgIdStr = null;
            rltIdStr = null;

            aRltId = -1;
            aMsgId = -1;

            xChild = CDoeUtils.GetChildNode(xNode, "result");
            if (xChild != null)
            {
                rltIdStr = CDoeUtils.GetAttribute(xNode, "id");
                if (rltIdStr != null && rltIdStr.Length > 0)
                {
                    aRltId = Convert.ToInt32(rltIdStr);
                }
            }
            if (aRltId <= 0)
            {
                xChild = CDoeUtils.GetChildNode(xNode, "message");
                if (xChild != null)
                {
                    msgIdStr = CDoeUtils.GetAttribute(xNode, "id");
                    if (msgIdStr != null && msgIdStr.Length > 0)
                    {
                        aMsgId = Convert.ToInt32(msgIdStr);
                    }
                }
            }
        }

        // This does the actual creation of the node and adds it to the list
        protected TreeNode AddCriterionNode(XmlNode xCriterion, TreeNode tParentNode, string aNodeName)
        {
            XmlAttribute xAttr;

            CCriterionData tCriterionData;

            string nameStr = null;

            TreeNode tNewNode;

            int nCriterionSubId;

            int nCriterionId;

            int nTemplateId;

            XmlNode xTemp;

            string idStr;

            XmlNode xName;

            xAttr = null;

            // Returns null without adding anything for a missing element or parent, and for a node
            // that is not a criterion.
            if (xCriterion == null || tParentNode == null)
            {
                return null;
            }

            if (xCriterion.Name != "criterion")
            {
                return null;
            }

            // A given name wins; otherwise the name element's text is used, or "Untitled" when
            // there is none.
            nameStr = aNodeName;
            if (nameStr == null)
            {
                xName = CDoeUtils.GetChildNode(xCriterion, "name");
                if (xName != null)
                {
                    nameStr = xName.InnerText;
                }
                else
                {
                    nameStr = "Untitled";
                }
            }

            // A missing or empty id or subid counts as 0. A value that is not a number makes
            // Convert.ToInt32 throw, which AddNodes reports.
            nCriterionId = 0;
            xAttr = xCriterion.Attributes["id"];
            if (xAttr != null && xAttr.Value != null && xAttr.Value.Length > 0)
            {
                nCriterionId = Convert.ToInt32(xAttr.Value);
            }

            nCriterionSubId = 0;
            xAttr = xCriterion.Attributes["subid"];
            if (xAttr != null && xAttr.Value != null && xAttr.Value.Length > 0)
            {
                nCriterionSubId = Convert.ToInt32(xAttr.Value);
            }

            nTemplateId = 0;
            xAttr = xCriterion.Attributes["template"];
            if (xAttr != null && xAttr.Value != null && xAttr.Value.Length > 0)
            {
                // A template without a positive subid is added as a plain unchecked entry under
                // its XML name, with no data and no initial selection. The method returns null
                // even though the node is now in the tree.
                if (nCriterionSubId <= 0)
                {
                    tNewNode = tParentNode.Nodes.Add(nameStr);
                    tNewNode.Tag = xCriterion;
                    return null;
                }
                else
                {
                    // With a positive subid the template value is parsed. "0", as on copies from
                    // CreateNewCriterion, behaves like no template; "1" keeps the stored name from
                    // being used and leaves the node unchecked.
                    nTemplateId = Convert.ToInt32(xAttr.Value);
                }
            }

            idStr = CCriterionData.GetIdStr(nCriterionId, nCriterionSubId);

            tCriterionData = null;
            if (mId2Data != null && mId2Data.Contains(idStr))
            {
                tCriterionData = (CCriterionData) mId2Data[idStr];
            }

            // Here we create the node's final name
            if (tCriterionData != null && nTemplateId <= 0)
            {
                nameStr = tCriterionData.GetName();
            }

            // Here we create the new node
            tNewNode = tParentNode.Nodes.Add(nameStr);
            tNewNode.Tag = xCriterion;

            // Here we save the id, so that we can select this node later
            if (mIniSelCriterionId == nCriterionId)
            {
                mIniSelCriterionNode = tNewNode;
            }

            // A criterion starts out checked only when it is not a template and has stored data.
            // Setting Checked here raises AfterCheck. That handler returns at once while
            // Module1.CriteriaCheckInProgress is true, which AddNodes ensures.
            tNewNode.Checked = nTemplateId <= 0 && tCriterionData != null;
            if (tNewNode.Checked)
            {
                // The stored data are pushed into the criterion XML: weight, subid, node list,
                // anchor plane name and anchor nodes. The panels then show these values in place
                // of what doe.dat held, and for a replaced entry they repeat the saved copy's own
                // values.
                double crit_weight = tCriterionData.GetWeight();
                xCriterion.Attributes["weight"].Value = crit_weight.ToString();

                if (xCriterion.Attributes["subid"] != null)
                {
                    int subId = tCriterionData.GetSubId();
                    xCriterion.Attributes["subid"].Value = subId.ToString();
                }

                // nodes and anchors
                xTemp = CDoeUtils.GetChildNode(xCriterion, "node_ids");
                if (xTemp != null)
                {
                    xTemp.InnerText = tCriterionData.GetWarpNodeList();
                }

                xTemp = CDoeUtils.GetChildNode(xCriterion, "anchor_plane");
                if (xTemp != null)
                {
                    xTemp.Attributes["name"].Value = tCriterionData.GetAnchorPlaneName();
                    xTemp.InnerText = tCriterionData.GetAnchorNodeListStr();
                }
            }

            return tNewNode;
        }

        // Handles adding a new criterion and all the neccessary subnodes
        private void CreateNewCriterion(TreeNode tSelectedNode, int aType)
        {
            XmlNode xNewCriterion;

            XmlNode xSelCriterion = null;

            xNewCriterion = null;

            string nameStr;

            string rltIdListStr;

            TreeNode tNewTreeNode;

            XmlNode xAnchor, xResult;

            string resultNameStr;

            int nSubId;

            TreeNode tParent;

            XmlNode xCritName;

            XmlNode xParent = null;

            nameStr = null;
            rltIdListStr = null;

            char[] chSpace = null;
            string[] strRltIds = null;

            xCritName = null;

            xAnchor = null;

            xResult = null;

            tNewTreeNode = null;

            // here we get the data of the template node
            xSelCriterion = (XmlNode) tSelectedNode.Tag;
            // Nothing happens unless the node is tagged with a criterion, and a criterion without
            // a template attribute makes no copy either.
            if ((xSelCriterion == null) || xSelCriterion.Name != "criterion")
            {
                return;
            }

            // check whether it is a template
            if (xSelCriterion.Attributes["template"] != null)
            {
                // Yes, it is. 
                xNewCriterion = xSelCriterion.Clone();
                xNewCriterion.Attributes["template"].Value = "0"; // change the attribute, so it is no longer a template

                // The template's subid is the starting point for GetUniqueCriterionSubId. The copy
                // keeps the template's id, so its new subid is what tells it apart in mId2Data.
                nSubId = Convert.ToInt32(xNewCriterion.Attributes["subid"].Value);
                nSubId = mDoc.GetUniqueCriterionSubId(nSubId);
                xNewCriterion.Attributes["subid"].Value = nSubId.ToString();

                xParent = xSelCriterion.ParentNode;
                // The copy sits just before the template in the same XML parent, matching the tree
                // insert further down.
                xNewCriterion = xParent.InsertBefore(xNewCriterion, xSelCriterion);

                // construct the right name for the criterion
                nameStr = mDoc.GetRcStr("Str_UntitledCriterion");
                // Example: a result id list "12 40" names the criterion after result 12. With no
                // list, or no name for that result, the untitled resource string stays. The name
                // is made unique only when the copy has a name element to hold it.
                rltIdListStr = CDoeUtils.GetListProcessResultIds(xSelCriterion);
                if (rltIdListStr != null && rltIdListStr.Length > 0)
                {
                    chSpace = new char[]
                    {
                        ' '
                    };
                    strRltIds = rltIdListStr.Split(chSpace);
                    if (strRltIds != null && strRltIds.Length > 0)
                    {
                        resultNameStr = CDoeUtils.doeGetRltName(Convert.ToInt32(strRltIds[0]));
                        if (resultNameStr != null)
                        {
                            nameStr = resultNameStr;
                        }
                    }
                }
                xCritName = CDoeUtils.GetChildNode(xNewCriterion, "name");
                if (xCritName != null)
                {
                    nameStr = mDoc.GetUniqueCriterionName(nameStr);
                    xCritName.InnerText = nameStr;
                }

                // if the new node is for warpage criterion
                if (aType == 0)
                {
                    // Type 0 from the dialog turns the copy into a distance-between-nodes
                    // criterion through its type attribute; any other type gets an anchor_plane
                    // element when it has none.
                    xNewCriterion.Attributes["type"].Value = "distance_btw_nodes";
                }
                else
                {
                    xAnchor = CDoeUtils.GetChildNode(xNewCriterion, "anchor_plane");
                    if (xAnchor == null)
                    {
                        xAnchor = xNewCriterion.OwnerDocument.CreateNode(XmlNodeType.Element, "anchor_plane", "");
                        xNewCriterion.AppendChild(xAnchor);
                    }
                }

                // A result element with an id attribute, empty when newly made, and a node_ids
                // element are added whenever the copy lacks them, so the panels find them on every
                // copy.
                xResult = CDoeUtils.GetChildNode(xNewCriterion, "result");
                if (xResult == null)
                {
                    xResult = xNewCriterion.OwnerDocument.CreateNode(XmlNodeType.Element, "result", "");
                    xNewCriterion.AppendChild(xResult);
                }

                if (xResult.Attributes["id"] == null)
                {
                    XmlAttribute xRltId;
                    
                    xRltId = xResult.OwnerDocument.CreateAttribute("id");
                    xResult.Attributes.Append(xRltId);
                }

                xAnchor = CDoeUtils.GetChildNode(xNewCriterion, "node_ids");
                if (xAnchor == null)
                {
                    xAnchor = xNewCriterion.OwnerDocument.CreateNode(XmlNodeType.Element, "node_ids", "");
                    xNewCriterion.AppendChild(xAnchor);
                }

                // here we insert the new node right before the template node
                tParent = tSelectedNode.Parent;
                
                // Inserting at the template's own index puts the new tree node just before the
                // template, in the same order as the XML.
                int insertedIdx = tParent.Nodes.IndexOf(tSelectedNode);
                tNewTreeNode = tParent.Nodes.Insert(insertedIdx, nameStr);
                tNewTreeNode.Tag = xNewCriterion;

                // Clearing mCurSelectedNode makes the AfterSelect raised next skip the write-back,
                // because UpdateCriteriaData(null) then finds no node.
                mCurSelectedNode = null;

                // and we select it and check it
                treeViewCriteria.SelectedNode = tNewTreeNode;
                // Checking raises BeforeCheck, which lets the copy through because its template
                // value is not "1". It also raises AfterCheck, which reports the change through
                // OnModifyAlarm unless alarms are blocked. The AfterSelect just before adds the
                // copy to mId2Data under its new name.
                tNewTreeNode.Checked = true;
            }
        }

        //
        // Update GUI
        //
        private void AddNodes(XmlNode inXmlNode, TreeNode inTreeNode)
        {
            string nameStr;

            XmlNode xCrit;

            string[] strParts;

            IEnumerator myEnumerator, myEnumerator1;

            TreeNode tNode;

            XmlNode xProcessNode = null;

            XmlNode xGroupCriterion, xGroupName;
            char [] ch;
            
            TreeNode tGroupNode;

            nameStr = null;

            xCrit = null;
            tGroupNode = null;
            myEnumerator1 = null;
            xGroupCriterion = null;
            xGroupName = null;
            ch = null;
            strParts = null;

            XmlNode xName = null;

            tNode = null;

            // Each child of inXmlNode is taken as a process element and must carry an anal
            // attribute. A child without one throws, and the catch reports it with the tree built
            // only up to that point.
            if (inXmlNode == null)
            {
                return;
            }

            try
            {
                // Module1.CriteriaCheckInProgress is raised during the build so that setting Checked inside
                // AddCriterionNode does not start the cascade logic in the check handlers. Every
                // catch block lowers it again, so a failure cannot leave the check handlers turned
                // off.
                Module1.CriteriaCheckInProgress = true;
                myEnumerator = inXmlNode.ChildNodes.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    xProcessNode = (XmlNode) myEnumerator.Current;
                    // Here we create a first level node 
                    nameStr = xProcessNode.Attributes["anal"].Value;
                    // With no parent tree node, the process nodes go to the top level of the tree.
                    if (inTreeNode != null)
                    {
                        tNode = inTreeNode.Nodes.Add(nameStr);
                    }
                    else
                    {
                        tNode = treeViewCriteria.Nodes.Add(nameStr);
                    }
                    tNode.Tag = xProcessNode;
                    myEnumerator1 = xProcessNode.ChildNodes.GetEnumerator();
                    while (myEnumerator1.MoveNext())
                    {
                        xCrit = (XmlNode) myEnumerator1.Current;
                        if (xCrit.Name == "criterion_group")
                        {
                            // A group without a name element is skipped together with all its
                            // criteria.
                            xGroupName = CDoeUtils.GetChildNode(xCrit, "name");
                            if (xGroupName != null)
                            {
                                ch = new char[]
                                {
                                    ':'
                                };
                                tGroupNode = tNode.Nodes.Add(xGroupName.InnerText);

                                IEnumerator subMyEnumerator = xCrit.ChildNodes.GetEnumerator();
                                while (subMyEnumerator.MoveNext())
                                {
                                    xGroupCriterion = (XmlNode) subMyEnumerator.Current;

                                    nameStr = null;

                                    xName = CDoeUtils.GetChildNode(xGroupCriterion, "name");
                                    if (xName != null)
                                    {
                                        nameStr = xName.InnerText;
                                        // The group prefix is cut from the shown label, so
                                        // "Warp:Peak" appears as "Peak". AddCriterionNode uses
                                        // this label unless stored data give another name.
                                        strParts = nameStr.Split(ch);
                                        if (strParts != null && strParts.Length > 1)
                                        {
                                            nameStr = strParts[strParts.Length - 1];
                                        }
                                    }

                                    AddCriterionNode(xGroupCriterion, tGroupNode, nameStr);
                                }
                            }
                        }
                        else
                        {
                            // Criteria directly under a process take their label from their own
                            // name element.
                            AddCriterionNode(xCrit, tNode, null);
                        }
                    }
                }
                Module1.CriteriaCheckInProgress = false;
            }
            catch (XmlException xe)
            {
                Module1.CriteriaCheckInProgress = false;
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                Module1.CriteriaCheckInProgress = false;
                MessageBox.Show(ge.Message);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOECriteria));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeViewCriteria = new System.Windows.Forms.TreeView();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewCriteria);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelBottom);
            this.splitContainer1.Panel2.Controls.Add(this.panelTop);
            // 
            // treeViewCriteria
            // 
            this.treeViewCriteria.CheckBoxes = true;
            resources.ApplyResources(this.treeViewCriteria, "treeViewCriteria");
            this.treeViewCriteria.LabelEdit = true;
            this.treeViewCriteria.Name = "treeViewCriteria";
            this.treeViewCriteria.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCriteria_AfterCheck);
            this.treeViewCriteria.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeViewCriteria_DrawNode);
            this.treeViewCriteria.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewCriteria_AfterLabelEdit);
            this.treeViewCriteria.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCriteria_AfterSelect);
            this.treeViewCriteria.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewCriteria_BeforeCheck);
            this.treeViewCriteria.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewCriteria_BeforeLabelEdit);
            this.treeViewCriteria.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewCriteria_BeforeSelect);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panel2);
            this.panelBottom.Controls.Add(this.panel1);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblDescription);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // ctrlDOECriteria
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ctrlDOECriteria";
            this.Load += new System.EventHandler(this.ctrlDOECriteria_Load);
            this.VisibleChanged += new System.EventHandler(this.ctrlDOECriteria_VisibleChanged);
            this.Leave += new System.EventHandler(this.ctrlDOECriteria_Leave);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        //
        // GUI events
        //
        private void treeViewCriteria_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode tNode = null;

            XmlNode xNode = null;

            OnModifyEventHandler myHandler;

            tNode = e.Node;
            xNode = (XmlNode) tNode.Tag;

            // Checks made by code while the flag is raised, during AddNodes or the cascades below,
            // end here without cascading or notifying.
            if (Module1.CriteriaCheckInProgress)
            {
                return; 
            }

            myHandler = null;

            // The flag stays raised while the cascade changes other nodes, so their own AfterCheck
            // events return at once.
            Module1.CriteriaCheckInProgress = true;
            // Unchecking a criterion clears the marks of its containers. Any other change, such as
            // checking a criterion or checking or unchecking a container, is passed down to the
            // non-template criteria below; for example, unchecking a process unchecks every
            // non-template criterion under it and its groups.
            if (xNode != null && xNode.Name == "criterion" && !tNode.Checked)
            {
                this.UnCheckAllParents(tNode);
            }
            else
            {
                this.CheckAllChildren(tNode, tNode.Checked);
            }
            Module1.CriteriaCheckInProgress = false;

            if (tNode.Tag != null && ((XmlNode) tNode.Tag).Name == "criterion")
            {
                // Selecting the criterion raises AfterSelect, which writes back the former panel
                // and shows this criterion.
                treeViewCriteria.SelectedNode = tNode;
            }

            // Listeners hear of the change only while mDoc does not block alarms.
            if (!mDoc.GetBlockAlarm())
            {
                myHandler = mDoc.OnModifyAlarm;
                if (myHandler != null)
                {
                    myHandler(this, e);
                }
            }
        }

        /// <summary>
        /// The criterion chosen by LoadXml is selected once the control shows; without one no panel
        /// shows.
        /// </summary>
        private void ctrlDOECriteria_Load(object sender, EventArgs e)
        {
            if (mIniSelCriterionNode != null)
            {
                treeViewCriteria.SelectedNode = mIniSelCriterionNode;
                mIniSelCriterionNode.EnsureVisible();
            }
            else if (treeViewCriteria.SelectedNode == null)
            {
                // panelMsg is already hidden from construction, so hiding these two leaves the
                // detail area empty.
                panelRlt.Visible = false;
                panelWarp.Visible = false;
            }
        }

        /// <summary>
        /// The panel still holds the values of the criterion shown so far, which go back first; then
        /// the panel that fits the new criterion shows it, with its title and description. A
        /// criterion shown for the first time gets its data in mId2Data, under the name the tree
        /// shows, so that a rename is kept.
        /// </summary>
        private void treeViewCriteria_AfterSelect(object sender, TreeViewEventArgs e)
        {
            XmlNode xCriterion = e.Node.Tag as XmlNode;
            XmlNode xDescription;
            UserControl xPanel;
            CCriterionData xData;

            // Reselecting the node already shown skips the write-back.
            if (mCurSelectedNode != e.Node)
            {
                UpdateCriteriaData(null);
            }
            mCurSelectedNode = e.Node;
            // For a node that is not a criterion, the previous panel and title stay as they were.
            if (xCriterion == null || xCriterion.Name != "criterion")
            {
                return;
            }

            xData = ReadCriterionData(xCriterion);
            if (!mId2Data.Contains(xData.GetIdStr()))
            {
                xData.SetName(e.Node.Text);
                mId2Data.Add(xData.GetIdStr(), xData);
            }
            lblTitle.Text = e.Node.Text;
            xDescription = CDoeUtils.GetChildNode(xCriterion, "description");
            lblDescription.Text = (xDescription == null) ? "" : xDescription.InnerText;

            // Visibility follows the one panel chosen; when none fits, all three are hidden and
            // panel1 keeps its height.
            xPanel = GetCriterionPanel(xCriterion);
            panelRlt.Visible = (xPanel == panelRlt);
            panelMsg.Visible = (xPanel == panelMsg);
            panelWarp.Visible = (xPanel == panelWarp);
            if (xPanel == panelRlt)
            {
                panelRlt.SetData(xCriterion);
                // panel1 takes the height recorded at construction for the result and message
                // panels. For the warp panel it asks for the height only after SetData has loaded
                // the criterion.
                panel1.Height = mRltPanelHeight;
            }
            else if (xPanel == panelMsg)
            {
                panelMsg.SetData(xCriterion);
                panel1.Height = mMsgPanelHeight;
            }
            else if (xPanel == panelWarp)
            {
                panelWarp.SetData(xCriterion);
                panel1.Height = panelWarp.GetHeight();
            }
        }

        private void ctrlDOECriteria_Leave(object sender, EventArgs e)
        {
            // Leaving the control writes the shown panel back, so edits are kept even when no
            // other criterion gets selected.
            UpdateCriteriaData(null);
        }

        private void treeViewCriteria_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            XmlNode xCriterion = null;

            TreeNode tNode = null;

            string strValue = null;

            frmSelWarpCriteriaType frmSelWarp = null;

            tNode = e.Node;
            xCriterion = (XmlNode) tNode.Tag;
            // Root, process and group nodes can never become selected.
            if (xCriterion == null || xCriterion.Name != "criterion")
            {
                e.Cancel = true;
                return;
            }

            // An ordinary criterion, with no template attribute, is selected as usual.
            if (xCriterion.Attributes["template"] == null)
            {
                return;
            }

            try
            {
                strValue = xCriterion.Attributes["template"].Value;
                // Only a template value of "1" opens the type dialog; copies carrying "0" are
                // selected normally.
                if (strValue == "1")
                {
                    frmSelWarp = new frmSelWarpCriteriaType(0);

                    if (frmSelWarp.ShowDialog() == DialogResult.OK)
                    {
                        // The shown panel is written back here because CreateNewCriterion clears
                        // mCurSelectedNode, which makes the next AfterSelect skip the write-back.
                        UpdateCriteriaData(null);

                        // The template itself never gets selected: on OK the selection moves to
                        // the new copy, and on cancel it stays where it was.
                        e.Cancel = true;
                        CreateNewCriterion(tNode, frmSelWarp.GetSelectedType());
                        frmSelWarp.Dispose();
                        return;
                    }
                    frmSelWarp.Dispose();
                    e.Cancel = true;
                }
            }
            catch (XmlException xe)
            {
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                MessageBox.Show(ge.Message);
            }
        }

        private void treeViewCriteria_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Color fore, back;

            Rectangle r;

            string newCriterionStr = null;

            newCriterionStr = mDoc.GetRcStr("Str_NewCriterionBtn");

            // The label is compared with the resource string on each paint, so any node whose text
            // equals it is painted by hand.
            if (e.Node.Text == newCriterionStr)
            {
                // A selected node uses the highlight colors, a hot-tracked node the hot-track back
                // color, and any other node its own colors.
                if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected)
                {
                    back = SystemColors.Highlight;
                    fore = SystemColors.HighlightText;
                }
                else if ((e.State & TreeNodeStates.Hot) == TreeNodeStates.Hot)
                {
                    back = SystemColors.HotTrack;
                    fore = SystemColors.HighlightText;
                }
                else
                {
                    back = e.Node.BackColor;
                    fore = e.Node.ForeColor;
                }

                r = e.Node.Bounds;
                
                // The bounds are cleared to white first; DrawText then fills them again with the
                // chosen back color behind the text.
                e.Graphics.FillRectangle(Brushes.White, r);

                TextRenderer.DrawText(e.Graphics, e.Node.Text, treeViewCriteria.Font, r, fore, back);

                if ((e.State & TreeNodeStates.Focused) == TreeNodeStates.Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, r, fore, back);
                }

                // DrawDefault false tells the tree not to paint this node itself.
                e.DrawDefault = false;
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void treeViewCriteria_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            XmlNode xCriterion = null;

            TreeNode tNode = null;

            string strValue = null;

            frmSelWarpCriteriaType frmSelWarp = null;

            // When CriteriaCheckInProgress is set, BeforeCheck lets changes made by code through unchanged, which
            // includes checking the copy that CreateNewCriterion has just made.
            if (Module1.CriteriaCheckInProgress)
            {
                return; 
            }

            tNode = e.Node;
            xCriterion = (XmlNode) tNode.Tag;
            // Check changes on root, process and group nodes pass on to AfterCheck unchanged.
            if (xCriterion == null || xCriterion.Name != "criterion")
            {
                return;
            }

            if (xCriterion.Attributes["template"] == null)
            {
                return;
            }

            try
            {
                strValue = xCriterion.Attributes["template"].Value;
                // A template's check box opens the type dialog, and the check is cancelled in both
                // cases, so a template never shows as checked. On OK, a checked copy appears
                // before it.
                if (strValue == "1")
                {
                    frmSelWarp = new frmSelWarpCriteriaType(0);
                    if (frmSelWarp.ShowDialog() == DialogResult.OK)
                    {
                        e.Cancel = true;
                        CreateNewCriterion(tNode, frmSelWarp.GetSelectedType());
                        frmSelWarp.Dispose();
                        return;
                    }
                    frmSelWarp.Dispose();
                    e.Cancel = true;
                }
            }
            catch (XmlException xe)
            {
                MessageBox.Show(xe.Message);
            }
            catch (Exception ge)
            {
                MessageBox.Show(ge.Message);
            }
        }

        private void treeViewCriteria_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            XmlNode xCriterion = null;

            xCriterion = (XmlNode) e.Node.Tag;
            // Only criterion nodes, templates included, can be renamed.
            if (xCriterion == null || xCriterion.Name != "criterion")
            {
                e.CancelEdit = true;
            }
        }

        private void treeViewCriteria_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string strNewName;

            XmlNode xCriterion = null;

            strNewName = null;

            CCriterionData xCriterionData;

            string strUniqueName;

            int nCriterionId, nCriterionSubId;

            string idStr = null;

            strUniqueName = null;

            xCriterionData = null;

            // Label is null when the edit ends without new text, so nothing is checked or renamed.
            if (e.Label == null || e.Node.Tag == null)
            {
                return;
            }

            xCriterion = (XmlNode) e.Node.Tag;
            if (xCriterion == null)
            {
                return;
            }

            strNewName = e.Label;

            // A blank or whitespace-only name is refused with the validation message, and the old
            // label stays.
            if (strNewName == null || strNewName.Trim() == "")
            {
                mDoc.ValueValidationMsgBox(mDoc.GetRcStr("Str_FactorName"));
                e.CancelEdit = true;
            }
            else
            {
                strUniqueName = mDoc.GetUniqueCriterionName(strNewName);
                // The edit is accepted only when GetUniqueCriterionName returns the name
                // unchanged; any other result refuses it.
                if (strUniqueName != strNewName)
                {
                    MessageBox.Show(mDoc.GetRcStr("Str_PleaseUseUniqueName"));
                    e.CancelEdit = true;
                    return;
                }

                nCriterionId = CCriterionData.GetCriterionId(xCriterion);
                nCriterionSubId = CCriterionData.GetCriterionSubId(xCriterion);
                idStr = CCriterionData.GetIdStr(nCriterionId, nCriterionSubId);
                
                // Only the stored data take the new name; the XML name element changes at save
                // time, in SaveCriterionTcod.
                if (mId2Data.Contains(idStr))
                {
                    xCriterionData = (CCriterionData) mId2Data[idStr];
                    xCriterionData.SetName(strNewName);
                }

                lblTitle.Text = strNewName;
                if (!mDoc.GetBlockAlarm() && mDoc.OnModifyAlarm != null)
                {
                    mDoc.OnModifyAlarm(this, e);
                }
            }
        }

        private void ctrlDOECriteria_VisibleChanged(object sender, EventArgs e)
        {
            // When the control becomes visible with a selection, focus moves to the tree and the
            // selected node is scrolled into view.
            if (this.Visible && treeViewCriteria != null && treeViewCriteria.SelectedNode != null)
            {
                if (!treeViewCriteria.Focused)
                {
                    this.ActiveControl = treeViewCriteria; 
                }
                treeViewCriteria.SelectedNode.EnsureVisible();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the base control even when disposing the components
                // throws.
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
