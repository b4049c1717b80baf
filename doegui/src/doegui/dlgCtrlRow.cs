/*
 * Shows one factor as a slider with a value text, and keeps the text in step with the slider.
 * SetData takes a boxed ManagedRowData. It sets visibility, labels and slider position, stores the
 * row's bounds in mMin and mMax, and writes the first value. After that, each Scroll works out the
 * text again from the slider position and those bounds, and GetValue parses the text back into a
 * number. Owners that also listen to the slider's Scroll see the updated text, because this
 * control's handler is attached first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace doegui
{
    /// <summary>
    /// One factor row: a title, an optional bracketed unit, a slider and the value text. The slider
    /// position maps linearly onto mMin..mMax.
    /// </summary>
    public class dlgCtrlRow : UserControl
    {

        private Panel panelBottom;
        private Panel panelTop;
        private Panel panelBottomRight;
        private TextBox txtValue;
        public TrackBar trackBar1;
        private Panel panelTopRight;
        public Label lblUnit;
        private Panel panelBottomLeft;
        private Panel panelTopLeft;
        public Label lblTitle;
        protected double mMin;
        protected double mMax;
        private Container components;

        public dlgCtrlRow()
        {
            try
            {
                this.InitializeComponent();
                this.mMax = 0;
                this.mMin = 0;
            }
            catch
            {
                // If building the child controls fails, the partly built control is disposed
                // before the exception is passed on.
                base.Dispose(true);
                throw;
            }
        }

        public void SetData(ValueType aRowData)
        {
            // Unboxing throws unless the argument is a boxed ManagedRowData.
            ManagedRowData rowData = (ManagedRowData)aRowData;
            // Any nonzero xy hides the row.
            if (rowData.xy == 0)
            {
                this.Visible = true;
            }
            else
            {
                this.Visible = false;
            }

            this.lblTitle.Text = rowData.name;
            // A null or empty unit leaves the unit label blank instead of showing empty brackets.
            if (rowData.unit != null && rowData.unit.Length > 0)
            {
                this.lblUnit.Text = "[" + rowData.unit + "]";
            }
            else
            {
                this.lblUnit.Text = "";
            }
            // Throws if pos lies outside the slider's Minimum..Maximum.
            this.trackBar1.Value = rowData.pos;
            // Stored for the scroll handler, which repeats the formula below with the slider's
            // current Value.
            this.mMin = rowData.min;
            this.mMax = rowData.max;
            Double val;
            Double range = this.trackBar1.Maximum - this.trackBar1.Minimum;
            // Example: min 10, max 20 and pos 25 of 100 give 10 + 0.25 * 10 = 12.5.
            val = rowData.min + (rowData.pos / range) * (rowData.max - rowData.min);
            this.txtValue.Text = CDoeUtils.SynRltValueToStr(val);
        }

        public Double GetValue()
        {
            // Parsed back from the displayed text, so the result carries only the precision that
            // text holds, or whatever was typed into it.
            return CDoeUtils.StringToDouble(this.txtValue.Text);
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

        /// <summary>
        /// Attaches trackBar1_Scroll here, in the constructor, so it comes before any Scroll
        /// handler an owner adds later and runs ahead of it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(dlgCtrlRow));
            this.panelBottom = new Panel();
            this.panelBottomLeft = new Panel();
            this.trackBar1 = new TrackBar();
            this.panelBottomRight = new Panel();
            this.txtValue = new TextBox();
            this.panelTop = new Panel();
            this.panelTopLeft = new Panel();
            this.lblTitle = new Label();
            this.panelTopRight = new Panel();
            this.lblUnit = new Label();
            this.panelBottom.SuspendLayout();
            this.panelBottomLeft.SuspendLayout();
            ((ISupportInitialize)(this.trackBar1)).BeginInit();
            this.panelBottomRight.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelTopLeft.SuspendLayout();
            this.panelTopRight.SuspendLayout();
            this.SuspendLayout();
            //
            //panelBottom
            //
            this.panelBottom.Controls.Add(this.panelBottomLeft);
            this.panelBottom.Controls.Add(this.panelBottomRight);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            //
            //panelBottomLeft
            //
            this.panelBottomLeft.Controls.Add(this.trackBar1);
            resources.ApplyResources(this.panelBottomLeft, "panelBottomLeft");
            this.panelBottomLeft.Name = "panelBottomLeft";
            //
            //trackBar1
            //
            resources.ApplyResources(this.trackBar1, "trackBar1");
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.TickFrequency = 5;
            this.trackBar1.Value = 2;
            this.trackBar1.Scroll += new EventHandler(trackBar1_Scroll);
            //
            //panelBottomRight
            //
            this.panelBottomRight.Controls.Add(this.txtValue);
            resources.ApplyResources(this.panelBottomRight, "panelBottomRight");
            this.panelBottomRight.Name = "panelBottomRight";
            //
            //txtValue
            //
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.Name = "txtValue";
            //
            //panelTop
            //
            this.panelTop.Controls.Add(this.panelTopLeft);
            this.panelTop.Controls.Add(this.panelTopRight);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            //
            //panelTopLeft
            //
            this.panelTopLeft.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.panelTopLeft, "panelTopLeft");
            this.panelTopLeft.Name = "panelTopLeft";
            //
            //lblTitle
            //
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            //
            //panelTopRight
            //
            this.panelTopRight.Controls.Add(this.lblUnit);
            resources.ApplyResources(this.panelTopRight, "panelTopRight");
            this.panelTopRight.Name = "panelTopRight";
            //
            //lblUnit
            //
            resources.ApplyResources(this.lblUnit, "lblUnit");
            this.lblUnit.Name = "lblUnit";
            //
            //dlgCtrlRow
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.Name = "dlgCtrlRow";
            this.panelBottom.ResumeLayout(false);
            this.panelBottomLeft.ResumeLayout(false);
            this.panelBottomLeft.PerformLayout();
            ((ISupportInitialize)(this.trackBar1)).EndInit();
            this.panelBottomRight.ResumeLayout(false);
            this.panelBottomRight.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTopLeft.ResumeLayout(false);
            this.panelTopLeft.PerformLayout();
            this.panelTopRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            // Leaves the text alone while the range is empty or inverted, as before SetData, when
            // both bounds are 0.
            if (this.mMax > this.mMin)
            {
                Double val;
                Double ratio;
                Double position = this.trackBar1.Value;
                // Example: Value 50 over a range of 100 with bounds 0 and 4 gives ratio 0.5 and
                // value 2.
                ratio = position / (this.trackBar1.Maximum - this.trackBar1.Minimum);
                val = this.mMin + (ratio) * (this.mMax - this.mMin);
                this.txtValue.Text = CDoeUtils.SynRltValueToStr(val);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    // In finally so the base control is disposed even when disposing the
                    // components throws.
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
