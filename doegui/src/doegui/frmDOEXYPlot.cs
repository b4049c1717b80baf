/*
 * Plots an XY factor: each row becomes a blue dot inside a gray box of its X and Y range, dots
 * joined in row order. SetPoints swaps the rows and invalidates, so Paint redraws from mRows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace doegui
{
	/// <summary>
	/// The X-Y plot of an XY factor: its points joined by a line, each in the box of its X and Y range.
	/// </summary>
	public class frmDOEXYPlot : System.Windows.Forms.Form
	{
		private CMainDoc mDoc;
		// x, x min, x max, y, y min, y max of each point.
		internal double[][] mRows = new double[0][];
		private System.ComponentModel.Container components = null;

		public frmDOEXYPlot(CMainDoc aDoc)
		{
			mDoc = aDoc;
			InitializeComponent();
		}

		public void SetPoints(double[][] aRows)
		{
			mRows = aRows;
			Invalidate();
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDOEXYPlot));
			this.SuspendLayout();
			// 
			// frmDOEXYPlot
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "frmDOEXYPlot";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmDOEXYPlot_Paint);
			this.ResumeLayout(false);
		}
		#endregion

		// The points and their ranges fill the window, less a margin of 20 pixels.
		private void frmDOEXYPlot_Paint(object sender, PaintEventArgs e)
		{
			// Bounds start at opposite extremes so the first row sets them.
			double x0 = double.MaxValue, x1 = double.MinValue, y0 = double.MaxValue, y1 = double.MinValue;
			if (mRows.Length == 0)
			{
				return;
			}
			foreach (double[] row in mRows)
			{
				// Bounds cover both the point and its range, so every box fits inside the plot.
				x0 = Math.Min(x0, Math.Min(row[0], row[1]));
				x1 = Math.Max(x1, Math.Max(row[0], row[2]));
				y0 = Math.Min(y0, Math.Min(row[3], row[4]));
				y1 = Math.Max(y1, Math.Max(row[3], row[5]));
			}
			float w = ClientSize.Width - 40, h = ClientSize.Height - 40;
			// Equal bounds give scale 0, putting points on the margin instead of dividing by zero;
			// e.g. x 0..10 over 200 pixels gives sx 20.
			float sx = (x1 > x0) ? (float)(w / (x1 - x0)) : 0, sy = (y1 > y0) ? (float)(h / (y1 - y0)) : 0;
			PointF[] points = new PointF[mRows.Length];
			for (int i = 0; i < mRows.Length; i++)
			{
				double[] row = mRows[i];
				// Screen Y grows downward, so y is flipped: y1 lands at the top margin.
				points[i] = new PointF(20 + (float)(row[0] - x0) * sx, 20 + h - (float)(row[3] - y0) * sy);
				e.Graphics.DrawRectangle(Pens.Gray, 20 + (float)(row[1] - x0) * sx, 20 + h - (float)(row[5] - y0) * sy,
					(float)(row[2] - row[1]) * sx, (float)(row[5] - row[4]) * sy);
				e.Graphics.FillEllipse(Brushes.Blue, points[i].X - 3, points[i].Y - 3, 6, 6);
			}
			// DrawLines needs at least two points.
			if (points.Length > 1)
			{
				e.Graphics.DrawLines(Pens.Blue, points);
			}
		}
	}
}
