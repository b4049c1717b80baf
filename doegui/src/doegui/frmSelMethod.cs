/*
 * A small dialog that asks the user to choose between None and DOE with two radio buttons. The
 * constructor pre-checks one of them from the value it is given. OK and Cancel close the dialog
 * through their DialogResult values. The caller then reads the choice through GetSelectedMethod,
 * which maps DOE to 1 and everything else to 0.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace doegui
{
	public class frmSelMethod : System.Windows.Forms.Form
	{
        #region Windows Form Designer generated code

        /// <summary>
        /// Both radio buttons sit directly on the form, so checking one of them unchecks the other.
        /// </summary>
        private System.Windows.Forms.RadioButton rdoNone;
        private System.Windows.Forms.RadioButton rdoDoe;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// This field stays null because InitializeComponent never assigns it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// aSelectedMethod 0 checks None and 1 checks DOE. Any other value leaves both radio
		/// buttons unchanged.
		/// </summary>
		public frmSelMethod(int aSelectedMethod)
		{
            bool needDispose = true;
            try
            {
                InitializeComponent();

                // There is no default case. For example, a value of 2 leaves both buttons as
                // InitializeComponent left them.
                switch (aSelectedMethod)
                {
                    case 0:
                        rdoNone.Checked = true;
                        rdoDoe.Checked = false;

                        break;
                    case 1:
                        rdoNone.Checked = false;
                        rdoDoe.Checked = true;
                        
                        break;
                }
                // needDispose is cleared whatever the switch did, so only an exception from
                // InitializeComponent disposes the form.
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
        /// Returns 1 only when DOE is checked, and 0 otherwise, including when neither button is
        /// checked.
        /// </summary>
        public int GetSelectedMethod()
        {
            int method = 0;
            // Only rdoDoe is tested, so a checked rdoNone and an unchecked pair both give 0.
            if (rdoDoe.Checked)
            {
                method = 1;
            }
            return method;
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
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelMethod));
            this.rdoNone = new System.Windows.Forms.RadioButton();
            this.rdoDoe = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rdoNone
            // 
            resources.ApplyResources(this.rdoNone, "rdoNone");
            this.rdoNone.Name = "rdoNone";
            this.rdoNone.TabStop = true;
            this.rdoNone.UseVisualStyleBackColor = true;
            // 
            // rdoDoe
            // 
            resources.ApplyResources(this.rdoDoe, "rdoDoe");
            this.rdoDoe.Name = "rdoDoe";
            this.rdoDoe.TabStop = true;
            this.rdoDoe.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSelMethod
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.rdoDoe);
            this.Controls.Add(this.rdoNone);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelMethod";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}
