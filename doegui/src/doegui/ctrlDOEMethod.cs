/*
 * Shows the study's DOE design as four radio buttons and a sub-factor count, and keeps them in
 * step with the method node of the factor XML. The constructor reads the node with the document's
 * alarm blocked, and SaveXml writes it back through CDoeUtils.CreateMethodXmlNode. Any later
 * change the user makes goes through OnModify to the document's OnModifyAlarm.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace doegui
{
	/// <summary>
	/// The Method page: the design of the DOE, numbered as CMainDoc.DefineNumberOfRuns numbers them,
	/// and the number of sub-factors of design 3. It loads from and saves to the study's DOE method.
	/// </summary>
	public class ctrlDOEMethod : System.Windows.Forms.UserControl
	{
		private CMainDoc mDoc;
		private RadioButton[] mDesigns;
		private System.Windows.Forms.RadioButton rdoOneFactor;
		private System.Windows.Forms.RadioButton rdoFractionalFactorial;
		private System.Windows.Forms.RadioButton rdoCentralComposite;
		private System.Windows.Forms.RadioButton rdoFactorialComposite;
		private System.Windows.Forms.Label lblSubFactors;
		private System.Windows.Forms.NumericUpDown numSubFactors;
		private System.ComponentModel.Container components = null;

		public ctrlDOEMethod(CMainDoc aDoc)
		{
			mDoc = aDoc;
			InitializeComponent();
			// The array position is the design number stored in the XML: an id of "2" checks
			// rdoCentralComposite.
			mDesigns = new RadioButton[] { rdoOneFactor, rdoFractionalFactorial, rdoCentralComposite, rdoFactorialComposite };

			// Loading is no change of the user's, so the alarm stays blocked meanwhile.
			bool xBlocked = mDoc.GetBlockAlarm();
			mDoc.SetBlockAlarm(true);
			XmlNode xMethod = mDoc.GetXmlFactors().SelectSingleNode("/study/DOE/method");
			if (xMethod != null)
			{
				// NumericUpDown throws ArgumentOutOfRangeException for a stored count outside its
				// range of 1 to 8.
				numSubFactors.Value = Convert.ToInt32(CDoeUtils.GetAttribute(xMethod, "method_numberofsubfactors"));
			}
			// Checking a button runs rdoDesign_CheckedChanged, which enables numSubFactors for the
			// last design; OnModify stays silent because the alarm is still blocked.
			mDesigns[Convert.ToInt32(CDoeUtils.GetAttribute(xMethod, "id"))].Checked = true;
			mDoc.SetBlockAlarm(xBlocked);
		}

		public int GetSelectedMethod()
		{
			// Array.FindIndex returns -1 when no button is checked.
			return Array.FindIndex(mDesigns, delegate(RadioButton r) { return r.Checked; });
		}

		public int GetNumberOfSubFactors()
		{
			return (int)numSubFactors.Value;
		}

		public void SaveXml()
		{
			int xDesign = GetSelectedMethod();
			// Saves the button's text as the design name, and the sub-factor count even while it
			// is disabled.
			CDoeUtils.CreateMethodXmlNode(CDoeUtils.FindDoeNode(mDoc.GetXmlFactors()), xDesign, mDesigns[xDesign].Text, GetNumberOfSubFactors());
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOEMethod));
			this.rdoOneFactor = new System.Windows.Forms.RadioButton();
			this.rdoFractionalFactorial = new System.Windows.Forms.RadioButton();
			this.rdoCentralComposite = new System.Windows.Forms.RadioButton();
			this.rdoFactorialComposite = new System.Windows.Forms.RadioButton();
			this.lblSubFactors = new System.Windows.Forms.Label();
			this.numSubFactors = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numSubFactors)).BeginInit();
			this.SuspendLayout();
			// 
			// rdoOneFactor
			// 
			resources.ApplyResources(this.rdoOneFactor, "rdoOneFactor");
			this.rdoOneFactor.Name = "rdoOneFactor";
			this.rdoOneFactor.CheckedChanged += new System.EventHandler(this.rdoDesign_CheckedChanged);
			// 
			// rdoFractionalFactorial
			// 
			resources.ApplyResources(this.rdoFractionalFactorial, "rdoFractionalFactorial");
			this.rdoFractionalFactorial.Name = "rdoFractionalFactorial";
			this.rdoFractionalFactorial.CheckedChanged += new System.EventHandler(this.rdoDesign_CheckedChanged);
			// 
			// rdoCentralComposite
			// 
			resources.ApplyResources(this.rdoCentralComposite, "rdoCentralComposite");
			this.rdoCentralComposite.Name = "rdoCentralComposite";
			this.rdoCentralComposite.CheckedChanged += new System.EventHandler(this.rdoDesign_CheckedChanged);
			// 
			// rdoFactorialComposite
			// 
			resources.ApplyResources(this.rdoFactorialComposite, "rdoFactorialComposite");
			this.rdoFactorialComposite.Name = "rdoFactorialComposite";
			this.rdoFactorialComposite.CheckedChanged += new System.EventHandler(this.rdoDesign_CheckedChanged);
			// 
			// lblSubFactors
			// 
			resources.ApplyResources(this.lblSubFactors, "lblSubFactors");
			this.lblSubFactors.Name = "lblSubFactors";
			// 
			// numSubFactors
			// 
			resources.ApplyResources(this.numSubFactors, "numSubFactors");
			this.numSubFactors.Minimum = new decimal(1);
			this.numSubFactors.Maximum = new decimal(8);
			this.numSubFactors.Value = new decimal(1);
			this.numSubFactors.Enabled = false;
			this.numSubFactors.Name = "numSubFactors";
			this.numSubFactors.ValueChanged += new System.EventHandler(this.numSubFactors_ValueChanged);
			// 
			// ctrlDOEMethod
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rdoOneFactor);
			this.Controls.Add(this.rdoFractionalFactorial);
			this.Controls.Add(this.rdoCentralComposite);
			this.Controls.Add(this.rdoFactorialComposite);
			this.Controls.Add(this.lblSubFactors);
			this.Controls.Add(this.numSubFactors);
			this.Name = "ctrlDOEMethod";
			((System.ComponentModel.ISupportInitialize)(this.numSubFactors)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void OnModify(EventArgs e)
		{
			if(!mDoc.GetBlockAlarm() && mDoc.OnModifyAlarm != null)
			{
				mDoc.OnModifyAlarm(this, e);
			}
		}

		// Only design 3 takes sub-factors.
		private void rdoDesign_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for the button that loses the check as well as the one that
			// gains it; only the one that gains it acts, so one switch is reported once.
			if(((RadioButton)sender).Checked)
			{
				numSubFactors.Enabled = rdoFactorialComposite.Checked;
				OnModify(e);
			}
		}

		private void numSubFactors_ValueChanged(object sender, System.EventArgs e)
		{
			OnModify(e);
		}
	}
}
