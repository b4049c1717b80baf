/*
 * A dialog for picking one layer that no factor holds yet. Load fills the list from the host's
 * layer ids, and selecting an item enables OK. After the dialog closes, GetSelectedLayerList reads
 * the chosen item's id. OK and Cancel close the dialog through their DialogResult values.
 */
using System;
using System.Windows.Forms;

namespace doegui
{
    public partial class frmLayerList : Form
    {
		private CMainDoc mDoc;
		private Panel panelBottom;
		private Panel panelBottomRight;
		private Button btnCancel;
		private Button btnOk;
		private ListBox listLayers;
		private System.ComponentModel.Container components;

        public frmLayerList(CMainDoc aDoc)
        {
            InitializeComponent();
            mDoc = aDoc;
        }


		/// <summary>
		/// Returns null when no layer is selected or an error occurs. Otherwise it returns a
		/// one-element array holding the selected LayerId.
		/// </summary>
		public double [] GetSelectedLayerList()
		{
			double [] xList = null;
			LayerInfo xItem = null;

			try
			{
				xItem = (LayerInfo)listLayers.SelectedItem;
				if (xItem != null)
				{
					xList = new double[1];
					// The int layer id is widened to double, the element type the caller receives.
					xList[0] = xItem.LayerId;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return xList;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLayerList));
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelBottomRight = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.listLayers = new System.Windows.Forms.ListBox();
			this.panelBottom.SuspendLayout();
			this.panelBottomRight.SuspendLayout();
			this.SuspendLayout();
			//
			//panelBottom
			//
			this.panelBottom.Controls.Add(this.panelBottomRight);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Name = "panelBottom";
			//
			//panelBottomRight
			//
			this.panelBottomRight.Controls.Add(this.btnCancel);
			this.panelBottomRight.Controls.Add(this.btnOk);
			resources.ApplyResources(this.panelBottomRight, "panelBottomRight");
			this.panelBottomRight.Name = "panelBottomRight";
			//
			//btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			//btnOk
			//
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			//
			//listLayers
			//
			this.listLayers.DisplayMember = "LayerName";
			resources.ApplyResources(this.listLayers, "listLayers");
			this.listLayers.Name = "listLayers";
			this.listLayers.SelectedIndexChanged += new System.EventHandler(this.listLayers_SelectedIndexChanged);
			//
			//frmLayerList
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.listLayers);
			this.Controls.Add(this.panelBottom);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLayerList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmLayerList_Load);
			this.panelBottom.ResumeLayout(false);
			this.panelBottomRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        /// <summary>
        /// Lists the host's layers that no other factor holds. OK stays off until one is selected.
        /// </summary>
        private void frmLayerList_Load(object sender, EventArgs e)
        {
            listLayers.Items.Clear();
            foreach (int xId in CDoeUtils.doeGetLyerIds())
            {
                if (!mDoc.IsLyerSelected(xId))
                {
                    // The lookup takes the id as uint, while LayerInfo keeps the int id;
                    // DisplayMember makes the list show LayerName.
                    listLayers.Items.Add(new LayerInfo(CDoeUtils.doeGetLyerName(CDoeUtils.doeFindLyer((uint)xId)), xId));
                }
            }
            btnOk.Enabled = false;
        }

        private void listLayers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK is enabled only while a layer is selected.
            btnOk.Enabled = listLayers.SelectedIndex >= 0;
        }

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
					// Runs even if disposing the container throws.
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
