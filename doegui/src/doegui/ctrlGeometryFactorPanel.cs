/*
 * Edits one geometry factor held in a tcod XML node: a list of layer ids plus a positive delta
 * that is stored as a symmetric min/max range. SetXmlNode must run first; it finds or creates the
 * CFactorData in the shared map, lays out the controls for the factor's delta type and fills the
 * layer names and delta text. The user changes the layers through a layer-list dialog opened by
 * double-clicking the list box, and types the delta into txtMin, which is range-checked when it is
 * validated. UpdateFactorData writes both values back into the same map entry. Layer ids held by
 * the panel are kept registered with mDoc through matching RemoveLyerId/AddLyerId calls.
 */
namespace doegui
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
    using System.Xml;
    using doeXml;

	public class ctrlGeometryFactorPanel : System.Windows.Forms.UserControl
	{
		private CMainDoc mDoc = null;
        private System.Windows.Forms.ToolStripButton btnDeleteFactor;
        private System.Windows.Forms.TextBox txtList;
        private System.Windows.Forms.TextBox txtMin;
        private System.Windows.Forms.ComboBox cmbMinMaxType;
        private System.Windows.Forms.ComboBox cmbSelectionType;

        private System.Xml.XmlNode mXmlNode = null;
		/// <summary>
		/// Layer ids of the current factor, held as doubles and cast to int or uint at each use;
		/// null until a factor with a list is loaded or layers are picked.
		/// </summary>
		private double [] mLyerIds = null;
        /// <summary>
        /// Cleared by txtMin_TextChanged and set at the end of txtMin_Validating, so
        /// UpdateFactorData can tell whether the current delta text still needs checking.
        /// </summary>
        private bool mMin_Validated = false;
        private System.Windows.Forms.Label lblDeltaUnit;
        private Hashtable mFactorDataMap = null;
        /// <summary>
        /// Design-time tops of the layer row and delta row, used to move the controls between the
        /// two layouts and back.
        /// </summary>
        private int mLayerCtrlY = 0;
        private int mDeltaCtrlY = 0;
        private string mCurrentFactorName = null;

		private System.ComponentModel.Container components = null;

		public ctrlGeometryFactorPanel(CMainDoc aDoc)
		{
			mDoc = aDoc;
			InitializeComponent();

            // Captured before SetXmlNode can move any control, so these stay the original row
            // positions.
            mLayerCtrlY = this.txtList.Top;
            mDeltaCtrlY = this.txtMin.Top;

            mMin_Validated = false;
            mLyerIds = null;

            // Prompt shown until a factor with named layers is loaded.
            this.txtList.Text = mDoc.GetRcStr("Str_DoubleClickOnLyerList");
		}

        public void SetXmlNode(System.Xml.XmlNode aNode, string aFactorName, Hashtable aFactorDataMap)
        {
            // Any missing argument leaves the panel unchanged, including its earlier node and
            // factor.
            if (aNode == null || aFactorDataMap == null || (string.IsNullOrEmpty(aFactorName)))
            {
                return;
            }

            mXmlNode = aNode;
            mFactorDataMap = aFactorDataMap;
            mCurrentFactorName = aFactorName;

            XmlNode lTcodNode = null;

            // The tcod element is either the node itself or its first child; in any other case no
            // factor data is found and the method returns below.
            if (mXmlNode.Name == "tcod")
            {
                lTcodNode = mXmlNode;
            }
            else if ((mXmlNode.FirstChild != null) && (mXmlNode.FirstChild.Name == "tcod"))
            {
                lTcodNode = mXmlNode.FirstChild;
            }

            CFactorData lFactorData = null;

            if (lTcodNode != null)
            {
                // An existing entry keeps the user's earlier edits; only an unseen factor is read
                // fresh from the XML.
                if (aFactorDataMap.Contains(aFactorName))
                {
                    lFactorData = (CFactorData)aFactorDataMap[aFactorName];
                }
                else
                {
                    lFactorData = new CFactorData(lTcodNode);
                    lFactorData.ReadFromXml(lTcodNode, null);
                    lFactorData.SetName(aFactorName);
                    // The new entry is stored under GetIdStr(), while UpdateFactorData looks up
                    // mCurrentFactorName, so it finds this entry only when the two strings match.
                    mFactorDataMap.Add(lFactorData.GetIdStr(), lFactorData);
                }
            }

            if (lFactorData == null)
            {
                return;
            }

            int lDeltaType = lFactorData.GetDeltaType();

            try
            {
                // Percentage deltas have no layer selection: the selection combo and layer list
                // are hidden and the delta controls move up into the layer row. Other types
                // restore both rows to their design positions.
                if (lDeltaType == (int)CConstDefine.TCOD_DELTA_TYPE.TCOD_DELTA_TYPE_PERCENTAGE)
                {
                    cmbSelectionType.Visible = false;
                    txtList.Visible = false;
                    txtMin.Top = mLayerCtrlY;
                    lblDeltaUnit.Top = mLayerCtrlY;
                    cmbMinMaxType.Top = mLayerCtrlY;
                }
                else
                {
                    cmbSelectionType.Visible = true;
                    txtList.Visible = true;
                    txtMin.Top = mDeltaCtrlY;
                    lblDeltaUnit.Top = mDeltaCtrlY;
                    cmbMinMaxType.Top = mDeltaCtrlY;
                    cmbSelectionType.Top = mLayerCtrlY;
                    txtList.Top = mLayerCtrlY;
                }

                mLyerIds = lFactorData.GetEntList();

                // Layer names and delta text are refreshed only for delta types from 0 through the
                // percentage value; for any other type they keep what they showed before.
                if (lDeltaType >= 0 && lDeltaType <= (int)CConstDefine.TCOD_DELTA_TYPE.TCOD_DELTA_TYPE_PERCENTAGE)
                {
                    if (mLyerIds != null)
                    {
                        // Each id is removed from mDoc and then added back, the same pairing
                        // txtList_DoubleClick uses around its dialog.
                        for (int lStep = 0; lStep < mLyerIds.Length; lStep++)
                        {
                            mDoc.RemoveLyerId((int)mLyerIds[lStep]);
                        }
                    }

                    txtList.Text = "";
                    if (mLyerIds != null)
                    {
                        for (int lStep = 0; lStep < mLyerIds.Length; lStep++)
                        {
                            mDoc.AddLyerId((int)mLyerIds[lStep]);
                        }
                        // Ids whose layer cannot be found or has no name are skipped. For layers
                        // named A and B the text becomes "A" "B" with a trailing space.
                        for (int lStep = 0; lStep < mLyerIds.Length; lStep++)
                        {
                            IntPtr lLyerPtr = CDoeUtils.doeFindLyer((uint)mLyerIds[lStep]);
                            if (lLyerPtr == IntPtr.Zero)
                            {
                                continue;
                            }
                            string lLyerName = CDoeUtils.doeGetLyerName(lLyerPtr);
                            if (lLyerName == null)
                            {
                                continue;
                            }
                            if (lLyerName != null)
                            {
                                txtList.Text = txtList.Text + "\"" + lLyerName + "\"" + " ";
                            }
                        }
                    }
                    // If no id resolved to a name, the prompt is shown again.
                    if (txtList.Text == "")
                    {
                        txtList.Text = mDoc.GetRcStr("Str_DoubleClickOnLyerList");
                    }

                    // A zero minimum shows the default 10, and a negative one shows its magnitude:
                    // a stored min of -2.5 appears as 2.5, matching the -delta/+delta pair that
                    // UpdateFactorData writes.
                    double lDelta = lFactorData.GetMin();
                    if (lDelta == 0)
                    {
                        lDelta = 10;
                    }
                    if (lDelta < 0)
                    {
                        lDelta = -lDelta;
                    }
                    txtMin.Text = CDoeUtils.SynRltValueToStr(lDelta);
                }
            }
            catch (System.Xml.XmlException xmle)
            {
                System.Windows.Forms.MessageBox.Show(xmle.Message);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public CFactorData UpdateFactorData()
        {
            if (mFactorDataMap == null)
            {
                return null; 
            }

            // Typed text that has not yet been validated is checked here, because a change may not
            // have lost focus yet. An invalid value is replaced by 0.5 before it is read below.
            if (!mMin_Validated)
            {
                this.txtMin_Validating(null, null);
            }


            CFactorData lReturn = null;

            CFactorData lFactorData = null;

            if (mFactorDataMap.Contains(mCurrentFactorName))
            {
                lFactorData = (CFactorData)mFactorDataMap[mCurrentFactorName];

                if (lFactorData != null)
                {
                    // The one delta becomes a symmetric range: a delta of 3 stores min -3 and max
                    // 3.
                    double lDelta = CDoeUtils.StringToDouble(this.txtMin.Text);
                    lFactorData.SetMin(-lDelta);
                    lFactorData.SetMax(lDelta);
                    // The current layer selection is stored as is, which may be null when no
                    // layers were chosen.
                    lFactorData.SetEntList(mLyerIds);
                    lReturn = lFactorData;
                }
            }

            return lReturn;
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlGeometryFactorPanel));
            this.btnDeleteFactor = new System.Windows.Forms.ToolStripButton();
            this.lblDeltaUnit = new System.Windows.Forms.Label();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.cmbSelectionType = new System.Windows.Forms.ComboBox();
            this.cmbMinMaxType = new System.Windows.Forms.ComboBox();
            this.txtList = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnDeleteFactor
            // 
            this.btnDeleteFactor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnDeleteFactor, "btnDeleteFactor");
            this.btnDeleteFactor.Name = "btnDeleteFactor";
            // 
            // lblDeltaUnit
            // 
            resources.ApplyResources(this.lblDeltaUnit, "lblDeltaUnit");
            this.lblDeltaUnit.Name = "lblDeltaUnit";
            // 
            // txtMin
            // 
            resources.ApplyResources(this.txtMin, "txtMin");
            this.txtMin.Name = "txtMin";
            this.txtMin.TextChanged += new System.EventHandler(this.txtMin_TextChanged);
            this.txtMin.Validating += new System.ComponentModel.CancelEventHandler(this.txtMin_Validating);
            // 
            // cmbSelectionType
            // 
            resources.ApplyResources(this.cmbSelectionType, "cmbSelectionType");
            this.cmbSelectionType.FormattingEnabled = true;
            this.cmbSelectionType.Items.AddRange(new object[] {
            resources.GetString("cmbSelectionType.Items"),
            resources.GetString("cmbSelectionType.Items1"),
            resources.GetString("cmbSelectionType.Items2"),
            resources.GetString("cmbSelectionType.Items3")});
            this.cmbSelectionType.Name = "cmbSelectionType";
            // 
            // cmbMinMaxType
            // 
            resources.ApplyResources(this.cmbMinMaxType, "cmbMinMaxType");
            this.cmbMinMaxType.FormattingEnabled = true;
            this.cmbMinMaxType.Items.AddRange(new object[] {
            resources.GetString("cmbMinMaxType.Items"),
            resources.GetString("cmbMinMaxType.Items1")});
            this.cmbMinMaxType.Name = "cmbMinMaxType";
            // 
            // txtList
            // 
            resources.ApplyResources(this.txtList, "txtList");
            this.txtList.Name = "txtList";
            this.txtList.ReadOnly = true;
            this.txtList.DoubleClick += new System.EventHandler(this.txtList_DoubleClick);
            this.txtList.TextChanged += new System.EventHandler(this.txtList_TextChanged);
            this.txtList.Validating += new System.ComponentModel.CancelEventHandler(this.txtList_Validating);
            // 
            // ctrlGeometryFactorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtList);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.cmbMinMaxType);
            this.Controls.Add(this.cmbSelectionType);
            this.Controls.Add(this.lblDeltaUnit);
            this.Name = "ctrlGeometryFactorPanel";
            this.Load += new System.EventHandler(this.ctrlGeometryFactorPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        private void ctrlGeometryFactorPanel_Load(object sender, System.EventArgs e)
        {
            // Index 1 is selected in both combos on load; their item texts come from the
            // resources.
            this.cmbSelectionType.SelectedIndex = 1;
            this.cmbMinMaxType.SelectedIndex = 1;
        }

        private void tabPage1_Resize(object sender, System.EventArgs e)
        {
            // Keeps a 10-pixel margin between the layer list and the panel's right edge.
            txtList.Width = this.Width - 10;
            txtList.Refresh();
        }

        private void txtList_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An empty or missing layer list only raises a message; the event is not cancelled, so
            // focus may still move on.
            bool lIsValid = (mLyerIds != null && mLyerIds.Length > 0);

            if (!lIsValid)
            {
                mDoc.ValueValidationMsgBox(mDoc.GetRcStr("Str_LayerList"));
            }
        }

        private void txtMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool lIsValid = false;

            // The delta is valid only if it is non-blank, parses as a number, is greater than zero
            // and, when the factor's unit can be resolved, lies within mDoc's range after
            // conversion to SI.
            if (this.txtMin.Text.Trim() == "")
            {
                lIsValid = false;
            }
            else
            {   
                lIsValid = true;

                double lMinNew = 0;
                try
                {
                    lMinNew = CDoeUtils.StringToDouble(this.txtMin.Text);
                }
                catch (Exception)
                {
                    lIsValid = false;
                }

                if (lIsValid)
                {
                    lIsValid = (lMinNew <= 0) ? false : true;                    
                }

                if (lIsValid)
                {
                    // The tcod node is the stored node itself or its tcod child, the same choice
                    // SetXmlNode makes.
                    System.Xml.XmlNode lTcodNode = mXmlNode;
                    if (lTcodNode != null && lTcodNode.Name != "tcod")
                    {
                        lTcodNode = CDoeUtils.GetChildNode(this.mXmlNode, "tcod");
                    }

                    if (lTcodNode != null)
                    {
                        string lXmlNodeAttrTcodId = CDoeUtils.GetAttribute(lTcodNode, "tcodid");

                        if (lXmlNodeAttrTcodId != null)
                        {
                            int lTcodId = Convert.ToInt32(lXmlNodeAttrTcodId);

                            // The range check needs a positive tcodid and a known unit name.
                            // Without them any positive number is accepted.
                            if (lTcodId > 0)
                            {
                                 String lUnitName = CDoeUtils.doeGetTcodUnitName(lTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN);

                                 if (lUnitName != null)
                                 {
                                     double lMinSI = CDoeUtils.doeConvertValueCurrentToSI(lMinNew, lUnitName);

                                     lIsValid = mDoc.CheckTcodValueRange(lTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN, lMinSI);
                                 }
                            }
                        }

                    }
                }
            }

            if (!lIsValid)
            {
                // Invalid input is replaced by 0.5 rather than cancelling the event. Setting this
                // text fires txtMin_TextChanged, which may clear mMin_Validated.
                this.txtMin.Text = "0.5";
                mDoc.ValueValidationMsgBox(mDoc.GetRcStr("Str_DeltaValue"));
            }

            // Set last so the flag ends true even after the 0.5 reset above cleared it.
            mMin_Validated = true;
        }

        private void txtMin_TextChanged(object sender, System.EventArgs e)
        {
            // While mDoc blocks alarms, text changes neither notify listeners nor clear
            // mMin_Validated.
            if (!mDoc.GetBlockAlarm())
            {
                if (this.mDoc.OnModifyAlarm != null)
                {
                    mDoc.OnModifyAlarm(this, e);
                }

                mMin_Validated = false;
            }
        }

        private void txtList_TextChanged(object sender, System.EventArgs e)
        {
            if (!mDoc.GetBlockAlarm())
            {
                if (this.mDoc.OnModifyAlarm != null)
                {
                    mDoc.OnModifyAlarm(this, e);
                }
            }
        }

        private void txtList_DoubleClick(object sender, System.EventArgs e)
        {
            // The current ids are released from mDoc before the dialog opens. On OK the new
            // selection is added, and on cancel these same ids are added back.
            if (mLyerIds != null && mLyerIds.Length > 0)
            {
                for (int lLoop = 0; lLoop < mLyerIds.Length; lLoop++)
                {
                    mDoc.RemoveLyerId((int)mLyerIds[lLoop]);
                }
            }

            frmLayerList lFrmLayerList = new frmLayerList(mDoc);

            if (lFrmLayerList.ShowDialog() == DialogResult.OK)
            {
                mLyerIds = lFrmLayerList.GetSelectedLayerList();

                if (mLyerIds != null)
                {
                    for (int lStep = 0; lStep < mLyerIds.Length; lStep++)
                    {
                        mDoc.AddLyerId((int)mLyerIds[lStep]);
                    }

                    // The list text is rebuilt from layer names in the same way as in SetXmlNode.
                    // An empty result here leaves the box blank rather than showing the prompt.
                    this.txtList.Text = "";
                    for (int lStep = 0; lStep < mLyerIds.Length; lStep++)
                    {
                        IntPtr lLyerPtr = CDoeUtils.doeFindLyer((uint)mLyerIds[lStep]);
                        if (lLyerPtr == IntPtr.Zero)
                        {
                            continue;
                        }
                        string lLyerName = CDoeUtils.doeGetLyerName(lLyerPtr);
                        if (lLyerName == null)
                        {
                            continue;
                        }
                        if (lLyerName != null)
                        {
                            this.txtList.Text = this.txtList.Text + "\"" + lLyerName + "\"" + " ";
                        }
                    }
                }

                if (!mDoc.GetBlockAlarm())
                {
                    if (this.mDoc.OnModifyAlarm != null)
                    {
                        // The factor data is updated before listeners are notified, so they see
                        // the new layer list; this happens only when a modify handler is attached.
                        this.UpdateFactorData();

                        mDoc.OnModifyAlarm(this, e);
                    }
                }
            }
            else
            {
                if (mLyerIds != null && mLyerIds.Length > 0)
                {
                    for (int lLoop = 0; lLoop < mLyerIds.Length; lLoop++)
                    {
                        mDoc.AddLyerId((int)mLyerIds[lLoop]);
                    }
                }
            }
            lFrmLayerList.Dispose();

            return;
        }

        private void toolStrip1_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // The panel hides itself first and then raises the factor-tab event, followed by
            // mDoc's modify alarm unless alarms are blocked.
            this.Visible = false;

            if (OnFactorTabModifyAlarm != null)
            {
                OnFactorTabModifyAlarm(this, e);
            }

            if (!mDoc.GetBlockAlarm())
            {
                if (this.mDoc.OnModifyAlarm != null)
                {
                    mDoc.OnModifyAlarm(this, e);
                }
            }
        }

        /// <summary>
        /// Raised with the panel as sender when a tool strip item is clicked.
        /// </summary>
        public OnModifyEventHandler OnFactorTabModifyAlarm = null;

        private void txtFactorName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool lIsValid = true;

            // Only a blank txtMin fails this check; it reports the delta message without
            // cancelling the event.
            if (this.txtMin.Text.Trim() == "")
            {
                lIsValid = false;
            }

            if (!lIsValid)
            {
                mDoc.ValueValidationMsgBox(mDoc.GetRcStr("Str_DeltaValue"));
            }
        }

        private void txtFactorName_TextChanged(object sender, System.EventArgs e)
        {
            if (!mDoc.GetBlockAlarm())
            {
                if (this.mDoc.OnModifyAlarm != null)
                {
                    mDoc.OnModifyAlarm(this, e);
                }
            }
        }
	}
}
