/*
 * Lets the user choose one of two warp criteria types, critical dimension or node list, in a
 * dialog. The caller passes the current type as 0 or 1, shows the form, then reads the choice back
 * as 0 or 1 through GetSelectedType. OK and Cancel close the form through their DialogResult
 * values, with no click handlers.
 */
namespace doegui
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class frmSelWarpCriteriaType : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rdoCriticalDimension;
		private System.Windows.Forms.RadioButton rdoNodeList;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 0 checks critical dimension and 1 checks node list. Any other value leaves both buttons
		/// as the designer set them.
		/// </summary>
		public frmSelWarpCriteriaType(int aSelectedType)
		{
			// The radio buttons exist only after this call, so the switch below must follow it.
			InitializeComponent();

			switch(aSelectedType)
			{
				case 0:
					rdoCriticalDimension.Checked = true;
					rdoNodeList.Checked = false;
					break;

				case 1:
					rdoCriticalDimension.Checked = false;
					rdoNodeList.Checked = true;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Returns 1 only when node list is checked. Otherwise it returns 0, even when neither
		/// button is checked.
		/// </summary>
		public int GetSelectedType()
		{
			int iSelectedType = 0;

			if(rdoNodeList.Checked == true)
			{
				iSelectedType = 1;
			}

			return iSelectedType;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSelWarpCriteriaType));
			this.rdoCriticalDimension = new System.Windows.Forms.RadioButton();
			this.rdoNodeList = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rdoCriticalDimension
			// 
			resources.ApplyResources(this.rdoCriticalDimension, "rdoCriticalDimension");
			this.rdoCriticalDimension.Name = "rdoCriticalDimension";
			this.rdoCriticalDimension.TabStop = true;
			this.rdoCriticalDimension.UseVisualStyleBackColor = true;
			// 
			// rdoNodeList
			// 
			resources.ApplyResources(this.rdoNodeList, "rdoNodeList");
			this.rdoNodeList.Name = "rdoNodeList";
			this.rdoNodeList.TabStop = true;
			this.rdoNodeList.UseVisualStyleBackColor = true;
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
			// frmSelWarpCriteriaType
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.rdoNodeList);
			this.Controls.Add(this.rdoCriticalDimension);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSelWarpCriteriaType";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
