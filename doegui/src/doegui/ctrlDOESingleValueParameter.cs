/*
 * A user control that edits the min and max bounds of one design factor around a fixed, read-only
 * mid value. SetXmlNode reads the mid value and unit from an XML node, looks up or creates the
 * factor's CFactorData in a caller-supplied hashtable keyed by id string, and shows min and max
 * converted from SI into the current unit. When focus leaves the control, UpdateFactorData re-runs
 * both validators, converts the typed bounds back to SI and writes them into that same map entry.
 * Edits to min or max raise the document's modify alarm unless alarms are blocked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.VisualStyles;
using doeXml;

namespace doegui
{
	public class ctrlDOESingleValueParameter : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblMid;
		private System.Windows.Forms.TextBox txtMid;
		private System.Windows.Forms.Label lblUnitMin;
		private System.Windows.Forms.Label lblUnitMid;
		private System.Windows.Forms.TextBox txtMax;
		private System.Windows.Forms.Label lblUnitMax;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.Label lblMin;
		private System.Windows.Forms.TextBox txtMin;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ctrlDOESingleValueParameter(CMainDoc aDoc)
		{
			mDoc = aDoc;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Owning document; it supplies the XML data used to read new factors, the range checks,
		/// the validation message box and the modify alarm.
		/// </summary>
		private CMainDoc mDoc;
		private XmlNode mXmlNode;
		/// <summary>
		/// Map from factor id string to CFactorData, shared with the caller; SetXmlNode may add to
		/// it and UpdateFactorData changes its entries in place, so the caller sees the edits.
		/// </summary>
		private Hashtable mFactorDataMap;

		public XmlNode 		GetXmlNode()					{return mXmlNode;}

		/// <summary>
		/// Returns the changed map entry, or null when no node or map is bound, the tcod node
		/// cannot be read, or its id is not in the map.
		/// </summary>
		public CFactorData 	UpdateFactorData() {
			// Update factor data from dialog
			if(mFactorDataMap == null || mXmlNode == null) return null;

			CFactorData factorData = null;
			XmlNode tcodNode = null;
			// The tcod element is either the bound node itself or its first child; in any other
			// case tcodNode stays null.
			if(mXmlNode.Name=="tcod") {
				tcodNode = mXmlNode;
			} else if(mXmlNode.FirstChild != null &&
				mXmlNode.FirstChild.Name == "tcod") {
				tcodNode = mXmlNode.FirstChild;
			}

			CFactorData holderFactorData = new CFactorData(tcodNode);
			if(holderFactorData.ReadFromXml(tcodNode, null)) {
				if(mFactorDataMap.Contains(holderFactorData.GetIdStr())) {
					factorData = (CFactorData)mFactorDataMap[holderFactorData.GetIdStr()];
					if(factorData != null) {
						// The validators are called directly so that empty or unparsable text is
						// replaced by "0.0" and reported before it is parsed here; they do not use
						// sender or e.
						txtMin_Validating(null, null);
						double min = CDoeUtils.StringToDouble(txtMin.Text);
						txtMax_Validating(null, null);
						double max = CDoeUtils.StringToDouble(txtMax.Text);
						string unit = CDoeUtils.doeGetTcodUnitName(
							factorData.GetTcodId(),
							factorData.GetCmptIndex());
						// The boxes hold values in the displayed unit; converting back to SI keeps
						// the stored bounds in the unit SetXmlNode converted from.
						if(unit != null) {
							min = CDoeUtils.doeConvertValueCurrentToSI(min, unit);
							max = CDoeUtils.doeConvertValueCurrentToSI(max, unit);
						}
						factorData.SetMin(min);
						factorData.SetMax(max);
						return factorData;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Binds the control to a node and the shared factor map and fills the text boxes; a null
		/// node or map leaves the boxes unchanged.
		/// </summary>
		public void SetXmlNode(XmlNode aNode, Hashtable aFactorDataMap) {
			mXmlNode = aNode;
			mFactorDataMap = aFactorDataMap;

			if(mXmlNode == null || mFactorDataMap == null) return;

			XmlNode tcodNode = null;
			if(mXmlNode.Name=="tcod") {
				tcodNode = mXmlNode;
			} else if(mXmlNode.FirstChild != null &&
				mXmlNode.FirstChild.Name == "tcod") {
				tcodNode = mXmlNode.FirstChild;
			}

			string unit = null;

			if(tcodNode != null) {
				// The unit label comes from the "unit" attribute of the tcod node's first child; a
				// missing or empty attribute clears all three labels.
				unit = CDoeUtils.GetAttribute(tcodNode.FirstChild, "unit");
				if(unit != null && unit.Length > 0) {
					lblUnitMid.Text = "["+unit+"]";
					lblUnitMin.Text = "["+unit+"]";
					lblUnitMax.Text = "["+unit+"]";
				} else {
					lblUnitMid.Text = "";
					lblUnitMin.Text = "";
					lblUnitMax.Text = "";
				}

				XmlNode valueNode = mXmlNode.FirstChild;				

				// The mid value is the text of the bound node's first child's first child.
				double mid = CDoeUtils.StringToDouble(valueNode.FirstChild.Value);
				CFactorData holderFactorData = new CFactorData(tcodNode);
				string tcodunit = null;

				if(holderFactorData.ReadFromXml(tcodNode, null)) {

					CFactorData factorData = null;
					// A factor already in the map is reused, so earlier edits survive rebinding;
					// otherwise a new one is read with the document's XML data and added only if
					// that read succeeds.
					if(mFactorDataMap.Contains(holderFactorData.GetIdStr())) {
						factorData = (CFactorData)mFactorDataMap[holderFactorData.GetIdStr()];
					} else {
						factorData = new CFactorData(tcodNode);
						if(factorData.ReadFromXml(mXmlNode, mDoc.GetXmlDoeDat())) {
							mFactorDataMap.Add(factorData.GetIdStr(), factorData);
						}
					}

					double min = factorData.GetMin();
					double max = factorData.GetMax();

					tcodunit = CDoeUtils.doeGetTcodUnitName(
						factorData.GetTcodId(),
						factorData.GetCmptIndex());

					// Without a unit name, min, max and mid are shown as stored, with no
					// conversion.
					if(tcodunit != null) {
						min = CDoeUtils.doeConvertValueSIToCurrent(min, tcodunit);
						max = CDoeUtils.doeConvertValueSIToCurrent(max, tcodunit);

						mid = CDoeUtils.doeConvertValueSIToCurrent(mid, tcodunit);
					}
					txtMin.Text = CDoeUtils.SynRltValueToStr(min);
					txtMax.Text = CDoeUtils.SynRltValueToStr(max);
				}

				// Mid is shown even when the tcod read fails, in which case min and max keep their
				// previous text.
				txtMid.Text = CDoeUtils.SynRltValueToStr(mid);
			}
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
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
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOESingleValueParameter));
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblMid = new System.Windows.Forms.Label();
			this.txtMid = new System.Windows.Forms.TextBox();
			this.lblUnitMin = new System.Windows.Forms.Label();
			this.lblUnitMid = new System.Windows.Forms.Label();
			this.txtMax = new System.Windows.Forms.TextBox();
			this.lblUnitMax = new System.Windows.Forms.Label();
			this.lblMax = new System.Windows.Forms.Label();
			this.lblMin = new System.Windows.Forms.Label();
			this.txtMin = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblMid);
			this.panel1.Controls.Add(this.txtMid);
			this.panel1.Controls.Add(this.lblUnitMin);
			this.panel1.Controls.Add(this.lblUnitMid);
			this.panel1.Controls.Add(this.txtMax);
			this.panel1.Controls.Add(this.lblUnitMax);
			this.panel1.Controls.Add(this.lblMax);
			this.panel1.Controls.Add(this.lblMin);
			this.panel1.Controls.Add(this.txtMin);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// lblMid
			// 
			resources.ApplyResources(this.lblMid, "lblMid");
			this.lblMid.Name = "lblMid";
			// 
			// txtMid
			// 
			resources.ApplyResources(this.txtMid, "txtMid");
			this.txtMid.Name = "txtMid";
			this.txtMid.ReadOnly = true;
			// 
			// lblUnitMin
			// 
			resources.ApplyResources(this.lblUnitMin, "lblUnitMin");
			this.lblUnitMin.Name = "lblUnitMin";
			// 
			// lblUnitMid
			// 
			resources.ApplyResources(this.lblUnitMid, "lblUnitMid");
			this.lblUnitMid.Name = "lblUnitMid";
			// 
			// txtMax
			// 
			resources.ApplyResources(this.txtMax, "txtMax");
			this.txtMax.Name = "txtMax";
			this.txtMax.TextChanged += new System.EventHandler(this.txtMax_TextChanged);
			this.txtMax.Validating += new System.ComponentModel.CancelEventHandler(this.txtMax_Validating);
			// 
			// lblUnitMax
			// 
			resources.ApplyResources(this.lblUnitMax, "lblUnitMax");
			this.lblUnitMax.Name = "lblUnitMax";
			// 
			// lblMax
			// 
			resources.ApplyResources(this.lblMax, "lblMax");
			this.lblMax.Name = "lblMax";
			// 
			// lblMin
			// 
			resources.ApplyResources(this.lblMin, "lblMin");
			this.lblMin.Name = "lblMin";
			// 
			// txtMin
			// 
			resources.ApplyResources(this.txtMin, "txtMin");
			this.txtMin.Name = "txtMin";
			this.txtMin.TextChanged += new System.EventHandler(this.txtMin_TextChanged);
			this.txtMin.Validating += new System.ComponentModel.CancelEventHandler(this.txtMin_Validating);
			// 
			// ctrlDOESingleValueParameter
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "ctrlDOESingleValueParameter";
			this.Leave += new System.EventHandler(this.ctrlSingleValueParameter_Leave);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Leaving the control commits the edits to the factor map; the returned factor is
		/// discarded.
		/// </summary>
		private void ctrlSingleValueParameter_Leave(object sender, System.EventArgs e)
		{
			UpdateFactorData();
		}

		/// <summary>
		/// Min passes only if it parses, is strictly below mid, and, when a tcod id and unit are
		/// found, its SI value passes the document's range check. For example, with mid 5 a min of
		/// 5 fails.
		/// </summary>
		private void txtMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool bOK = false;
			// Empty or whitespace-only input always fails and, like text that fails to parse, is
			// replaced with "0.0".
			if(txtMin.Text.Trim() == "") {
				txtMin.Text = "0.0";
				bOK = false;
			} else {
				bOK = true;

				double mid = CDoeUtils.StringToDouble(txtMid.Text);

				double fV = 0.0;
    			try {
    				fV = CDoeUtils.StringToDouble(txtMin.Text);
				} catch(Exception) {
					txtMin.Text = "0.0";
					bOK = false;
				}

				if(bOK) {
					bOK = fV < mid;
				}

				XmlNode tcodNode = null;
				int iTcodId;
				string szUnit=null;
				if(bOK) {
					tcodNode = mXmlNode;
					if(tcodNode != null && tcodNode.Name != "tcod") tcodNode = CDoeUtils.GetChildNode(mXmlNode, "tcod");
					if(tcodNode != null) {
						string tcodId = CDoeUtils.GetAttribute(tcodNode, "tcodid");
						if(tcodId != null) {
							// Convert.ToInt32 throws on a non-numeric tcodid attribute; ids of
							// zero or below skip the range check and leave the value accepted.
							iTcodId = Convert.ToInt32(tcodId);
							if(iTcodId > 0) {
								szUnit = CDoeUtils.doeGetTcodUnitName(iTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN);
								if(szUnit != null) {
									double value = CDoeUtils.doeConvertValueCurrentToSI(fV, szUnit);

									bOK = mDoc.CheckTcodValueRange(iTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN, value);
								}
							}
						}
					}
				}	
			}
			// Failure is reported by a message that names the field through its label text.
			if(!bOK) {
				// Show an error message
				mDoc.ValueValidationMsgBox(lblMin.Text);
			}
		}

		/// <summary>
		/// Same steps as txtMin_Validating, except max must be strictly above mid; with mid 5, a
		/// max of 5.1 passes this step.
		/// </summary>
		private void txtMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool bOK = false;
			if(txtMax.Text.Trim() == "") {
				txtMax.Text = "0.0";
				bOK = false;
			} else {
				bOK = true;

				double mid = CDoeUtils.StringToDouble(txtMid.Text);

				double fV = 0.0;
    			try {
    				fV = CDoeUtils.StringToDouble(txtMax.Text);
				} catch(Exception) {
					txtMax.Text = "0.0";
					bOK = false;
				}

				if(bOK) {
					bOK = fV > mid;
				}

				XmlNode tcodNode = null;
				int iTcodId;
				string szUnit=null;
				if(bOK) {
					tcodNode = mXmlNode;
					if(tcodNode != null && tcodNode.Name != "tcod") tcodNode = CDoeUtils.GetChildNode(mXmlNode, "tcod");
					if(tcodNode != null) {
						string tcodId = CDoeUtils.GetAttribute(tcodNode, "tcodid");
						if(tcodId != null) {
							iTcodId = Convert.ToInt32(tcodId);
							if(iTcodId > 0) {
								szUnit = CDoeUtils.doeGetTcodUnitName(iTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN);
								if(szUnit != null) {
									double value = CDoeUtils.doeConvertValueCurrentToSI(fV, szUnit);

									bOK = mDoc.CheckTcodValueRange(iTcodId, (int)CConstDefine.TCOD_UNIT_INDEX.TCOD_MIN, value);
								}
							}
						}
					}
				}	
			}
			if(!bOK) {
				// Show an error message
				mDoc.ValueValidationMsgBox(lblMax.Text);
			}
		}

		/// <summary>
		/// Notifies listeners of an edit only when the document is not blocking alarms and a
		/// handler is attached.
		/// </summary>
		private void txtMin_TextChanged(object sender, System.EventArgs e)
		{
			if(!mDoc.GetBlockAlarm()) {
				if(mDoc.OnModifyAlarm != null) {
					mDoc.OnModifyAlarm(this, e);
				}
			}
		}

		/// <summary>
		/// Same notification as txtMin_TextChanged, for the max box.
		/// </summary>
		private void txtMax_TextChanged(object sender, System.EventArgs e)
		{
			if(!mDoc.GetBlockAlarm()) {
				if(mDoc.OnModifyAlarm != null) {
					mDoc.OnModifyAlarm(this, e);
				}
			}
		}


	}
}
