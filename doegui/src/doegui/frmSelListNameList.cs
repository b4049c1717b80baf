/*
 * Modal picker that lists either critical dimensions or the document's selection lists in a flat
 * tree and reports which one was chosen. Load fills the tree with one node per named entry,
 * tagging each with its source index. AfterSelect stores the clicked node and enables OK. After
 * the dialog closes, callers read the name and index through the getters, which use that stored
 * node rather than the tree. LayerInfo and MeshResult are read-only name/id pairs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace doegui
{
    public class frmSelListNameList : Form
    {
        CMainDoc mDoc;

        /// <summary>
        /// Zero lists critical dimensions; any other value lists selection lists. It is only read
        /// in Load, so setting it after InitializeComponent is early enough.
        /// </summary>
        protected int mListType;

        // Mono's TreeView forgets its selection once the closed dialog's handle is gone, so the
        // getters read the node that AfterSelect keeps.
        private TreeNode mSelectedNode;

        public frmSelListNameList(CMainDoc aDoc, int aListType)
        {
            this.mDoc = aDoc;
            InitializeComponent();
            this.mListType = aListType;
        }

        private Panel panelBottom;
        private Panel panelBottomRight;
        private Button btnCancel;
        private Button btnOk;
        private TreeView treeLayerList;
        private Container components;

        /// <summary>
        /// Returns the selected list's index, which its node holds, or null when nothing is
        /// selected.
        /// </summary>
        public int[] GetSelectedListNodeIds()
        {
            TreeNode selectedNode = null;
            int[] listId = null;

            try
            {
                selectedNode = this.mSelectedNode;
                if (selectedNode != null)
                {
                    // The Tag is the loop index set in Load, so the array always has one element;
                    // picking the entry at index 2 yields {2}.
                    listId = new int[] { (int)selectedNode.Tag };
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and null is returned, the same result as no
                // selection.
                MessageBox.Show(ex.Message);
            }

            return listId;
        }

        /// <summary>
        /// Returns the chosen node's display text, or null if AfterSelect has not fired since the
        /// form was created.
        /// </summary>
        public string GetSelectedListName()
        {
            TreeNode selectedNode = null;
            string listName = null;

            try
            {
                selectedNode = this.mSelectedNode;
                if (selectedNode != null)
                {
                    listName = selectedNode.Text;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return listName;
        }

        /// <summary>
        /// Disposes the designer container before the base form releases its handle and child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null) components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelListNameList));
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
            // frmSelListNameList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeLayerList);
            this.Controls.Add(this.panelBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelListNameList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmSelListNameList_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelBottomRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Sets the caption and fills the tree for the list type given to the constructor.
        /// </summary>
        private void frmSelListNameList_Load(object sender, EventArgs e)
        {
            int i;
            string name = null;
            TreeNode rootNode = null;
            int listCount;

            try
            {
                if (mListType == 0)
                {
                    this.Text = mDoc.GetRcStr("Str_SelCriticalDimension");
                }
                else
                {
                    this.Text = mDoc.GetRcStr("Str_SelNodeList");
                }

                if (mListType == 0)
                {
                    listCount = CDoeUtils.doeGetDoeCriticalDimensionCount();
                }
                else
                {
                    listCount = CDoeUtils.doeGetSelListCount(mDoc.GetSelMgr());
                }
                // A zero or negative count leaves the tree as it is, since Clear runs only when
                // there are entries to add.
                if (listCount > 0)
                {
                    this.treeLayerList.Nodes.Clear();
                    for (i = 0; i < listCount; i++)
                    {
                        if (mListType == 0)
                        {
                            name = CDoeUtils.doeGetDoeCriticalDimensionName(i);
                        }
                        // For critical dimensions, a null name falls back to the selection-list
                        // name at the same index.
                        if (mListType != 0 || name == null)
                        {
                            name = CDoeUtils.doeGetSelListName(mDoc.GetSelMgr(), i);
                        }

                        // Entries with no name are skipped, so a node's position can differ from
                        // its Tag. For example, if index 1 has no name, the second node carries
                        // Tag 2.
                        if ((name != null))
                        {
                            rootNode = new TreeNode(name);
                            rootNode.Tag = i;
                            this.treeLayerList.Nodes.Add(rootNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void treeLayerList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // OK becomes usable once a node is chosen. The stored node persists after close, so
            // the getters still work then.
            btnOk.Enabled = true;
            mSelectedNode = e.Node;
        }
    }

    /// <summary>
    /// Immutable pairing of a layer name with its integer id.
    /// </summary>
    public class LayerInfo
    {
        System.String mName;
        System.Int32 mId;

        public LayerInfo(System.String aName, System.Int32 aId)
        {
            this.mName = aName;
            this.mId = aId;
        }

        public System.String LayerName
        {
            get
            {
                return this.mName;
            }
        }

        public System.Int32 LayerId
        {
            get
            {
                return this.mId;
            }
        }
    }

    /// <summary>
    /// Immutable pairing of a result name with its integer id.
    /// </summary>
    public class MeshResult
    {
        System.String mName;
        System.Int32 mId;

        public MeshResult(System.String aName, System.Int32 aId)
        {
            this.mName = aName;
            this.mId = aId;
        }

        public System.String RltName
        {
            get
            {
                return this.mName;
            }
        }

        public System.Int32 ResultId
        {
            get
            {
                return this.mId;
            }
        }
    }
}
