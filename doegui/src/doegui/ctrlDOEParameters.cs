/*
 * Lets the user choose and edit the factors of a DOE study through a tree built from the
 * document's factor XML. Check boxes mark the factors in use, and the selected node opens one of
 * four editor panels beside the tree. LoadXml fills mFactorDataMap from stored factor data, builds
 * the tree through AddNode and selects a start factor. Selecting a node picks an editor, and
 * leaving that editor writes its data back and unchecks the factor if it fails Verify. Check
 * changes are limited to eight factors and copied into the map, and SaveXml flushes the open
 * editor and stores the checked factors. The map is looked up by tree node text, so a rename must
 * change both the node and the map key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using doeXml;

namespace doegui
{
    /// <summary>
    /// Signature of SelectionAlarm, which OnSelect invokes with this control as sender.
    /// </summary>
    public delegate void ParameterSelectEventHandler(object sender, EventArgs e);

    public partial class ctrlDOEParameters : UserControl
    {
        /// <summary>
        /// Supplies the factor XML, resource strings, unique factor names and the modify alarm.
        /// </summary>
        private CMainDoc mDoc;
        private XmlNode mXmlSelectedFactors;
        /// <summary>
        /// The single "new factor" entry in the tree, or null; AddNewFactorBtn refuses to add a
        /// second one.
        /// </summary>
        private TreeNode mBtnNewFactor;
		/// <summary>
		/// The four editors are docked to fill panelContent, so they overlap and AfterSelect keeps
		/// at most one of them visible.
		/// </summary>
		private ctrlDOESingleValueParameter mCtrlNdbc;
		private ctrlDOEXYData mCtrlXYData;
		private ctrlDOESingleValueParameter mCtrlSingleValue;
		private ctrlDOEGeometry mCtrlGeometry;
		/// <summary>
		/// Editor currently shown, or null; SaveXml uses it to write back edits that are still
		/// pending.
		/// </summary>
		private UserControl mActiveUserCtrl;
		private Panel panelContent;
        private Label lblTitle;
        /// <summary>
        /// Factor data looked up by tree node text. It stays null until LoadXml finds the tset or a
        /// selection creates it.
        /// </summary>
        private Hashtable mFactorDataMap;
        /// <summary>
        /// Public field; subscribers are invoked by OnSelect.
        /// </summary>
        public ParameterSelectEventHandler SelectionAlarm;
        private SplitContainer splitContainer1;
        private TreeView treeFactors;
		/// <summary>
		/// Position given to LoadXml, used to look up the factor name to select first.
		/// </summary>
		protected int mIniSelFactorPos;
		private System.ComponentModel.Container components;

        /// <summary>
        /// Creates the four editors, docks them to fill the content panel and hides them until a
        /// selection shows one. Each editor's Leave event goes to factorPanel_Leave, so edits are
        /// kept when focus moves away.
        /// </summary>
        public ctrlDOEParameters(CMainDoc aDoc)
        {
			mDoc = aDoc;
			mActiveUserCtrl = null;
            mFactorDataMap = null;
			mIniSelFactorPos = 0;
            mBtnNewFactor = null;
            InitializeComponent();
            // Owner drawing is turned on so the "new factor" entry can be painted differently.
            // DrawNode hands every other node back to default drawing. Mono draws neither the
            // check boxes nor the selection of owner-drawn nodes, so under Mono the tree draws itself.
            treeFactors.DrawMode = (Type.GetType("Mono.Runtime") == null) ? TreeViewDrawMode.OwnerDrawAll : TreeViewDrawMode.Normal;
			// mCtrlNdbc and mCtrlSingleValue share a type; AfterSelect chooses between them by the
			// parent tset id.
			mCtrlNdbc = new ctrlDOESingleValueParameter(mDoc);
			panelContent.Controls.Add(mCtrlNdbc);
			mCtrlNdbc.Dock = DockStyle.Fill;
			mCtrlNdbc.Location = new System.Drawing.Point(0, 0);
			mCtrlNdbc.Name = "mCtrlNdbc";
			mCtrlNdbc.Size = new System.Drawing.Size(314, 372);
			mCtrlNdbc.TabIndex = 0;
			mCtrlNdbc.Leave += new EventHandler(factorPanel_Leave);
			mCtrlXYData = new ctrlDOEXYData(mDoc);
			panelContent.Controls.Add(mCtrlXYData);
			mCtrlXYData.Dock = DockStyle.Fill;
			mCtrlXYData.Location = new System.Drawing.Point(0, 0);
			mCtrlXYData.Name = "mCtrlXYData";
			mCtrlXYData.Size = new System.Drawing.Size(314, 372);
			mCtrlXYData.TabIndex = 0;
			mCtrlXYData.Leave += new EventHandler(factorPanel_Leave);
			mCtrlSingleValue = new ctrlDOESingleValueParameter(mDoc);
			panelContent.Controls.Add(mCtrlSingleValue);
			mCtrlSingleValue.Dock = DockStyle.Fill;
			mCtrlSingleValue.Location = new System.Drawing.Point(0, 0);
			mCtrlSingleValue.Name = "mCtrlSingleValue";
			mCtrlSingleValue.Size = new System.Drawing.Size(314, 372);
			mCtrlSingleValue.TabIndex = 0;
			mCtrlSingleValue.Leave += new EventHandler(factorPanel_Leave);
			mCtrlGeometry = new ctrlDOEGeometry(mDoc);
			panelContent.Controls.Add(mCtrlGeometry);
			mCtrlGeometry.Dock = DockStyle.Fill;
			mCtrlGeometry.Location = new System.Drawing.Point(0, 0);
			mCtrlGeometry.Name = "mCtrlGeometry";
			mCtrlGeometry.Size = new System.Drawing.Size(314, 372);
			mCtrlGeometry.TabIndex = 0;
			mCtrlGeometry.Leave += new EventHandler(factorPanel_Leave);
			mCtrlNdbc.Visible = false;
			mCtrlXYData.Visible = false;
			mCtrlSingleValue.Visible = false;
			mCtrlGeometry.Visible = false;
		}

		/// <summary>
		/// Raises SelectionAlarm only when a handler is attached.
		/// </summary>
		public void OnSelect(EventArgs e)
        {
            if (SelectionAlarm != null)
            {
                SelectionAlarm(this, e);
            }
        }


        /// <summary>
        /// Rebuilds the tree and selects a factor; aWithCheckBox turns the check boxes on or off.
        /// The finally block shows the control again even after an error, and every exception is
        /// reported only in a message box.
        /// </summary>
        public void LoadXml(int aFactorPos, bool aWithCheckBox)
        {
            TreeNode xSelected = null;
            TreeNode xNode = null;
			IntPtr xFirstTset = IntPtr.Zero;
            string xFactorName;

			mIniSelFactorPos = aFactorPos;
			// While hidden, BeforeCheck does not enforce the factor limit.
			this.Visible = false;
			treeFactors.CheckBoxes = aWithCheckBox;

            try
            {
				// Factor data is reloaded only when this tset is found; otherwise the map keeps
				// its earlier content, or stays null.
				xFirstTset = CDoeUtils.doeFindFirstTsetWithID(51000);
				if (xFirstTset != IntPtr.Zero)
				{
					// Clearing keeps the same Hashtable instance rather than creating a new one.
					if (mFactorDataMap != null)
					{
						mFactorDataMap.Clear();
					}
					else 
					{
						mFactorDataMap = new Hashtable();
					}
					// The map must be filled before AddNode runs, because AddNode copies each
					// factor's checked state onto its node.
					CDoeUtils.ReadFactorsFromUdm(mDoc.GetXmlFactors(), xFirstTset, mFactorDataMap);
					Module1.DecodeXmlFactorNames(mFactorDataMap, mDoc.GetXmlFactors());
				}

                treeFactors.Nodes.Clear();
				// The root XML element becomes the single top-level node, and the whole tree hangs
				// below it.
				AddNode(mDoc.GetXmlFactors().DocumentElement, null);
				if (treeFactors.Nodes.Count > 0)
				{
					treeFactors.Nodes[0].ExpandAll();
					// Default selection is the root's first child; it is replaced below if the
					// factor at mIniSelFactorPos is found.
					treeFactors.SelectedNode =  treeFactors.Nodes[0].Nodes[0];
				}
				else
				{
					treeFactors.ExpandAll();
				}
                treeFactors.Nodes[0].EnsureVisible();

                //Select associated factor name
				IntPtr xPtr = new IntPtr(0);
				// The factor name is fetched for the stored position using a zero pointer.
				xFactorName = CDoeUtils.doeStudyGetFactorName(xPtr, mIniSelFactorPos);
				xSelected = Module1.FindFactorNode(treeFactors, xFactorName);
                if (xSelected != null)
                {
                    treeFactors.SelectedNode =  xSelected;
                    treeFactors.SelectedNode.EnsureVisible();
                }
                else if (treeFactors.Nodes != null && treeFactors.Nodes[0].Nodes != null)
                {
                    // Fallback when the name is not in the tree: the first child of the root's
                    // first child, if it has one.
                    xNode = treeFactors.Nodes[0].Nodes[0];
                    if (xNode.FirstNode != null)
                    {
                        treeFactors.SelectedNode =  xNode.FirstNode;
                    }
                }
            }
            catch (XmlException ex1)
            {
                MessageBox.Show(ex1.Message);
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
            finally
			{
				this.Visible = true;
			}
        }

        /// <summary>
        /// Adds the tree node of an XML node and, below it, those of its tsets, geometries, factor
        /// tcods and the value nodes of two-component tcods that name a factor. A factor node is
        /// checked when its factor data is; factor data that shares the node under another name
        /// (factors added with the "new factor" entry) gets a node of its own beside it. Nodes are
        /// checked before they join the tree, so no check handler runs.
        /// </summary>
        protected void AddNode(XmlNode xNode, TreeNode tParent)
        {
            TreeNode tNode;
            TreeNodeCollection tSiblings = (tParent == null) ? treeFactors.Nodes : tParent.Nodes;
            string xName = null;

            // Factor nodes are named by CFactorData.GetName and other nodes by their "name"
            // attribute or element name. A "value" node that is not a factor gets no tree node,
            // and its subtree is not visited.
            if (CFactorData.QualifiedFactorNode(xNode))
            {
                xName = CFactorData.GetName(xNode);
            }
            else if (xNode.Name != "value")
            {
                xName = CDoeUtils.GetAttribute(xNode, "name") ?? xNode.Name;
            }
            if (xName == null)
            {
                return;
            }
            tNode = new TreeNode(xName);
            tNode.Tag = xNode;
            if (mFactorDataMap != null && mFactorDataMap.Contains(xName))
            {
                tNode.Checked = ((CFactorData)mFactorDataMap[xName]).GetChecked();
            }
            // Other child elements and their subtrees never appear in the tree.
            foreach (XmlNode xChild in xNode.ChildNodes)
            {
                if (xChild.Name == "tset" || xChild.Name == "geometry" || xChild.Name == "tcod" || xChild.Name == "value")
                {
                    AddNode(xChild, tNode);
                }
            }
            // The node joins its siblings only after its own subtree is built.
            tSiblings.Add(tNode);
            if (mFactorDataMap != null && CFactorData.QualifiedFactorNode(xNode))
            {
                foreach (CFactorData xFactor in mFactorDataMap.Values)
                {
                    if (xFactor.GetTcodNode() == xNode && xFactor.GetName() != xName)
                    {
                        TreeNode tShared = new TreeNode(xFactor.GetName());
                        tShared.Tag = xNode;
                        tShared.Checked = xFactor.GetChecked();
                        tSiblings.Add(tShared);
                    }
                }
            }
        }

        /// <summary>
        /// The factor nodes of the tree, in tree order.
        /// </summary>
        protected void CollectFactorNodes(TreeNodeCollection tNodes, ArrayList aFactorNodes)
        {
            foreach (TreeNode tNode in tNodes)
            {
                if (CFactorData.QualifiedFactorNode(tNode.Tag as XmlNode))
                {
                    aFactorNodes.Add(tNode);
                }
                CollectFactorNodes(tNode.Nodes, aFactorNodes);
            }
        }

        /// <summary>
        /// Counts checked factor nodes, including the extra nodes for shared factors, because they
        /// carry the same XML tag. For example, three factor nodes with two checked gives 2.
        /// BeforeCheck compares this count with 8.
        /// </summary>
        public int GetNumberOfFactors()
        {
            ArrayList xNodes = new ArrayList();
            int xCount = 0;
            CollectFactorNodes(treeFactors.Nodes, xNodes);
            foreach (TreeNode tNode in xNodes)
            {
                if (tNode.Checked)
                {
                    xCount++;
                }
            }
            return xCount;
        }

        /// <summary>
        /// True when every checked factor has factor data that passes Verify.
        /// </summary>
        public bool CheckFactors()
        {
            ArrayList xNodes = new ArrayList();
            CollectFactorNodes(treeFactors.Nodes, xNodes);
            foreach (TreeNode tNode in xNodes)
            {
                if (!tNode.Checked)
                {
                    continue;
                }
                // A checked node with no map entry, or a null map, makes the check fail.
                CFactorData xFactor = (mFactorDataMap == null) ? null : (CFactorData)mFactorDataMap[tNode.Text];
                if (xFactor == null || !xFactor.Verify())
                {
                    return false;
                }
            }
            // Also true for an empty tree or when nothing is checked.
            return true;
        }

        /// <summary>
        /// Writes the open editor back and saves the checked factors, in tree order, to the
        /// study's DOE tset, from which LoadXml reads them again.
        /// </summary>
        public void SaveXml()
        {
            ArrayList xNodes = new ArrayList();
            ArrayList xFactors = new ArrayList();
            if (mActiveUserCtrl != null)
            {
                // Calling the Leave handler directly stores the open editor's edits even if focus
                // never left it.
                factorPanel_Leave(mActiveUserCtrl, EventArgs.Empty);
            }
            CollectFactorNodes(treeFactors.Nodes, xNodes);
            foreach (TreeNode tNode in xNodes)
            {
                // Unchecked nodes and nodes without a map entry are left out of the saved list.
                if (tNode.Checked && mFactorDataMap != null && mFactorDataMap.Contains(tNode.Text))
                {
                    xFactors.Add(mFactorDataMap[tNode.Text]);
                }
            }
            CDoeUtils.WriteFactorsToUdm(xFactors);
        }

        /// <summary>
        /// Hands the whole map, checked and unchecked factors alike, to CDoeUtils.
        /// </summary>
        public CFactorData FindFirstUnsymmetricFactor()
        {
            return CDoeUtils.FindFirstUnsymmetricFactor(mFactorDataMap);
        }


        /// <summary>
        /// Adds the "new factor" entry under tParent, tagged with the XML node it creates factors
        /// for. Its text is the resource string that AfterSelect and DrawNode compare against to
        /// recognise it.
        /// </summary>
        protected void AddNewFactorBtn(TreeNode tParent, XmlNode xNode)
        {
			string xStr = null;

			if (mBtnNewFactor != null)
            {
                return;
            }
            xStr = mDoc.GetRcStr("Str_NewFactorBtn");
            mBtnNewFactor = new TreeNode(xStr);
            tParent.Nodes.Add(mBtnNewFactor);
            mBtnNewFactor.Tag = xNode;
        }

        /// <summary>
        /// Detaches the entry from its parent and clears the field so a later AddNewFactorBtn can
        /// add a new one.
        /// </summary>
        protected void RemoveNewFactorBtn()
        {
            if (mBtnNewFactor == null)
            {
                return;
            }
            mBtnNewFactor.Parent.Nodes.Remove(mBtnNewFactor);
            mBtnNewFactor = null;
        }

        /// <summary>
        /// Builds the layout from resources: the tree on the left, the title and content panel on
        /// the right. LabelEdit is turned on so factors can be renamed in place, and the tree
        /// events handled below are wired up.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOEParameters));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeFactors = new System.Windows.Forms.TreeView();
            this.panelContent = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeFactors);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelContent);
            this.splitContainer1.Panel2.Controls.Add(this.lblTitle);
            // 
            // treeFactors
            // 
            resources.ApplyResources(this.treeFactors, "treeFactors");
            this.treeFactors.LabelEdit = true;
            this.treeFactors.Name = "treeFactors";
            this.treeFactors.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeFactors_AfterCheck);
            this.treeFactors.Validating += new System.ComponentModel.CancelEventHandler(this.treeFactors_Validating);
            this.treeFactors.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeFactors_DrawNode);
            this.treeFactors.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeFactors_AfterLabelEdit);
            this.treeFactors.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeFactors_AfterSelect);
            this.treeFactors.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeFactors_BeforeCheck);
            this.treeFactors.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeFactors_BeforeLabelEdit);
            this.treeFactors.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeFactors_BeforeSelect);
            this.treeFactors.Click += new System.EventHandler(this.treeFactors_Click);
            // 
            // panelContent
            // 
            resources.ApplyResources(this.panelContent, "panelContent");
            this.panelContent.Name = "panelContent";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // ctrlDOEParameters
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ctrlDOEParameters";
            this.Load += new System.EventHandler(this.ctrlParameters_Load);
            this.VisibleChanged += new System.EventHandler(this.ctrlDOEParameters_VisibleChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region "Event Handlers"
		/// <summary>
		/// Reads the factor data back from whichever editor lost focus. If that data fails Verify,
		/// its tree node is unchecked, which runs AfterCheck and clears the factor's checked state
		/// in the map. An unknown sender leaves xFactor null, and nothing happens.
		/// </summary>
		private void factorPanel_Leave(object sender, EventArgs e)
		{
			CFactorData xFactor = null;
            TreeNode xNode = null;

			if (sender == mCtrlNdbc)
			{
				xFactor =  mCtrlNdbc.UpdateFactorData();
			}
            else if (sender == mCtrlXYData)
            {
				xFactor =  mCtrlXYData.UpdateFactorData();
			}
			else if (sender == mCtrlSingleValue)
            {
				xFactor =  mCtrlSingleValue.UpdateFactorData();
			}
			else if (sender == mCtrlGeometry)
            {
				xFactor =  mCtrlGeometry.UpdateFactorData();
			}
            if (xFactor != null && !xFactor.Verify())
            {
                xNode = Module1.FindFactorNode(treeFactors, xFactor.GetName());
                if (xNode != null && xNode.Checked)
                {
                    xNode.Checked = false;
                }
            }
        }

        private void ctrlParameters_Load(object sender, EventArgs e)
        {

		}

		
		/// <summary>
		/// Handles two cases: the "new factor" entry creates a factor, and any other node chooses
		/// and fills the editor shown in the content panel.
		/// </summary>
		private void treeFactors_AfterSelect(object sender, TreeViewEventArgs e)
		{
			XmlNode xXmlNode = null;
            CFactorData xFactor;
			XmlNode xNewTcod;
			int xNcmpts;
			TreeNode xNewNode;
			string xNewName;
			bool xForceMulCmpts;
			int xTsetid;
			int xDelta_type;
			string xStrDeltaType;
			string xStrTsetid = null;
			string xBackupName = null;
			xNewTcod = null;
			xNewName = null;
			xNewNode = null;
			xFactor = null;
			xStrDeltaType = null;
            xXmlNode = (XmlNode)e.Node.Tag;
            if (xXmlNode == null)
            {
                return;
            }
            // The new factor is built on the tagged tcod, or on the tagged node's first child when
            // that child is a tcod. Otherwise nothing is created.
            if (e.Node.Text == mDoc.GetRcStr("Str_NewFactorBtn"))
            {
                if (xXmlNode.Name == "tcod")
                {
                    xNewTcod = xXmlNode;
                }
                else if (xXmlNode.FirstChild != null && xXmlNode.FirstChild.Name == "tcod")
                {
                    xNewTcod = xXmlNode.FirstChild;
                }
                if (xNewTcod != null)
                {
                    // The new name comes from the tagged node's "name" attribute and is made
                    // unique against the map.
                    xNewName = mDoc.GetNextUniqueFactorName(xXmlNode.Attributes["name"].Value, mFactorDataMap);
                    xNewNode = new TreeNode(xNewName);
                    xNewNode.Tag = e.Node.Tag;
                    e.Node.Parent.Nodes.Add(xNewNode);
                    xFactor = new CFactorData(xNewTcod);
                    xFactor.ReadFromXml(xNewTcod, null);
                    xFactor.SetName(xNewName);
                    xFactor.SetChecked(true);
                    mFactorDataMap.Add(xFactor.GetIdStr(), xFactor);
                    // Setting Checked after the node is in the tree runs the check handlers, so
                    // BeforeCheck can still refuse it at the factor limit.
                    xNewNode.Checked = true;
                    lblTitle.Text = xNewName;
                }
            }
            else 
            {
                // Root and attribute-less nodes return before the editors are hidden, so the
                // previous editor stays shown.
                if (xXmlNode.ParentNode == null)
                {
                    return;
                }
                if (xXmlNode.Attributes == null)
                {
                    return;
                }
                if (mFactorDataMap == null)
                {
                    mFactorDataMap = new Hashtable();
                }
				xForceMulCmpts = false;
                // A "value" child of a node with ncmpts "2" always opens the XY editor. The component
                // index is X for the first value and Y for any later sibling.
                if (xXmlNode.Name == "value" && CDoeUtils.GetAttribute(xXmlNode.ParentNode, "ncmpts") == "2")
                {
					xForceMulCmpts = true;
				}
				lblTitle.Text = e.Node.Text;
				xDelta_type = 0;
                xStrDeltaType = CDoeUtils.GetAttribute(xXmlNode, "delta_type");
				if (xStrDeltaType != null)
				{
					xDelta_type = Convert.ToInt32(xStrDeltaType);
				}
                // Every editor is hidden and mActiveUserCtrl cleared first, so a node that matches
                // no editor leaves the content panel empty.
                mCtrlNdbc.Visible = false;
				mCtrlXYData.Visible = false;
				mCtrlSingleValue.Visible = false;
				mCtrlGeometry.Visible = false;
				mActiveUserCtrl = null;

                if (xForceMulCmpts)
                {
					int xCmptIndex = CFactorData.enumXYCmpt.X;
					if (xXmlNode.PreviousSibling == null)
					{
						xCmptIndex = CFactorData.enumXYCmpt.X;
					}
					else
					{
						xCmptIndex = CFactorData.enumXYCmpt.Y;
					}
					mActiveUserCtrl = mCtrlXYData;
					mCtrlXYData.SetXmlNode(xXmlNode, xCmptIndex, mFactorDataMap);
                }
				else if (xXmlNode.ParentNode.Name == "tset"  || xXmlNode.ParentNode.Name == "geometry")
                {
                    // Only children of a tset or geometry with a tsetid get an editor here. Tset
                    // 40020 or 40010 opens mCtrlNdbc. A percentage delta type or a part-surface
                    // tset opens the geometry editor. Otherwise ncmpts chooses the editor: 1 for
                    // single value, 2 for XY, any other count for none.
                    xStrTsetid = CDoeUtils.GetAttribute(xXmlNode.ParentNode, "tsetid");
                    if (xStrTsetid != null)
                    {
                        xTsetid = Convert.ToInt32(xStrTsetid);
                        if (xTsetid == 40020 || xTsetid == 40010)
                        {
							mActiveUserCtrl = mCtrlNdbc;
							mCtrlNdbc.SetXmlNode(xXmlNode, mFactorDataMap);
						}
						else if (xDelta_type == (int)CConstDefine.TCOD_DELTA_TYPE.TCOD_DELTA_TYPE_PERCENTAGE || CDoeUtils.IsPartSurfaceTset(xTsetid))
                        {
							mActiveUserCtrl = mCtrlGeometry;
							// The "name" attribute holds the displayed text only while the
							// geometry editor reads the node, then it is restored. Shared-factor
							// nodes show a name that differs from the attribute.
							xBackupName = xXmlNode.Attributes["name"].Value;
							xXmlNode.Attributes["name"].Value = e.Node.Text;
							mCtrlGeometry.SetXmlNode(xXmlNode, e.Node.Text, mFactorDataMap);
							xXmlNode.Attributes["name"].Value = xBackupName;
						}
						else
                        {
							// A missing ncmpts attribute converts to 0 and opens no editor.
							xNcmpts = Convert.ToInt32(CDoeUtils.GetAttribute(xXmlNode, "ncmpts"));
                            if (xNcmpts == 1)
                            {
								mActiveUserCtrl = mCtrlSingleValue;
								mCtrlSingleValue.SetXmlNode(xXmlNode, mFactorDataMap);
							}
							else if (xNcmpts == 2)
                            {
								mActiveUserCtrl = mCtrlXYData;
								mCtrlXYData.SetXmlNode(xXmlNode, CFactorData.enumXYCmpt.XY, mFactorDataMap);
							}
						}
                    }
                }
				if (mActiveUserCtrl != null)
				{
					mActiveUserCtrl.Visible = true;
				}
                // Cleared so the next refused check shows the limit message again.
                Module1.MaxFactorsWarned = false;
            }
        }


        /// <summary>
        /// A factor node is selected, which opens its editor, and its checked state is written to
        /// the map. Any other node passes its state on to its factor nodes. Afterwards the modify
        /// alarm is raised unless the document blocks it.
        /// </summary>
        private void treeFactors_AfterCheck(object sender, TreeViewEventArgs e)
        {
            XmlNode xXmlNode = null;
			int xTsetid;
			int xTcodid;
			OnModifyEventHandler xHandler = null;

			if (Module1.UncheckInProgress) //prevent recursion while unchecking parent nodes
			{
				return;
			}

            // Unchecking a factor also unchecks its parent tcod nodes; UncheckInProgress makes the
            // AfterCheck calls those changes cause return early.
            xXmlNode = (XmlNode)e.Node.Tag;
            if (CFactorData.QualifiedFactorNode(xXmlNode))
            {
                treeFactors.SelectedNode = e.Node;
				Module1.SetFactorChecked(e.Node.Text, e.Node.Checked, mFactorDataMap);
                if (!e.Node.Checked)
                {
					Module1.UncheckInProgress = true;
					Module1.UncheckParentTcodNodes(e.Node);
					Module1.UncheckInProgress = false;
				}
            }
            else 
            {
                Module1.SetFactorNodesChecked(mDoc, e.Node, e.Node.Checked, mFactorDataMap);
            }
          
            if (!mDoc.GetBlockAlarm())
            {
                xHandler = mDoc.OnModifyAlarm;
                if (xHandler != null)
                {
                    xHandler(this, e);
                }
            }
            
            // Checking tcod 70170 of a part-surface tset moves the "new factor" entry under this
            // node's parent, replacing any earlier one.
            xTsetid = CFactorData.GetTsetId(xXmlNode);
            xTcodid = CFactorData.GetTcodId(xXmlNode);
            if (xTcodid == 70170 && CDoeUtils.IsPartSurfaceTset(xTsetid)
				&& e.Node.Parent != null && e.Node.Parent.Nodes != null)
            {
                RemoveNewFactorBtn();
                AddNewFactorBtn(e.Node.Parent, xXmlNode);
            }
        }
        
        /// <summary>
        /// Refuses untagged nodes. A tcod is selectable only when its component count is not 2, and
        /// any other node only when its count is 2. For example, a one-component tcod can be
        /// selected, while a two-component tcod cannot, though its value children can.
        /// </summary>
        private void treeFactors_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            XmlNode xXmlNode = null;

            Module1.MaxFactorsWarned = false;
			
			
            if (e.Node.Tag == null)
            {
                e.Cancel = true;
                return;
            }
            xXmlNode = (XmlNode)e.Node.Tag;
			int xNcmp = CFactorData.GetNumberOfCmpts(xXmlNode);
			if (xXmlNode.Name != "tcod" && xNcmp != 2)
			{
				e.Cancel = true;
            }
			else if (xXmlNode.Name == "tcod" && xNcmp == 2)
            {
				e.Cancel = true;
			}
			return;
        }
        
        private void treeFactors_Click(object sender, EventArgs e)
        {

		}
        
        /// <summary>
        /// Custom-paints only the "new factor" entry and hands every other node to default drawing.
        /// </summary>
        private void treeFactors_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Color xBackColor;
            Color xForeColor;
            string xBtnStr = mDoc.GetRcStr("Str_NewFactorBtn");
            if (e.Node.Text == xBtnStr)
            {
                xBackColor = new Color();
                xForeColor = new Color();
                if ((e.State  & TreeNodeStates.Selected)  ==  TreeNodeStates.Selected)
                {
                    xBackColor = SystemColors.Highlight;
                    xForeColor = SystemColors.HighlightText;
                }
                else if ((e.State  & TreeNodeStates.Hot)  ==  TreeNodeStates.Hot)
                {
                    xBackColor = SystemColors.HotTrack;
                    xForeColor = SystemColors.HighlightText;
                }
                else
                {
                    xBackColor = e.Node.BackColor;
                    xForeColor = e.Node.ForeColor;
                }

                Rectangle xRect = e.Node.Bounds;
                e.Graphics.FillRectangle(Brushes.White, xRect); //Clear the nodes full bounds.
                Rectangle xTreeViewItemTextBounds = e.Node.Bounds;
                TextRenderer.DrawText(e.Graphics, e.Node.Text, treeFactors.Font, xTreeViewItemTextBounds, xForeColor, xBackColor);
                if ((e.State  & TreeNodeStates.Focused)  ==  TreeNodeStates.Focused)
                {
                    xRect = e.Node.Bounds;
                    ControlPaint.DrawFocusRectangle(e.Graphics, xRect, xForeColor, xBackColor);
                }
                e.DrawDefault = false;
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        
        /// <summary>
        /// Renames a factor from an in-place edit.
        /// </summary>
        private void treeFactors_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string xNewName ;
            XmlNode xXmlNode = null;
            xNewName = null;
			string xOldName = null;
			CFactorData xFactor;
			string xUniqueName = null;
			xFactor = null;

			// A null label means the edit was cancelled or left unchanged.
			if (e.Label == null || e.Node.Tag == null)
            {
                return;
            }
			
            xXmlNode = (XmlNode)e.Node.Tag;
            if (xXmlNode == null)
            {
				return;
			}
            xNewName = e.Label;
			xOldName = e.Node.Text;
            // Only nodes whose current text is a map key can be renamed.
            if (!mFactorDataMap.Contains(xOldName))
            {
                return;
            }
            // An empty or whitespace-only name is rejected with a validation message.
            if (xNewName == null || xNewName.Trim()  ==  "")
            {
                mDoc.ValueValidationMsgBox(mDoc.GetRcStr("Str_FactorName"));
                e.CancelEdit = true;
                return;
            }
            // A name that GetNextUniqueFactorName would change counts as already used, so the edit
            // is cancelled.
            xUniqueName = mDoc.GetNextUniqueFactorName(xNewName, mFactorDataMap);
            if (xUniqueName != xNewName)
            {
                MessageBox.Show(mDoc.GetRcStr("Str_PleaseUseUniqueName"));
                e.CancelEdit = true;
            }
            else 
            {
                // The factor is stored under the new key before the old key is removed, and its
                // XML is updated to match.
                xFactor = (CFactorData)mFactorDataMap[xOldName];
				xFactor.SetName(xNewName);
                mFactorDataMap.Add(xNewName, xFactor);
                mFactorDataMap.Remove(xOldName);
                // Value nodes keep the name in their "symbol" attribute; other nodes keep it in
                // "name".
                if (xXmlNode.Name == "value")
                {
                    xXmlNode.Attributes["symbol"].Value = xNewName;
                }
                else 
                {
                    xXmlNode.Attributes["name"].Value = xNewName;
                }
                lblTitle.Text = xNewName;
            }
        }
        
        /// <summary>
        /// Allows label edits on tcod nodes and on value nodes whose parent has two components;
        /// AfterLabelEdit checks the new name.
        /// </summary>
        private void treeFactors_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            XmlNode xXmlNode = null;
            if (e.Node.Tag == null)
            {
                e.CancelEdit = true;
                return;
            }
			xXmlNode = (XmlNode)e.Node.Tag;
			if (xXmlNode.Name != "tcod")
			{
				if (xXmlNode.Name != "value" || CFactorData.GetNumberOfCmpts(xXmlNode.ParentNode) != 2)
				{
					e.CancelEdit = true;
				}
			}
        }
        
        private void treeFactors_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        
        /// <summary>
        /// When shown, for example after LoadXml's finally block, focus goes to the tree and the
        /// selection is scrolled into view.
        /// </summary>
        private void ctrlDOEParameters_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && treeFactors != null && treeFactors.SelectedNode != null)
            {
                if (!treeFactors.Focused)
                {
                    this.ActiveControl = treeFactors;
                }
                treeFactors.SelectedNode.EnsureVisible();
            }
        }
        
        /// <summary>
        /// Enforces the factor limit only while the control is visible, and only when a node is
        /// being checked; unchecking is always allowed.
        /// </summary>
        private void treeFactors_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
			CFactorData xFactor = null;
            if (!this.Visible)
            {
            }
            else
            {
                if (!e.Node.Checked)
                {
                    // With 7 checked, a new check is allowed and makes 8; with 8 checked, the next
                    // one is refused. The message appears once until MaxFactorsWarned is reset.
                    int xNcheck = GetNumberOfFactors();
                    if (xNcheck >= 8)
                    {
                        if (!Module1.MaxFactorsWarned)
                        {
							MessageBox.Show(mDoc.GetRcStr("Str_MaxNumberOfFactors"));
                            Module1.MaxFactorsWarned = true;
                        }
                        e.Cancel = true;
						// The refused factor's map entry is marked unchecked to match its node.
						if (e.Node != null && mFactorDataMap != null &&  mFactorDataMap.Contains(e.Node.Text))
						{
							xFactor = (CFactorData) (mFactorDataMap[e.Node.Text]);
							if (xFactor != null)
							{
								xFactor.SetChecked(false);
							}
						}
                    }
                }
            }
        }

        #endregion


		/// <summary>
		/// Disposes the components container when disposing; base.Dispose runs even if that throws.
		/// </summary>
		protected override void Dispose(bool aDisposing)
		{
			if (aDisposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(aDisposing);
				}
			}
			else
			{
				base.Dispose(aDisposing);
			}
		}
	}
}
