/*
 * A four-page wizard dialog that edits the DOE setup held in the shared CMainDoc, with one control
 * each for the method, variables, criteria and options pages. The constructor builds those
 * controls on the document and records the starting page and initial item. Load then fills the
 * controls through LoadXml, selects the starting page, chains Module1.OnBuilderModified onto the
 * document's OnModifyAlarm and runs OnModified once. OnModified marks the variables, criteria and
 * options tabs with a tick or cross and shows the run count. Finish saves every control and
 * records, for GetModifyMiddleValues, whether middle values are to be modified.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace doegui
{
    public partial class frmDOEBuilder : System.Windows.Forms.Form
    {
        /// <summary>
        /// The constructor only records aActivePageIndex and aIniSelItem. The first picks the tab
        /// shown on Load and the second is passed to the criteria and variables controls in
        /// LoadXml.
        /// </summary>
        public frmDOEBuilder(CMainDoc aDoc, int aActivePageIndex, int aIniSelItem)
        {
            // needDispose stays true until every step below has run, so if InitializeComponent or
            // a child control constructor throws, the half-built form is disposed in the finally
            // block.
            bool needDispose = true;
            try
            {
                // mDoc must be set before the child controls below are created, since each one is
                // built on this document.
                mDoc = aDoc;

                InitializeComponent();

                //
                // mCtrlMethod
                //
                mCtrlMethod = new ctrlDOEMethod(mDoc);
                // With Dock set to Fill, the page sizes the control at layout time, so the
                // Location and Size set on the next lines are replaced.
                mCtrlMethod.Dock = System.Windows.Forms.DockStyle.Fill;
                mCtrlMethod.Location = new System.Drawing.Point(267, 151);
                mCtrlMethod.Name = "mCtrlMethod";
                mCtrlMethod.Size = new System.Drawing.Size(200, 100);
                mCtrlMethod.TabIndex = 0;
                this.pageMethod.Controls.Add(this.mCtrlMethod);

                //
                // mCtrlParameters
                //
                mCtrlParameters = new ctrlDOEParameters(mDoc);
                mCtrlParameters.Dock = System.Windows.Forms.DockStyle.Fill;
                mCtrlParameters.Location = new System.Drawing.Point(267, 151);
                mCtrlParameters.Name = "mCtrlParameters";
                mCtrlParameters.Size = new System.Drawing.Size(200, 100);
                mCtrlParameters.TabIndex = 0;
                this.pageFactors.Controls.Add(this.mCtrlParameters);

                //
                // mCtrlCriteria
                //
                mCtrlCriteria = new ctrlDOECriteria(mDoc);
                mCtrlCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
                mCtrlCriteria.Location = new System.Drawing.Point(267, 151);
                mCtrlCriteria.Name = "Criteria";
                mCtrlCriteria.Size = new System.Drawing.Size(200, 100);
                mCtrlCriteria.TabIndex = 0;
                this.pageCriteria.Controls.Add(this.mCtrlCriteria);

                //
                // mCtrlOptions
                //
                mCtrlOptions = new ctrlDOEOptions(mDoc);
                mCtrlOptions.Dock = System.Windows.Forms.DockStyle.Fill;
                mCtrlOptions.Location = new System.Drawing.Point(267, 151);
                mCtrlOptions.Name = "Options";
                mCtrlOptions.Size = new System.Drawing.Size(200, 100);
                mCtrlOptions.TabIndex = 0;
                this.pageOptions.Controls.Add(this.mCtrlOptions);

                //
                // mCtrlSummary
                //
                mCtrlSummary = new ctrlDOESummary(mDoc);
                mCtrlSummary.Dock = System.Windows.Forms.DockStyle.Fill;
                mCtrlSummary.Location = new System.Drawing.Point(267, 151);
                mCtrlSummary.Name = "Summary";
                mCtrlSummary.Size = new System.Drawing.Size(200, 100);
                mCtrlSummary.TabIndex = 0;
                
                //
                // Pages
                //
                mPages = new System.Windows.Forms.TabPage[4];
                // The array order matches the order the pages are added to tabCtrlBuilder, so an
                // index into mPages equals the tab control's SelectedIndex, which the tab handler
                // copies into mActivePage.
                mPages[0] = this.pageMethod;
                mPages[1] = this.pageFactors;
                mPages[2] = this.pageCriteria;
                mPages[3] = this.pageOptions;                

                // Stays false until Finish finds a factor whose range is not symmetric and the
                // user answers Yes.
                mModifyMiddleValues = false;

                // aActivePageIndex is used as an index into mPages on Load, so it must lie between
                // 0 and 3.
                mActivePage = aActivePageIndex;

                mIniSelItem = aIniSelItem;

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
        /// Loads the criteria, variables and options controls, passing the initial selected item to
        /// the first two.
        /// </summary>
        public void LoadXml()
        {
            // The same mIniSelItem goes to both the criteria and the variables controls. The
            // options control takes no argument.
            mCtrlCriteria.LoadXml(mIniSelItem);
            mCtrlParameters.LoadXml(mIniSelItem, true);
            mCtrlOptions.LoadXml();
        }

        /// <summary>
        /// Rechecks each step, sets the tick (image 0) or cross (image 1) on its tab, puts the
        /// counts in the tab captions and refreshes the run count.
        /// </summary>
        public void OnModified()
        {
            bool enoughVariables;

            // Design codes 0, 1 and 3 get special checks below. Any other code is judged only by
            // the factor count and CheckFactors.
            int selectedDesign = mCtrlMethod.GetSelectedMethod();

            int numberOfSubFactorsStated = mCtrlMethod.GetNumberOfSubFactors();

            int numberOfFactors = mCtrlParameters.GetNumberOfFactors();

            //** enoughVariables
            enoughVariables = numberOfFactors > 0;
            // Design 3 needs at least as many factors as the stated number of sub-factors, and
            // design 0 needs exactly one factor.
            if (enoughVariables)
            {
                // Example: design 3 with 2 sub-factors stated and 1 factor fails here, because 1 <
                // 2.
                if (
                    (selectedDesign == 3)
                    &&
                    (numberOfFactors < numberOfSubFactorsStated)
                   )
                {
                    enoughVariables = false;
                }
                else if (
                    (selectedDesign == 0)
                    &&
                    (numberOfFactors != 1)
                   )
                {
                    enoughVariables = false;
                }
            }
            if (enoughVariables)
            {
                // CheckFactors runs only once the count rules pass.
                enoughVariables = mCtrlParameters.CheckFactors();
            }
            if (enoughVariables)
            {
                //** Check if enough variables
                if (numberOfFactors == 1)
                {
                    // Example: design 3 with 1 sub-factor stated and 1 factor passes the count
                    // rules, but it is rejected here because designs 1 and 3 need more than one
                    // factor.
                    if ((selectedDesign == 1)
                        ||
                        (selectedDesign == 3))
                    {
                        enoughVariables = false;
                    }
                }
            }
            if (enoughVariables)
            {
                pageFactors.ImageIndex = 0;
            }
            else
            {
                pageFactors.ImageIndex = 1;
            }
            // The caption is the resource text followed by the count in parentheses, so 3 factors
            // gives the text plus "(3)".
            pageFactors.Text = mDoc.GetRcStr("Str_Variables")+"("+System.Convert.ToString(numberOfFactors)+")";

            // pageCriteria
            int numberOfCriteria = mCtrlCriteria.GetNumberOfCriteria();
            // With zero criteria the criteria tab gets the cross, while its caption still shows
            // "(0)".
            if (numberOfCriteria > 0)
            {
                pageCriteria.ImageIndex = 0;
            }
            else
            {
                pageCriteria.ImageIndex = 1;
            }
            pageCriteria.Text = mDoc.GetRcStr("Str_QualityCriteria") + "(" + System.Convert.ToString(numberOfCriteria) + ")";

            // pageOptions
            int numberOfRelaunch = mCtrlOptions.GetNumberOfMaxRelaunch();
            // The options page counts as complete only for 1 to 20 relaunches, inclusive.
            if ((numberOfRelaunch >= 1) && (numberOfRelaunch <= 20))
            {
                pageOptions.ImageIndex = 0;
            }
            else
            {
                // Example: a relaunch count of 0 or 21 falls outside the range and gets the cross.
                pageOptions.ImageIndex = 1;
            }

            // number of runs
            int runs = CMainDoc.DefineNumberOfRuns(selectedDesign, numberOfFactors, numberOfSubFactorsStated);
            // The run count follows the resource text directly, with no separator added here.
            this.lblNumberOfRuns.Text = mDoc.GetRcStr("Str_Runs") + Convert.ToString(runs);

            // Any change enables Finish. Load turns it off again after its own first call.
            btnFinish.Enabled = true;
        }

        /// <summary>
        /// Returns false unless the last Finish found an unsymmetric factor and the user answered
        /// Yes. Before any Finish it returns the false set in the constructor.
        /// </summary>
        public bool GetModifyMiddleValues()
        {
            return mModifyMiddleValues;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent creates this container and passes it to imageList1, so Dispose
        /// releases the image list through it.
        /// </summary>
        private IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(doegui.frmDOEBuilder));
            this.pageFactors = new System.Windows.Forms.TabPage();
            this.pageOptions = new System.Windows.Forms.TabPage();
            this.pageMethod = new System.Windows.Forms.TabPage();
            this.pageCriteria = new System.Windows.Forms.TabPage();
            this.tabCtrlBuilder = new System.Windows.Forms.TabControl();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBottomRight = new System.Windows.Forms.Panel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mHelpProvider = new System.Windows.Forms.HelpProvider();
            this.lblNumberOfRuns = new System.Windows.Forms.Label();
            this.tabCtrlBuilder.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelBottomRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageFactors
            // 
            resources.ApplyResources(this.pageFactors, "pageFactors");
            this.pageFactors.Name = "pageFactors";
            this.pageFactors.UseVisualStyleBackColor = true;
            // 
            // pageOptions
            // 
            resources.ApplyResources(this.pageOptions, "pageOptions");
            this.pageOptions.Name = "pageOptions";
            this.pageOptions.UseVisualStyleBackColor = true;
            // 
            // pageMethod
            // 
            resources.ApplyResources(this.pageMethod, "pageMethod");
            this.pageMethod.Name = "pageMethod";
            this.pageMethod.UseVisualStyleBackColor = true;
            // 
            // pageCriteria
            // 
            resources.ApplyResources(this.pageCriteria, "pageCriteria");
            this.pageCriteria.Name = "pageCriteria";
            this.pageCriteria.UseVisualStyleBackColor = true;
            // 
            // tabCtrlBuilder
            // 
            this.tabCtrlBuilder.Controls.Add(this.pageMethod);
            this.tabCtrlBuilder.Controls.Add(this.pageFactors);
            this.tabCtrlBuilder.Controls.Add(this.pageCriteria);
            this.tabCtrlBuilder.Controls.Add(this.pageOptions);
            resources.ApplyResources(this.tabCtrlBuilder, "tabCtrlBuilder");
            this.tabCtrlBuilder.ImageList = this.imageList1;
            this.tabCtrlBuilder.Name = "tabCtrlBuilder";
            this.tabCtrlBuilder.SelectedIndex = 0;
            this.tabCtrlBuilder.SelectedIndexChanged += new System.EventHandler(this.tabCtrlBuilder_SelectedIndexChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "tick.png");
            this.imageList1.Images.SetKeyName(1, "cross.png");
            // 
            // btnFinish
            // 
            this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.mHelpProvider.SetShowHelp(this.btnBack, ((bool)(resources.GetObject("btnBack.ShowHelp"))));
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.lblNumberOfRuns);
            this.panelBottom.Controls.Add(this.panelBottomRight);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // panelBottomRight
            // 
            this.panelBottomRight.Controls.Add(this.btnHelp);
            this.panelBottomRight.Controls.Add(this.btnBack);
            this.panelBottomRight.Controls.Add(this.btnCancel);
            this.panelBottomRight.Controls.Add(this.btnFinish);
            this.panelBottomRight.Controls.Add(this.btnNext);
            resources.ApplyResources(this.panelBottomRight, "panelBottomRight");
            this.panelBottomRight.Name = "panelBottomRight";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblNumberOfRuns
            // 
            resources.ApplyResources(this.lblNumberOfRuns, "lblNumberOfRuns");
            this.lblNumberOfRuns.Name = "lblNumberOfRuns";
            // 
            // frmDOEBuilder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabCtrlBuilder);
            this.Controls.Add(this.panelBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDOEBuilder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmDOEBuilder_Load);
            this.tabCtrlBuilder.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.panelBottomRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clicking a tab directly bypasses Back and Next, so mActivePage and both buttons are
        /// resynced here.
        /// </summary>
        private void tabCtrlBuilder_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            mActivePage = this.tabCtrlBuilder.SelectedIndex;
            // With four pages, Back is enabled for indexes 1 to 3 and Next for indexes 0 to 2.
            btnBack.Enabled = 0 < mActivePage;
            btnNext.Enabled = mActivePage < mPages.Length - 1;
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // The index is checked before stepping back, so Back on the first page only refreshes
            // its enabled state.
            if (mActivePage >= 1)
            {
                mActivePage = mActivePage - 1;
                // Setting SelectedTab raises SelectedIndexChanged when the index changes, and that
                // handler recomputes mActivePage and both buttons from the same index.
                this.tabCtrlBuilder.SelectedTab = mPages[mActivePage];
                btnNext.Enabled = true;
            }
            btnBack.Enabled = 0 < mActivePage;

        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            // The index is checked before stepping forward, so Next on the last page only
            // refreshes its enabled state.
            if (mActivePage < mPages.Length - 1)
            {
                mActivePage = mActivePage + 1;
                this.tabCtrlBuilder.SelectedTab = mPages[mActivePage];
                btnBack.Enabled = true;
            }
            btnNext.Enabled = mActivePage < mPages.Length - 1;
        }

        /// <summary>
        /// Saves the DOE setup into the study: the method, the factors (the open editor first), the
        /// criteria (the shown panel first) and the options. When a factor's range is not symmetric
        /// about its value, the user decides whether the middle values are to be modified.
        /// </summary>
        private void btnFinish_Click(object sender, System.EventArgs e)
        {
            CFactorData xUnsymmetric = null;

            // All four controls save before the question below is asked, so the answer does not
            // change what is saved. It only sets mModifyMiddleValues for the caller.
            mCtrlMethod.SaveXml();
            mCtrlParameters.SaveXml();
            mCtrlCriteria.SaveXml();
            mCtrlOptions.SaveXml();

            mModifyMiddleValues = false;
            // Only the first unsymmetric factor is named in the message. The one Yes or No answer
            // covers the whole setup.
            xUnsymmetric = mCtrlParameters.FindFirstUnsymmetricFactor();
            if (xUnsymmetric != null)
            {
                mModifyMiddleValues = (MessageBox.Show(String.Format(mDoc.GetRcStr("Str_ModifyMiddleValues"), xUnsymmetric.GetName()),
                    mDoc.GetRcStr("Str_Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
            }
            // The button's DialogResult of OK closes the dialog once this handler returns, with
            // the modified flag already cleared.
            mDoc.SetModifiedFlag(false);
        }

        /// <summary>
        /// Nothing is done here. The button's DialogResult of Cancel closes the dialog, and because
        /// it is the form's CancelButton, Escape does the same.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
        }

        private void frmDOEBuilder_Load(object sender, System.EventArgs e)
        {
            Control c = null;
            // The controls must hold their loaded data before OnModified reads their counts below.
            LoadXml();

            //
            // HelpProvider initialization
            //
            c = pageMethod;
            // Each page's help string is its own Name as set in InitializeComponent, for example
            // "pageMethod".
            this.mHelpProvider.SetShowHelp(c, true);
            this.mHelpProvider.SetHelpString(c, c.Name);
            
            c = pageFactors;
            this.mHelpProvider.SetShowHelp(c, true);
            this.mHelpProvider.SetHelpString(c, c.Name);
            
            c = pageCriteria;
            this.mHelpProvider.SetShowHelp(c, true);
            this.mHelpProvider.SetHelpString(c, c.Name);
            
            c = pageOptions;
            this.mHelpProvider.SetShowHelp(c, true);
            this.mHelpProvider.SetHelpString(c, c.Name);

            // If the starting page is the first one, the tab is already selected, so
            // SelectedIndexChanged may not fire. The button states are therefore set directly on
            // the next lines.
            tabCtrlBuilder.SelectedTab = mPages[mActivePage];
            btnBack.Enabled = mActivePage > 0;
            btnNext.Enabled = mActivePage < mPages.Length - 1;
            // Adds the builder handler to the document's modify delegate chain rather than
            // replacing the handlers already there.
            mDoc.OnModifyAlarm = (OnModifyEventHandler)Delegate.Combine(mDoc.OnModifyAlarm, new OnModifyEventHandler(Module1.OnBuilderModified));
            OnModified();
            // Finish is disabled after the initial OnModified, so it stays off until the user
            // changes something.
            btnFinish.Enabled = false;
        }

        /// <summary>
        /// Example: when the variables page is showing, pageFactors is the first visible page
        /// checked, so help topic 3 is opened.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // Index 1 is used when none of the four pages is visible. Pages 2 to 5 follow the
            // wizard order.
            int index = 1;
            // Only the selected tab's page reports Visible as true, so the first match is the
            // current page.
            if (pageMethod.Visible)
            {
                index = 2;
            }
            else if (pageFactors.Visible)
            {
                index = 3;
            }
            else if (pageCriteria.Visible)
            {
                index = 4;
            }
            else if (pageOptions.Visible)
            {
                index = 5;
            }
            CDoeUtils.OnNewDoeHelp(index);
        }

        protected override void Dispose(bool disposing)
        {
            // components.Dispose runs inside try so that base.Dispose still runs if it throws.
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

        /// <summary>
        /// Shared with every child control created in the constructor. It also supplies the
        /// resource strings used for captions and messages.
        /// </summary>
        CMainDoc mDoc;

        System.Windows.Forms.TabPage[] mPages;

        System.Windows.Forms.ImageList imageList1;

        System.Windows.Forms.Button btnHelp;
        System.Windows.Forms.HelpProvider mHelpProvider;
        System.Windows.Forms.Label lblNumberOfRuns;

		protected bool mModifyMiddleValues; 
        
        /// <summary>
        /// Kept equal to the selected tab's index by Back, Next and the tab handler. Load uses it
        /// to pick the first page.
        /// </summary>
        int mActivePage;
        /// <summary>
        /// Set once in the constructor and read only by LoadXml.
        /// </summary>
        protected int mIniSelItem;

        private System.Windows.Forms.TabPage pageFactors;
        private System.Windows.Forms.TabPage pageOptions;
        private System.Windows.Forms.TabPage pageMethod;
        private System.Windows.Forms.TabPage pageCriteria;
        private System.Windows.Forms.TabControl tabCtrlBuilder;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelBottomRight;

        // DOE controls
        private ctrlDOEMethod mCtrlMethod;
        /// <summary>
        /// OnModified reads the factor count, CheckFactors and the first unsymmetric factor from
        /// this control.
        /// </summary>
        private ctrlDOEParameters mCtrlParameters;
        private ctrlDOECriteria mCtrlCriteria;
        private ctrlDOEOptions mCtrlOptions;
        private ctrlDOESummary mCtrlSummary;
    }
}
