/*
 * Shows one label whose text and layout come from the control's resources; the constructor
 * disposes the control if InitializeComponent throws.
 */
using System.Windows.Forms;

namespace doegui
{
    public class ctrlDOESummary : UserControl
    {
		CMainDoc mDoc;
		private Label label1;
		private System.ComponentModel.Container components;

		public ctrlDOESummary(CMainDoc aDoc)
        {
			mDoc = aDoc;

			// bInitialized becomes true only after InitializeComponent succeeds. On failure the
			// control is disposed before the exception propagates.
			bool bInitialized = false;
			try
			{
				InitializeComponent();
				bInitialized = true;
			}
			finally
			{
				
				if (!bInitialized)
				{
					this.Dispose(true);
				}
			}

		}

		/// <summary>
		/// The container, if any, is disposed before the base class, and the finally block still
		/// runs base disposal when that step throws.
		/// </summary>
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
					base.Dispose(aDisposing);
				}
			}
			else
			{
				base.Dispose(aDisposing);
			}
		}


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOESummary));
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			//ctrlDOESummary
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Name = "ctrlDOESummary";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
