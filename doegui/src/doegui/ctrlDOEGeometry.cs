/*
 * Hosts a single ctrlGeometryFactorPanel that fills this control and passes its calls through.
 * SetXmlNode hands the node, factor name and shared factor map on to the panel. UpdateFactorData
 * returns whatever the panel writes back, so edits reach the factor data when a caller asks for
 * them or when focus leaves this control.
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

	public class ctrlDOEGeometry : System.Windows.Forms.UserControl
	{
        CMainDoc mDoc = null;

        private XmlNode mXmlNode = null;

		ctrlGeometryFactorPanel mThicknessPanel = null;

		private System.ComponentModel.Container components = null;

		public ctrlDOEGeometry(CMainDoc aDoc)
		{
			mDoc = aDoc;

			InitializeComponent();
			
			mThicknessPanel = new ctrlGeometryFactorPanel(mDoc);
			// Dock Fill makes the panel follow this control's size, so the location and size set
			// below are only starting values.
			mThicknessPanel.Dock = DockStyle.Fill;
			mThicknessPanel.Location = new System.Drawing.Point(0, 0);
			mThicknessPanel.Name = "mThicknessPanel";
			mThicknessPanel.Size = new System.Drawing.Size(304, 76);
			mThicknessPanel.TabIndex = 0;
			this.Controls.Add(mThicknessPanel);
		}


        public void SetXmlNode(XmlNode aNode, string aFactorName, Hashtable aFactorDataMap)
        {
            this.mXmlNode = aNode;
            mThicknessPanel.SetXmlNode(aNode, aFactorName, aFactorDataMap);
        }


        public CFactorData UpdateFactorData()
        {
            // Null only if the panel was never built. Otherwise this returns the panel's result,
            // which is itself null when the panel has no factor map or finds no entry for its
            // factor name.
            return (mThicknessPanel == null) ? null : mThicknessPanel.UpdateFactorData();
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
			this.SuspendLayout();
			// 
			// ctrlDOEGeometry
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ctrlDOEGeometry";
			this.Size = new System.Drawing.Size(362, 218);
			this.Load += new System.EventHandler(this.ctrlDOEGeometry_Load);
			this.Leave += new System.EventHandler(this.ctrlDOEGeometry_Leave);
			this.ResumeLayout(false);

		}
		#endregion

        private void flowCtrlList_SizeChanged(object sender, System.EventArgs e)
        {

        }

		private void ctrlDOEGeometry_Load(object sender, System.EventArgs e)
		{
		
		}

		private void ctrlDOEGeometry_Leave(object sender, System.EventArgs e)
		{
			// Leaving the control commits the panel's edits. The result is ignored because the
			// panel changes the CFactorData object held in the shared map in place.
			UpdateFactorData();
		}
	}
}
