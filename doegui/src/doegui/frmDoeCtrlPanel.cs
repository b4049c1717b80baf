/*
 * A dialog that hosts a dlgDoeCtrlPanel together with Plot Properties, Help and Close buttons. The
 * constructor builds the panel after InitializeComponent and docks it to fill panelMain. Callers
 * then push rows into the panel through AddRow. Plot Properties reports back to the owner through
 * the mCB callback. On Load, the Plot Properties button is shown or hidden according to the
 * panel's plot type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace doegui
{
	/// <summary>
	/// aCode names the action that was requested. Code 1, for Plot Properties, is the only one
	/// raised here.
	/// </summary>
	public delegate void frmDoeCtrlPanelCallback(object sender, int aCode);

	public class frmDoeCtrlPanel : System.Windows.Forms.Form
	{
        System.Windows.Forms.Button btnHelp;
        /// <summary>
        /// mCB is invoked with code 1 when Plot Properties is clicked. It is left unset here, so
        /// the owner must assign it.
        /// </summary>
        public frmDoeCtrlPanelCallback mCB;
        #region Windows Form Designer generated code

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel panelMain;
        /// <summary>
        /// This field is public, so the owner can reach the embedded panel directly as well as
        /// through AddRow.
        /// </summary>
        public dlgDoeCtrlPanel mDlgDoeCtrlPanel;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Button btnPlotProperties;

        /// <summary>
        /// InitializeComponent never assigns this field, so Dispose finds it null and skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public frmDoeCtrlPanel()
		{
            // needDispose stays true until construction finishes, so a throw part way through
            // disposes the half-built form.
            bool needDispose = true;
            try
            {
                InitializeComponent();

                // The panel content is created here rather than in InitializeComponent and docked
                // to fill panelMain.
                mDlgDoeCtrlPanel = new dlgDoeCtrlPanel();
                // The panel is added to panelMain before Dock is set. Fill then sizes it to
                // panelMain, so the Location and Size below are replaced at layout time.
                panelMain.Controls.Add(mDlgDoeCtrlPanel);
                mDlgDoeCtrlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                mDlgDoeCtrlPanel.Location = new System.Drawing.Point(0, 0);
                mDlgDoeCtrlPanel.Name = "mDlgDoeCtrlPanel";
                mDlgDoeCtrlPanel.Size = new System.Drawing.Size(420, 311);
                mDlgDoeCtrlPanel.TabIndex = 0;

                // These ResumeLayout calls follow the ones already made at the end of
                // InitializeComponent.
                panelBottom.ResumeLayout(false);
                panelMain.ResumeLayout(false);
                this.ResumeLayout(false);
                needDispose = false;
            }
            finally
            {
                if (needDispose)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Forwards the row unchanged to the embedded panel.
        /// </summary>
        public void AddRow(System.ValueType aRowData)
        {
            // This relies on the constructor having finished, because mDlgDoeCtrlPanel is created
            // there.
            mDlgDoeCtrlPanel.AddRow(aRowData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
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
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDoeCtrlPanel));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btnPlotProperties = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelBottom.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnPlotProperties);
            this.panelBottom.Controls.Add(this.panel1);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // btnPlotProperties
            // 
            resources.ApplyResources(this.btnPlotProperties, "btnPlotProperties");
            this.btnPlotProperties.Name = "btnPlotProperties";
            this.btnPlotProperties.UseVisualStyleBackColor = true;
            this.btnPlotProperties.Click += new System.EventHandler(this.btnPlotProperties_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnHelp);
            this.panel1.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // frmDoeCtrlPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDoeCtrlPanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmDoeCtrlPanel_Load);
            this.panelBottom.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void btnPlotProperties_Click(object sender, System.EventArgs e)
        {
            // With no callback assigned, clicking Plot Properties does nothing.
            if (mCB != null)
            {
                mCB(this, 1);
            }
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // This dialog always opens help topic 6, whichever part of the panel is in use.
            CDoeUtils.OnNewDoeHelp(6);
        }

        private void frmDoeCtrlPanel_Load(object sender, System.EventArgs e)
        {
            // Plot Properties is shown only when the plot type is not 0.
            btnPlotProperties.Visible = (mDlgDoeCtrlPanel.GetPlotType() != 0);
        }
	}
}
