/*
 * Holds the maximum number of relaunches, from 0 to 99 with a default of 1. LoadXml is separate
 * from the constructor and must be called to read max_relaunch; when the attribute is missing, the
 * control keeps its current value. SaveXml writes the value to the DOE options node.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace doegui
{
	/// <summary>
	/// The Options page: the maximum number of relaunches of a run. It loads from and saves to the
	/// study's DOE options.
	/// </summary>
	public class ctrlDOEOptions : System.Windows.Forms.UserControl
	{
		private CMainDoc mDoc;
		private System.Windows.Forms.Label lblMaxRelaunch;
		private System.Windows.Forms.NumericUpDown numMaxRelaunch;
		private System.ComponentModel.Container components = null;

		public ctrlDOEOptions(CMainDoc aDoc)
		{
			mDoc = aDoc;
			InitializeComponent();
		}

		public void LoadXml()
		{
			string xValue = CDoeUtils.GetAttribute(mDoc.GetXmlFactors().SelectSingleNode("/study/DOE/options"), "max_relaunch");
			if (xValue != null)
			{
				// Loading is no change of the user's, so the alarm stays blocked meanwhile.
				bool xBlocked = mDoc.GetBlockAlarm();
				mDoc.SetBlockAlarm(true);
				// A stored value outside 0 to 99 makes NumericUpDown throw
				// ArgumentOutOfRangeException.
				numMaxRelaunch.Value = Convert.ToInt32(xValue);
				mDoc.SetBlockAlarm(xBlocked);
			}
		}

		public int GetNumberOfMaxRelaunch()
		{
			return (int)numMaxRelaunch.Value;
		}

		public void SaveXml()
		{
			((XmlElement)CDoeUtils.FindDoeChildNode(mDoc.GetXmlFactors(), "options")).SetAttribute("max_relaunch", GetNumberOfMaxRelaunch().ToString());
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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOEOptions));
			this.lblMaxRelaunch = new System.Windows.Forms.Label();
			this.numMaxRelaunch = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numMaxRelaunch)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMaxRelaunch
			// 
			resources.ApplyResources(this.lblMaxRelaunch, "lblMaxRelaunch");
			this.lblMaxRelaunch.Name = "lblMaxRelaunch";
			// 
			// numMaxRelaunch
			// 
			resources.ApplyResources(this.numMaxRelaunch, "numMaxRelaunch");
			this.numMaxRelaunch.Maximum = new decimal(99);
			this.numMaxRelaunch.Value = new decimal(1);
			this.numMaxRelaunch.Name = "numMaxRelaunch";
			this.numMaxRelaunch.ValueChanged += new System.EventHandler(this.numMaxRelaunch_ValueChanged);
			// 
			// ctrlDOEOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblMaxRelaunch);
			this.Controls.Add(this.numMaxRelaunch);
			this.Name = "ctrlDOEOptions";
			((System.ComponentModel.ISupportInitialize)(this.numMaxRelaunch)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void numMaxRelaunch_ValueChanged(object sender, System.EventArgs e)
		{
			// Changes made while the alarm is blocked, such as during LoadXml, are not reported.
			if(!mDoc.GetBlockAlarm() && mDoc.OnModifyAlarm != null)
			{
				mDoc.OnModifyAlarm(this, e);
			}
		}
	}
}
