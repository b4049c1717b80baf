/*
 * Edits one warp or critical-dimension criterion held in an XmlNode: SetData fills the combos and
 * text boxes from the node's attributes and child nodes, the user changes them, and GetData writes
 * them back into a node. While SetData runs it raises the document's block flag, so the change
 * handlers, which otherwise call the document's OnModifyAlarm, stay quiet during loading.
 * mNodeListType, set by SetData, decides which controls show, which prompt strings stand for an
 * empty node list, which kind of list the selection dialog offers and the panel height that
 * GetHeight reports. The anchor plane's node ids are kept in a field filled only by its dialog,
 * and GetData copies them out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace doegui
{
    public partial class panelWarpCriteria : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Document passed in by the constructor; it supplies resource strings, the block flag, the
        /// modify notification and the validation helpers used here.
        /// </summary>
        CMainDoc mDoc;


        // For anchor plane.
        protected int[] mAnchorPlaneNodeIds;

        // For node list
        protected int mNodeListType; // 0 = Critical dimension, 1 = warp.
        /// <summary>
        /// Full height of the control after InitializeComponent, used for warp criteria.
        /// </summary>
        protected int mOriginalHeight;
        /// <summary>
        /// Height that ends 3 pixels below the node list box, used for critical-dimension criteria
        /// so the panel stops just below that box.
        /// </summary>
        protected int mShorterHeight;

        #region " VISUAL COMPONENTS "
        //**************************************************************************
        //
        //		VISUAL COMPONENTS
        //
        //**************************************************************************
        private System.Windows.Forms.Label lblGoal;
        private System.Windows.Forms.ComboBox cmboGoal;
        private System.Windows.Forms.Label lblOnWhat;
        private System.Windows.Forms.ComboBox cmboWhat;
        private System.Windows.Forms.TextBox txtWeight;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label lblWeighting;
        private System.Windows.Forms.Label lblComponent;
        private System.Windows.Forms.ComboBox cmboComponent;
        private System.Windows.Forms.Label lblMshRlt;
        private System.Windows.Forms.ComboBox cmboMshRlt;
        private System.Windows.Forms.Label lblAnchorPlane;
        private System.Windows.Forms.TextBox txtAnchorPlane;
        private System.Windows.Forms.TextBox txtNodeList;
        private System.Windows.Forms.Label lblNodeList;
        private System.ComponentModel.Container components;
        #endregion

        #region " INITIALIZE "
        /// <summary>
        /// Constructor.
        /// </summary>
        public panelWarpCriteria(CMainDoc aDoc)
        {
            mDoc = aDoc;

            // If building the controls fails, the partly built control is disposed and the
            // exception rethrown, so the caller never receives a half-initialized panel.
            try
            {
                InitializeComponent();

                // Prompt texts stand in the boxes until SetData or a dialog supplies real values;
                // GetData turns them back into empty strings.
                txtAnchorPlane.Text = mDoc.GetRcStr("Str_DoubleClickOnAnchorPlane");
                txtNodeList.Text = mDoc.GetRcStr("Str_DoubleClickOnWarpNodeList");
                mAnchorPlaneNodeIds = null;

                // Warp is the default kind until SetData reads the node's type.
                mNodeListType = 1;
                mOriginalHeight = this.Height;
                // Measured after InitializeComponent, since only then does txtNodeList have its
                // position from the resources.
                mShorterHeight = txtNodeList.Bottom + 3;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        #region " NORMAL ROUTINE "
        public void SetData(XmlNode xNode)
        {
            //**********************************************************************
            //
            //		SetData
            //
            //**********************************************************************

            int     j;
            string[] rltArray;
            XmlAttribute    xGoalAttr, xTypeAttr;
            int     i;
            XmlNode xResultNode;
            XmlNode xNodeIdsNode;
            int         selInx;
            string  sRltName;
            XmlNode xAnchorPlaneNode;
            int     doe_rlt_id;
            int     itemInx;
            string currentResultId;

            // Raise the document's block flag so the TextChanged and SelectedIndexChanged handlers
            // below do not report loading as a user edit. It is lowered again at the end of this
            // method and before each early return.
            mDoc.SetBlockAlarm(true);

            // A null node leaves every control as it was.
            if (xNode == null)
            {
                mDoc.SetBlockAlarm(false);
                return;
            }

            // Translates the goal and type words for display; a word with no entry in this
            // resource set is shown as it is.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("doegui.doegui", this.GetType().Assembly);
            char[] delimiterChars = { ' ' };
            xGoalAttr = xNode.Attributes["goal"];
            string sWordText = null;
            if (xGoalAttr != null)
            {

                // GOAL

                cmboGoal.Items.Clear();

                // Each space-separated word becomes one item, so the XML word order fixes the item
                // order; for example goal "minimize maximize" gives two items at indexes 0 and 1.
                string[] words = xGoalAttr.Value.Split(delimiterChars);
                for (i = 0; i < words.Length; i++)
                {
                    sWordText = resources.GetString(words[i]);
                    if (sWordText == null)
                    {
                        cmboGoal.Items.Add(words[i]);
                    }
                    else
                    {
                        cmboGoal.Items.Add(sWordText);
                    }
                }

                XmlAttribute xGoalSelectedAttr = xNode.Attributes["goal_selected"];
                int goalSel = 0;
                if (xGoalSelectedAttr != null)
                {
                    // Only "minimize" selects index 0; any other value selects index 1, and a
                    // missing attribute keeps 0.
                    if (xGoalSelectedAttr.Value == "minimize")
                    {
                        goalSel = 0;
                    }
                    else
                    {
                        goalSel = 1;
                    }
                }

                // The range check stops a word list with fewer items from making SelectedIndex
                // throw.
                if (goalSel >= 0 && goalSel < cmboGoal.Items.Count)
                {
                    cmboGoal.SelectedIndex = goalSel;
                }
            }
            else
            {
                // Without a goal list the rest of the panel is not loaded and keeps its earlier
                // contents.
                mDoc.SetBlockAlarm(false);
                return;
            }

            // WHAT TO MEASURE
            xTypeAttr = xNode.Attributes["type"];
            if (xTypeAttr != null)
            {
                cmboWhat.Items.Clear();
                string[] words = xTypeAttr.Value.Split(delimiterChars);
                for (i = 0; i < words.Length; i++)
                {
                    sWordText = resources.GetString(words[i]);
                    if (sWordText == null)
                    {
                        cmboWhat.Items.Add(words[i]);
                    }
                    else
                    {
                        cmboWhat.Items.Add(sWordText);
                    }
                }

                XmlAttribute xTypeSelectedAttr = xNode.Attributes["type_selected"];
                int typeSel = 0;
                if (xTypeSelectedAttr != null)
                {
                    // The five names map to indexes 0 to 4, so the type attribute's words must
                    // come in that order for the selection to match; an unknown name keeps index
                    // 0.
                    if (xTypeSelectedAttr.Value == "average")
                    {
                        typeSel = 0;
                    }
                    else if (xTypeSelectedAttr.Value == "minimum")
                    {
                        typeSel = 1;
                    }
                    else if (xTypeSelectedAttr.Value == "maximum")
                    {
                        typeSel = 2;
                    }
                    else if (xTypeSelectedAttr.Value == "range")
                    {
                        typeSel = 3;
                    }
                    else if (xTypeSelectedAttr.Value == "standard_deviation")
                    {
                        typeSel = 4;
                    }
                }

                if (typeSel >= 0 && typeSel < cmboWhat.Items.Count)
                {
                    cmboWhat.SelectedIndex = typeSel;
                }
            }
            else
            {
                // As with the goal, a missing type list stops loading here.
                mDoc.SetBlockAlarm(false);
                return;
            }

            // Determine the current node list type.
            mNodeListType = 1;
            // Only a type attribute whose whole value is exactly "distance_btw_nodes" marks a
            // critical dimension; any other value, including a word list that contains it, means
            // warp.
            if (xNode.Attributes["type"] != null && xNode.Attributes["type"].Value == "distance_btw_nodes")
            {
                mNodeListType = 0;
            }

            // MESH RESULTS

            cmboMshRlt.Items.Clear();

            // The result child holds the stored result id in its id attribute; it is read below
            // only when the id list is non-empty.
            xResultNode = CDoeUtils.GetChildNode(xNode, "result");

            // Space-separated result ids this criterion may use; a null or empty list leaves the
            // mesh result combo empty.
            string ids = CDoeUtils.GetListProcessResultIds(xNode);
            if (ids != null && ids.Length > 0)
            {
                rltArray = ids.Split(delimiterChars);


                // The stored id is read before the loop so the matching item can be found while
                // items are added.
                currentResultId = xResultNode.Attributes["id"].Value;

                selInx = -1;
                if (rltArray != null && rltArray.Length > 0)
                {
                    for (j = 0; j < rltArray.Length; j++)
                    {
                        // Each id must be an integer string, as Convert.ToInt32 throws otherwise.
                        doe_rlt_id = Convert.ToInt32(rltArray[j]);

                        itemInx = -1;
                        sRltName = CDoeUtils.doeGetRltName(doe_rlt_id);
                        // Ids with no name are left out of the combo and can't become the
                        // selection.
                        if (sRltName != null)
                        {
                            // Items are MeshResult objects; the combo shows their RltName and
                            // GetData reads back ResultId.
                            itemInx = cmboMshRlt.Items.Add(new MeshResult(sRltName, doe_rlt_id));
                        }

                        // Ids are compared as strings, so "7" and "07" don't match; with duplicate
                        // ids the last matching item wins.
                        if (itemInx != -1 && currentResultId != null
                            && currentResultId == rltArray[j])
                        {
                            selInx = itemInx;
                        }
                    }
                }

                // If no result is assigned, take the first one assuming at least one
                // result is available in the 'cmboMshRlt'
                if ((xResultNode.Attributes["id"].Value == null) || (selInx == -1))
                {
                    // No listed id matched the stored one, so the id of the first named result, or
                    // else the first id in the list, is written back into the XML node. Index 0 is
                    // then selected, so the stored result and the combo agree.
                    xResultNode.Attributes["id"].Value = (cmboMshRlt.Items.Count > 0) ? ((MeshResult)cmboMshRlt.Items[0]).ResultId.ToString() : rltArray[0];
                    selInx = 0;
                }

                // With no named results the combo stays empty and nothing is selected, even though
                // an id was written back above.
                if (cmboMshRlt.Items.Count > 0)
                {
                    cmboMshRlt.SelectedIndex = selInx;
                }
                // DisplayMember names the MeshResult property the combo shows for each item.
                cmboMshRlt.DisplayMember = "RltName";
            }

            // WHICH COMPONENT
            if (mNodeListType == 1)
            {
                // Component choice only applies to warp; the four items are added in the order
                // norm, X, Y, Z, which GetData's cmptNames array must match.
                lblComponent.Visible = true;
                cmboComponent.Visible = true;

                XmlAttribute xComponentAttr = xNode.Attributes["component"];
                if (xComponentAttr != null)
                {
                    cmboComponent.Items.Clear();
                    cmboComponent.Items.Add(mDoc.GetRcStr("norm"));
                    cmboComponent.Items.Add(mDoc.GetRcStr("X"));
                    cmboComponent.Items.Add(mDoc.GetRcStr("Y"));
                    cmboComponent.Items.Add(mDoc.GetRcStr("Z"));

                    int cmptSel = -1;
                    // The comparison ignores case, so "x" and "X" both select index 1. An unknown
                    // value leaves cmptSel at -1 and the previous selection unchanged.
                    if (String.Compare("X", xComponentAttr.Value, true) == 0)
                    {
                        cmptSel = 1;
                    }
                    else if (String.Compare("Y", xComponentAttr.Value, true) == 0)
                    {
                        cmptSel = 2;
                    }
                    else if (String.Compare("Z", xComponentAttr.Value, true) == 0)
                    {
                        cmptSel = 3;
                    }
                    else if (String.Compare("norm", xComponentAttr.Value, true) == 0)
                    {
                        cmptSel = 0;
                    }

                    if (cmptSel >= 0 && cmptSel < cmboComponent.Items.Count)
                    {
                        cmboComponent.SelectedIndex = cmptSel;
                    }
                }
                else
                {
                    // A warp node with no component attribute stops loading here, leaving weight,
                    // node list, anchor plane and height as before.
                    mDoc.SetBlockAlarm(false);
                    return;
                }
            }
            else
            {
                lblComponent.Visible = false;
                cmboComponent.Visible = false;
            }

            
            // WEIGHTING
            XmlAttribute xWeightAttr = xNode.Attributes["weight"];
            // A missing or empty weight shows 1.0; GetData then writes that value into the node.
            if (xWeightAttr != null && xWeightAttr.Value.Length > 0)
            {
                txtWeight.Text = xWeightAttr.Value;
            }
            else
            {
                txtWeight.Text = "1.0";
            }

            // Without a node_ids child the box keeps its previous text, which is replaced by a
            // prompt only if blank.
            xNodeIdsNode = CDoeUtils.GetChildNode(xNode, "node_ids");
            if (xNodeIdsNode != null)
            {
                txtNodeList.Text = xNodeIdsNode.InnerText;
            }

            // A blank list shows the prompt that matches the node list kind, for example the
            // critical-dimension prompt when mNodeListType is 0.
            if (txtNodeList.Text.Trim() == "")
            {
                if (mNodeListType == 0)
                {
                    txtNodeList.Text = mDoc.GetRcStr("Str_DoubleClickOnCriticalDimension");
                }
                else
                {
                    txtNodeList.Text = mDoc.GetRcStr("Str_DoubleClickOnWarpNodeList");
                }
            }

            if (mNodeListType == 0)
            {
                lblNodeList.Text = mDoc.GetRcStr("Str_CriticalDimension");
            }
            else
            {
                lblNodeList.Text = mDoc.GetRcStr("Str_NodeList");
            }

            // The anchor plane only applies to warp; a missing anchor_plane child or name
            // attribute keeps the box's previous text.
            if (mNodeListType != 0)
            {
                txtAnchorPlane.Visible = true;
                lblAnchorPlane.Visible = true;

                xAnchorPlaneNode = CDoeUtils.GetChildNode(xNode, "anchor_plane");
                if (xAnchorPlaneNode != null && xAnchorPlaneNode.Attributes["name"] != null)
                {
                    txtAnchorPlane.Text= xAnchorPlaneNode.Attributes["name"].Value;

                    // An empty stored name shows the prompt instead.
                    if (txtAnchorPlane.Text.Trim() == "")
                    {
                        txtAnchorPlane.Text = mDoc.GetRcStr("Str_DoubleClickOnAnchorPlane");
                    }
                }
            }
            else
            {
                txtAnchorPlane.Visible = false;
                lblAnchorPlane.Visible = false;
            }

            // If this is a critical dimension, use the shorter panel height.
            if (mNodeListType == 0)
            {
                this.Height = mShorterHeight;
            }
            else
            {
                this.Height = mOriginalHeight;
            }

            // Lowered only after every control is filled, so the handlers fired above see the flag
            // raised.
            mDoc.SetBlockAlarm(false);
        }

        /// <summary>
        /// Writes the panel's values back into the criterion's XML: goal and type as the words
        /// SetData listed, weight, component, mesh result, node list and anchor plane (a prompt
        /// stands for none).
        /// </summary>
        public void GetData(XmlNode xNode)
        {
            // Same order as the component items SetData adds, so SelectedIndex 2 writes "Y".
            string[] cmptNames = { "norm", "X", "Y", "Z" };
            XmlElement xResultNode = CDoeUtils.GetChildNode(xNode, "result") as XmlElement;
            XmlNode xNodeIdsNode = CDoeUtils.GetChildNode(xNode, "node_ids");
            XmlElement xAnchorPlaneNode = CDoeUtils.GetChildNode(xNode, "anchor_plane") as XmlElement;
            // Null when no mesh result is selected, in which case the stored id is left as it is.
            MeshResult xResult = cmboMshRlt.SelectedItem as MeshResult;

            CDoeUtils.SetSelectedWord(xNode, "goal", "goal_selected", cmboGoal.SelectedIndex);
            CDoeUtils.SetSelectedWord(xNode, "type", "type_selected", cmboWhat.SelectedIndex);
            ((XmlElement)xNode).SetAttribute("weight", txtWeight.Text);
            // The component is written only for warp and only when the node already has the
            // attribute; GetData never adds it.
            if (mNodeListType != 0 && xNode.Attributes["component"] != null && cmboComponent.SelectedIndex >= 0)
            {
                xNode.Attributes["component"].Value = cmptNames[cmboComponent.SelectedIndex];
            }
            if (xResultNode != null && xResult != null)
            {
                xResultNode.SetAttribute("id", xResult.ResultId.ToString());
            }
            if (xNodeIdsNode != null)
            {
                // Either prompt text counts as no list and is stored as an empty string.
                xNodeIdsNode.InnerText = (txtNodeList.Text == mDoc.GetRcStr("Str_DoubleClickOnCriticalDimension") ||
                    txtNodeList.Text == mDoc.GetRcStr("Str_DoubleClickOnWarpNodeList")) ? "" : txtNodeList.Text;
            }
            if (xAnchorPlaneNode != null)
            {
                // The ids are filled only by the anchor plane dialog; without them the child's
                // existing text stays. For example ids 12, 15 and 20 are stored as "12 15 20".
                if (mAnchorPlaneNodeIds != null)
                {
                    xAnchorPlaneNode.InnerText = string.Join(" ", mAnchorPlaneNodeIds);
                }
                // The prompt is stored as an empty name.
                xAnchorPlaneNode.SetAttribute("name", (txtAnchorPlane.Text == mDoc.GetRcStr("Str_DoubleClickOnAnchorPlane")) ? "" : txtAnchorPlane.Text);
            }
        }

        /// <summary>
        /// Reports the same height SetData applies for the current mNodeListType, so the panel can
        /// be placed without reading Height; before any SetData it gives the full height.
        /// </summary>
        public int GetHeight()
        {
            //**********************************************************************
            //
            //		GetHeight
            //
            //**********************************************************************

            int  retHeight;
            if (mNodeListType == 0)
            {
                retHeight = mShorterHeight;
            }
            else
            {
                retHeight = mOriginalHeight;
            }

            return retHeight;
        }

        #endregion

        #region " OTHERS "
        //**************************************************************************
        //
        //		OTHERS
        //
        //**************************************************************************
        private void DeleteVisualComponents()
        {
            //		Delete the visual components.
            if (components != null)
            {
                // Releases the component container when one exists.
                components.Dispose();
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelWarpCriteria));
            this.txtWeight = new System.Windows.Forms.TextBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.lblGoal = new System.Windows.Forms.Label();
            this.cmboGoal = new System.Windows.Forms.ComboBox();
            this.lblOnWhat = new System.Windows.Forms.Label();
            this.cmboWhat = new System.Windows.Forms.ComboBox();
            this.lblAnchorPlane = new System.Windows.Forms.Label();
            this.txtAnchorPlane = new System.Windows.Forms.TextBox();
            this.txtNodeList = new System.Windows.Forms.TextBox();
            this.lblNodeList = new System.Windows.Forms.Label();
            this.lblWeighting = new System.Windows.Forms.Label();
            this.lblComponent = new System.Windows.Forms.Label();
            this.cmboComponent = new System.Windows.Forms.ComboBox();
            this.lblMshRlt = new System.Windows.Forms.Label();
            this.cmboMshRlt = new System.Windows.Forms.ComboBox();

            this.panelMain.SuspendLayout();
            this.SuspendLayout();

            
            resources.ApplyResources(this.txtWeight, "txtWeight");
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.TextChanged += new System.EventHandler(this.txtWeight_TextChanged);
            this.txtWeight.Validating += new System.ComponentModel.CancelEventHandler(this.txtWeight_Validating);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.lblGoal);
            this.panelMain.Controls.Add(this.cmboGoal);
            this.panelMain.Controls.Add(this.lblOnWhat);
            this.panelMain.Controls.Add(this.cmboWhat);
            this.panelMain.Controls.Add(this.lblAnchorPlane);
            this.panelMain.Controls.Add(this.txtAnchorPlane);
            this.panelMain.Controls.Add(this.txtNodeList);
            this.panelMain.Controls.Add(this.lblNodeList);
            this.panelMain.Controls.Add(this.txtWeight);
            this.panelMain.Controls.Add(this.lblWeighting);
            this.panelMain.Controls.Add(this.lblComponent);
            this.panelMain.Controls.Add(this.cmboComponent);
            this.panelMain.Controls.Add(this.lblMshRlt);
            this.panelMain.Controls.Add(this.cmboMshRlt);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // lblGoal
            // 
            resources.ApplyResources(this.lblGoal, "lblGoal");
            this.lblGoal.Name = "lblGoal";
            // 
            // cmboGoal
            // 
            resources.ApplyResources(this.cmboGoal, "cmboGoal");
            this.cmboGoal.FormattingEnabled = true;
            this.cmboGoal.Items.AddRange(new object[] {
            resources.GetString("cmboGoal.Items"),
            resources.GetString("cmboGoal.Items1"),
            resources.GetString("cmboGoal.Items2")});
            this.cmboGoal.Name = "cmboGoal";
            // 
            // lblOnWhat
            // 
            resources.ApplyResources(this.lblOnWhat, "lblOnWhat");
            this.lblOnWhat.Name = "lblOnWhat";
            // 
            // cmboWhat
            // 
            resources.ApplyResources(this.cmboWhat, "cmboWhat");
            this.cmboWhat.FormattingEnabled = true;
            this.cmboWhat.Items.AddRange(new object[] {
            resources.GetString("cmboWhat.Items"),
            resources.GetString("cmboWhat.Items1"),
            resources.GetString("cmboWhat.Items2"),
            resources.GetString("cmboWhat.Items3"),
            resources.GetString("cmboWhat.Items4")});
            this.cmboWhat.Name = "cmboWhat";
            // 
            // lblAnchorPlane
            // 
            resources.ApplyResources(this.lblAnchorPlane, "lblAnchorPlane");
            this.lblAnchorPlane.Name = "lblAnchorPlane";
            // 
            // txtAnchorPlane
            // 
            resources.ApplyResources(this.txtAnchorPlane, "txtAnchorPlane");
            this.txtAnchorPlane.Name = "txtAnchorPlane";
            this.txtAnchorPlane.ReadOnly = true;
            this.txtAnchorPlane.DoubleClick += new System.EventHandler(this.txtAnchorPlane_DoubleClick);
            this.txtAnchorPlane.TextChanged += new System.EventHandler(this.txtAnchorPlane_TextChanged);
            this.txtAnchorPlane.Validating += new System.ComponentModel.CancelEventHandler(this.txtAnchorPlane_Validating);
            // 
            // txtNodeList
            // 
            resources.ApplyResources(this.txtNodeList, "txtNodeList");
            this.txtNodeList.Name = "txtNodeList";
            this.txtNodeList.ReadOnly = true;
            this.txtNodeList.DoubleClick += new System.EventHandler(this.txtNodeList_DoubleClick);
            this.txtNodeList.TextChanged += new System.EventHandler(this.txtNodeList_TextChanged);
            this.txtNodeList.Validating += new System.ComponentModel.CancelEventHandler(this.txtNodeList_Validating);
            // 
            // lblNodeList
            // 
            resources.ApplyResources(this.lblNodeList, "lblNodeList");
            this.lblNodeList.Name = "lblNodeList";
            // 
            // lblWeighting
            // 
            resources.ApplyResources(this.lblWeighting, "lblWeighting");
            this.lblWeighting.Name = "lblWeighting";
            // 
            // lblComponent
            // 
            resources.ApplyResources(this.lblComponent, "lblComponent");
            this.lblComponent.Name = "lblComponent";
            // 
            // cmboComponent
            // 
            this.cmboComponent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboComponent.FormattingEnabled = true;
            this.cmboComponent.Items.AddRange(new object[] {
            resources.GetString("cmboComponent.Items"),
            resources.GetString("cmboComponent.Items1"),
            resources.GetString("cmboComponent.Items2")});
            resources.ApplyResources(this.cmboComponent, "cmboComponent");
            this.cmboComponent.Name = "cmboComponent";
            this.cmboComponent.SelectedIndexChanged += new System.EventHandler(this.cmboComponent_SelectedIndexChanged);
            // 
            // lblMshRlt
            // 
            resources.ApplyResources(this.lblMshRlt, "lblMshRlt");
            this.lblMshRlt.Name = "lblMshRlt";
            // 
            // cmboMshRlt
            // 
            this.cmboMshRlt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboMshRlt.FormattingEnabled = true;
            this.cmboMshRlt.Items.AddRange(new object[] {
            resources.GetString("cmboMshRlt.Items"),
            resources.GetString("cmboMshRlt.Items1"),
            resources.GetString("cmboMshRlt.Items2"),
            resources.GetString("cmboMshRlt.Items3"),
            resources.GetString("cmboMshRlt.Items4")});
            resources.ApplyResources(this.cmboMshRlt, "cmboMshRlt");
            this.cmboMshRlt.Name = "cmboMshRlt";
            this.cmboMshRlt.Validating += new System.ComponentModel.CancelEventHandler(this.cmboMshRlt_Validating);
            this.cmboMshRlt.SelectedIndexChanged += new System.EventHandler(this.cmboMshRlt_SelectedIndexChanged);
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "panelWarpCriteria";

           

            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);


        }

        /// <summary>
        /// Each change handler forwards to OnModifyAlarm only when the block flag is down and a
        /// handler is attached, so edits made by SetData are not reported as user changes.
        /// </summary>
        private void txtWeight_TextChanged(object sender, System.EventArgs e)
        {
            if ((!mDoc.GetBlockAlarm()) && (mDoc.OnModifyAlarm != null))
            {
                mDoc.OnModifyAlarm(this, e);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Opens the anchor plane picker; on OK both the name and its node ids are taken, and on
        /// Cancel both stay unchanged.
        /// </summary>
        private void txtAnchorPlane_DoubleClick(object sender, System.EventArgs e)
        {
            frmAnchorPlaneList dlg = new frmAnchorPlaneList(mDoc);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mAnchorPlaneNodeIds = dlg.GetSelectedAnchorPlaneNodeIds();
                txtAnchorPlane.Text = dlg.GetSelectedAnchorPlaneName();

                // An empty name from the dialog shows the prompt, which GetData stores as an empty
                // name.
                if (txtAnchorPlane.Text.Trim() == "")
                {
                    txtAnchorPlane.Text = mDoc.GetRcStr("Str_DoubleClickOnAnchorPlane");
                }
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            dlg.Dispose();
        }

        /// <summary>
        /// Only warns about a blank list; e.Cancel is left false, so focus can still move on.
        /// </summary>
        private void txtNodeList_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool    onError;
            onError = false;


            if (txtNodeList.Text.Trim() == "")
            {
                onError = true;
            }

            if (onError)
            {
                mDoc.ValueValidationMsgBox(lblNodeList.Text);
            }
        }

        /// <summary>
        /// Same rule as txtWeight_TextChanged; it also fires when a dialog or SetData sets the
        /// text.
        /// </summary>
        private void txtNodeList_TextChanged(object sender, System.EventArgs e)
        {
            if ((!mDoc.GetBlockAlarm()) && (mDoc.OnModifyAlarm != null))
            {
                mDoc.OnModifyAlarm(this, e);
            }
        }

        /// <summary>
        /// Same rule as txtWeight_TextChanged, here for the anchor plane name.
        /// </summary>
        private void txtAnchorPlane_TextChanged(object sender, System.EventArgs e)
        {
            if ((!mDoc.GetBlockAlarm()) && (mDoc.OnModifyAlarm != null))
            {
                mDoc.OnModifyAlarm(this, e);
            }
        }

        /// <summary>
        /// A weight that is no number above 0 is refused.
        /// </summary>
        private void txtWeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps focus in the weight box until CheckWeight accepts the text.
            e.Cancel = !mDoc.CheckWeight(txtWeight.Text, lblWeighting.Text);
        }

        private void txtAnchorPlane_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Same rule as txtWeight_TextChanged, for the component selection.
        /// </summary>
        private void cmboComponent_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if ((!mDoc.GetBlockAlarm()) && (mDoc.OnModifyAlarm != null))
            {
                mDoc.OnModifyAlarm(this, e);
            }
        }

        /// <summary>
        /// Same rule as txtWeight_TextChanged, for the mesh result selection.
        /// </summary>
        private void cmboMshRlt_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if ((!mDoc.GetBlockAlarm()) && (mDoc.OnModifyAlarm != null))
            {
                mDoc.OnModifyAlarm(this, e);
            }
        }

        private void cmboMshRlt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// mNodeListType tells the dialog which kind of list to offer, matching the label and
        /// prompt SetData chose.
        /// </summary>
        private void txtNodeList_DoubleClick(object sender, EventArgs e)
        {
            frmSelListNameList  dlg;
            dlg = new frmSelListNameList(mDoc, mNodeListType);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen list name is kept as text; GetData writes it into node_ids.
                txtNodeList.Text = dlg.GetSelectedListName();
                
                if (txtNodeList.Text.Trim() == "")
                {
                    if (mNodeListType == 0)
                    {
                        txtNodeList.Text = mDoc.GetRcStr("Str_DoubleClickOnCriticalDimension");
                    }
                    else
                    {
                        txtNodeList.Text = mDoc.GetRcStr("Str_DoubleClickOnWarpNodeList");
                    }
                }
            }
            // The modal dialog is disposed here whether it returned OK or not.
            dlg.Dispose();
        }

        /// <summary>
        /// The finally makes sure the base class is disposed even if releasing the components
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DeleteVisualComponents();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
