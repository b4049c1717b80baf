/*
 * Shows a modal picker that lists anchor planes as top-level tree nodes and reports which one the
 * user chose. On load it fills the tree from CDoeUtils, storing each plane's node id array in that
 * node's Tag. Selecting a node enables OK and records the node, and after the dialog closes the
 * two getters read the name and ids from it. Both getters return null when nothing was selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace doegui
{
	public partial class frmAnchorPlaneList : System.Windows.Forms.Form
	{
        public frmAnchorPlaneList(CMainDoc aDoc)
        {
            mDoc = aDoc;
            // If InitializeComponent throws, the finally block disposes the partly built form
            // before the exception propagates.
            bool needDispose = true;
            try
            {
                InitializeComponent();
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

        public int[] GetSelectedAnchorPlaneNodeIds()
        {
            TreeNode node = null;
            int[] ret = null;

            Exception ex = null;
            try
            {
                node = mSelectedNode;
                if (node != null)
                {
                    // The cast relies on Load having put an int[] in Tag; any other Tag type
                    // throws InvalidCastException, which is shown to the user, and the method
                    // returns null.
                    ret = (int[])node.Tag;
                }
            }
            catch (Exception ex1)
            {
                ex = ex1;
                MessageBox.Show(ex.Message);
            }

            return ret;
        }

        public string GetSelectedAnchorPlaneName()
        {
            TreeNode node = null;
            string ret = null;

            Exception ex = null;
            try
            {
                node = mSelectedNode;
                if (node != null)
                {
                    // The node's Text is the plane name that Load added.
                    ret = node.Text;
                }
            }
            catch (Exception ex1)
            {
                ex = ex1;
                MessageBox.Show(ex.Message);
            }

            return ret;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAnchorPlaneList));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelBottomRight = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.treeLayerList = new System.Windows.Forms.TreeView();
            this.panelBottom.SuspendLayout();
            this.panelBottomRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panelBottomRight);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // panelBottomRight
            // 
            this.panelBottomRight.Controls.Add(this.btnCancel);
            this.panelBottomRight.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panelBottomRight, "panelBottomRight");
            this.panelBottomRight.Name = "panelBottomRight";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // treeLayerList
            // 
            resources.ApplyResources(this.treeLayerList, "treeLayerList");
            this.treeLayerList.Name = "treeLayerList";
            this.treeLayerList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeLayerList_AfterSelect);
            // 
            // frmAnchorPlaneList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeLayerList);
            this.Controls.Add(this.panelBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAnchorPlaneList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAnchorPlaneList_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelBottomRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Lists the host's anchor planes, each holding its node ids in its Tag.
        /// </summary>
        private void frmAnchorPlaneList_Load(object sender, System.EventArgs e)
        {
            TreeNode node = null;

            // Clearing first means a repeated Load rebuilds the list instead of appending
            // duplicates.
            treeLayerList.Nodes.Clear();
            // The count is queried on every pass, and the same index i selects both the name and
            // the ids, so node order follows plane index.
            for (int i = 0; i < CDoeUtils.doeGetAnchorPlaneCount(); i++)
            {
                node = treeLayerList.Nodes.Add(CDoeUtils.doeGetAnchorPlaneName(i));
                node.Tag = CDoeUtils.doeGetAnchorPlaneNodeIds(i);
            }
        }

        private void treeLayerList_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            btnOk.Enabled = true;
            mSelectedNode = e.Node;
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
                    // Running in finally ensures the base form is disposed even when disposing the
                    // components throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelBottomRight;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private CMainDoc mDoc;
        private System.Windows.Forms.TreeView treeLayerList;
        // Mono's TreeView forgets its selection once the closed dialog's handle is gone, so the
        // getters read the node that AfterSelect keeps.
        private TreeNode mSelectedNode;

        private System.ComponentModel.Container components = null;
	}
}
