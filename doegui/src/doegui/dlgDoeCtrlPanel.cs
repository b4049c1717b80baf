/*
 * A WinForms user control that takes row data through AddRow and, when it loads, builds one slider
 * row per entry in a flow panel and lists every row name in an X combo and a Y combo. Slider moves
 * and axis changes are both reported through the single mCB callback. The combo handlers keep X
 * and Y from naming the same row and hide the slider rows of whichever rows are chosen as axes.
 * Plot type 2 turns this combo handling off. Rows have to be added before Load, because the list
 * is read only there.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace doegui
{
    /// <summary>
    /// Arguments come in one of two shapes. A slider move passes the row's position in flowCtrlList
    /// and its value, with both axis indexes -1. An axis choice passes row -1 and value 0, with the
    /// new index in the X or Y slot and -1 in the other.
    /// </summary>
    public delegate void dlgDoeCtrlPanelCallback(object sender, int aRowIndex, double aValue, int aXIndex, int aYIndex);

    public partial class dlgDoeCtrlPanel : UserControl
    {
        /// <summary>
        /// Filled by AddRow and read only in the Load handler, so rows added after Load get no
        /// slider row or combo entry. The handler casts each entry to ManagedRowData, so any other
        /// value passed to AddRow fails at Load.
        /// </summary>
        private ArrayList mRowDataList;
        /// <summary>
        /// With value 2 both combo handlers do nothing. With value 1 an X change is reported even
        /// before a Y is chosen.
        /// </summary>
        private Int32 mPlotType;
        private Panel panelTop;
        private ComboBox cmbY;
        private ComboBox cmbX;
        private Panel panelBottom;
        private Label lblY;
        private Label lblX;
        public dlgDoeCtrlPanelCallback mCB;
        public FlowLayoutPanel flowCtrlList;
        /// <summary>
        /// Last accepted axis indexes, -1 for none. The combo handlers use them to undo a choice
        /// that matches the other axis and to decide which rows to hide.
        /// </summary>
        protected Int32 mSelectedIndexX;
        protected Int32 mSelectedIndexY;
        private Container components;

        public dlgDoeCtrlPanel()
        {
            try
            {
                this.InitializeComponent();
                this.mCB = null;
                this.mPlotType = 0;
                this.mSelectedIndexX = -1;
                this.mSelectedIndexY = -1;
                this.mRowDataList = new ArrayList();
            }
            catch
            {
                // If building the child controls throws, whatever was created is released before
                // the exception is passed on.
                base.Dispose(true);
                throw;
            }
        }

        public void SetPlotType(Int32 aType)
        {
            this.mPlotType = aType;
        }
        public Int32 GetPlotType()
        {
            return this.mPlotType;
        }
        private void DisposeComponents()
        {
            if (this.components != null)
            {
                IDisposable disp = this.components;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
        }
        public void AddRow(ValueType aRowData)
        {
            this.mRowDataList.Add(aRowData);
        }
        /// <summary>
        /// The new row's position among flowCtrlList's children is what trackBar1_Scroll later
        /// reports as its index, so rows must be added in the same order as mRowDataList.
        /// </summary>
        public void AddCtrlPanel(ValueType aRowData)
        {
            dlgCtrlRow pn = new dlgCtrlRow();
            this.flowCtrlList.Controls.Add(pn);
            pn.SetData(aRowData);
            pn.trackBar1.Scroll += new EventHandler(trackBar1_Scroll);
            System.Drawing.Point pt = new System.Drawing.Point(3, 3);
            pn.Location = pt;
            pn.Name = "panel1";
            pn.TabIndex = 0;
        }

        /// <summary>
        /// Returns false when sender is null or is not a CheckBox.
        /// </summary>
        public bool GetCheckBoxStatus(object sender)
        {
            CheckBox cb = null;
            bool ret = false;
            cb = (sender as CheckBox);
            if (cb != null)
            {
                ret = cb.Checked;
            }
            return ret;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = null;
            resources = new ComponentResourceManager(typeof(dlgDoeCtrlPanel));
            this.flowCtrlList = new FlowLayoutPanel();
            this.panelTop = new Panel();
            this.lblY = new Label();
            this.lblX = new Label();
            this.cmbY = new ComboBox();
            this.cmbX = new ComboBox();
            this.panelBottom = new Panel();
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            //
            //flowCtrlList
            //
            resources.ApplyResources(this.flowCtrlList, "flowCtrlList");
            this.flowCtrlList.Name = "flowCtrlList";
            this.flowCtrlList.SizeChanged += new EventHandler(flowCtrlList_SizeChanged);
            //
            //panelTop
            //
            this.panelTop.Controls.Add(this.lblY);
            this.panelTop.Controls.Add(this.lblX);
            this.panelTop.Controls.Add(this.cmbY);
            this.panelTop.Controls.Add(this.cmbX);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            //
            //lblY
            //
            resources.ApplyResources(this.lblY, "lblY");
            this.lblY.Name = "lblY";
            //
            //lblX
            //
            resources.ApplyResources(this.lblX, "lblX");
            this.lblX.Name = "lblX";
            //
            //cmbY
            //
            this.cmbY.FormattingEnabled = true;
            resources.ApplyResources(this.cmbY, "cmbY");
            this.cmbY.Name = "cmbY";
            this.cmbY.SelectedIndexChanged += new EventHandler(cmbY_SelectedIndexChanged);
            //
            //cmbX
            //
            this.cmbX.FormattingEnabled = true;
            resources.ApplyResources(this.cmbX, "cmbX");
            this.cmbX.Name = "cmbX";
            this.cmbX.SelectedIndexChanged += new EventHandler(cmbX_SelectedIndexChanged);
            //
            //panelBottom
            //
            this.panelBottom.Controls.Add(this.flowCtrlList);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            //
            //dlgDoeCtrlPanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "dlgDoeCtrlPanel";
            this.Load += new EventHandler(this.dlgDoeCtrlPanel_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows a row per added row and lists the row names for the X and Y axes; rows marked as X
        /// (xy 1) or Y (xy 2) start chosen there, which is not reported, since the user did not
        /// choose them.
        /// </summary>
        private void dlgDoeCtrlPanel_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < this.mRowDataList.Count; i++)
            {
                ManagedRowData rowData = (ManagedRowData)this.mRowDataList[i];
                this.AddCtrlPanel(rowData);
                this.cmbX.Items.Add(rowData.name);
                this.cmbY.Items.Add(rowData.name);
                if (rowData.xy == 1)
                {
                    this.mSelectedIndexX = i;
                }
                else if (rowData.xy == 2)
                {
                    this.mSelectedIndexY = i;
                }
            }
            // Setting these raises the combo handlers. Because mSelectedIndexY is already stored
            // when cmbX is set, the first handler call hides both axis rows at once. Setting -1 on
            // a combo with no selection raises nothing.
            this.cmbX.SelectedIndex = this.mSelectedIndexX;
            this.cmbY.SelectedIndex = this.mSelectedIndexY;
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            if (this.mCB != null)
            {
                dlgCtrlRow wantedPn = null;
                Int32 index = -1;
                // Every child is cast to dlgCtrlRow, so flowCtrlList must hold only those rows.
                // Hidden rows are still counted, so the index keeps matching the order of
                // mRowDataList.
                foreach (dlgCtrlRow pn in this.flowCtrlList.Controls)
                {
                    if (pn.trackBar1 == sender)
                    {
                        wantedPn = pn;
                        index = this.flowCtrlList.Controls.IndexOf(pn);
                        break;
                    }
                }
                if (index >= 0 & wantedPn != null)
                {
                    this.mCB(this, index, wantedPn.GetValue(), -1, -1);
                }
            }
        }

        private void flowCtrlList_SizeChanged(object sender, EventArgs e)
        {
            dlgCtrlRow pn = null;
            Int32 cmbWidth;
            // Rows are made 25 pixels narrower than the list, so a 300-pixel list gives 275-pixel
            // rows. The combos reach from cmbX's left edge to 17 pixels short of the control's
            // width, so width 250 with Left 40 gives 193.
            Int32 delta = 25;
            foreach (global::System.Windows.Forms.Control cntrl in this.flowCtrlList.Controls)
            {
                pn = (dlgCtrlRow)(cntrl);
                pn.Width = (this.flowCtrlList.Width - delta);
                pn.Refresh();
            }
            cmbWidth = this.Width - this.cmbX.Left - delta + 8;
            this.cmbX.Width = cmbWidth;
            this.cmbY.Width = cmbWidth;
        }

        private void cmbX_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int32 index;
            index = 0;
            if (this.mPlotType == 2)
            {
                // no change on CmbX it's  Scatter mode
            }
            else
            {
                // One must manage so that it's not possible to have the same index for X and Y
                if (this.cmbY.SelectedItem != null && this.cmbX.SelectedItem.ToString() == this.cmbY.SelectedItem.ToString())
                {
                    this.cmbX.SelectedIndex = this.mSelectedIndexX;
                }
                else if (this.cmbX.SelectedIndex != this.mSelectedIndexX)
                {
                    this.mSelectedIndexX = this.cmbX.SelectedIndex;
                    // Reported in plot type 1 even with no Y chosen, otherwise only once a Y
                    // exists.
                    if ((this.mPlotType == 1 | this.cmbY.SelectedItem != null) & this.mCB != null)
                    {
                        this.mCB(this, -1, 0, this.cmbX.SelectedIndex, -1);
                    }
                }
                // Rows at the X and Y indexes are hidden and all others shown, counted in the same
                // child order used for the callback index.
                foreach (dlgCtrlRow currentPn in this.flowCtrlList.Controls)
                {
                    if (index != this.mSelectedIndexX & index != this.mSelectedIndexY)
                    {
                        currentPn.Visible = true;
                    }
                    else
                    {
                        currentPn.Visible = false;
                    }
                    index = (index + 1);
                }
            }
        }

        private void cmbY_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int32 index;
            index = 0;
            if (this.mPlotType == 2)
            {
                // no change on CmbY it's  Scatter mode
            }
            else
            {
                if (this.cmbX.SelectedItem != null && this.cmbY.SelectedItem.ToString() == this.cmbX.SelectedItem.ToString())
                {
                    this.cmbY.SelectedIndex = this.mSelectedIndexY;
                }
                else if (this.cmbY.SelectedIndex != this.mSelectedIndexY)
                {
                    this.mSelectedIndexY = this.cmbY.SelectedIndex;
                    // A Y change is reported only once an X is chosen.
                    if (this.cmbX.SelectedItem != null & this.mCB != null)
                    {
                        this.mCB(this, -1, 0, -1, this.cmbY.SelectedIndex);
                    }
                }
                foreach (dlgCtrlRow currentPn in this.flowCtrlList.Controls)
                {
                    if (index != this.mSelectedIndexX & index != this.mSelectedIndexY)
                    {
                        currentPn.Visible = true;
                    }
                    else
                    {
                        currentPn.Visible = false;
                    }
                    index = (index + 1);
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // base.Dispose still runs if releasing the components throws.
                    this.DisposeComponents();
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
    }
}
