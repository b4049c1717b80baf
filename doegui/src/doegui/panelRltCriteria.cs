/*
 * User control for one result criterion: SetData fills the goal and type lists and the weight box
 * from the criterion's XML attributes, and GetData writes the selections back. GetData maps each
 * combo index to the word at the same position in its source attribute. The shared document's
 * alarm block stays on while SetData fills the controls, so loading a node is not reported as a
 * user edit. Later weight edits are checked on validation and reported as modifications.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Resources;
namespace doegui
{
    public partial class panelRltCriteria : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared document that supplies the alarm block, the modification event and the weight
        /// check.
        /// </summary>
        CMainDoc mDoc;
        #region Constructors and Destructors
        /// <summary>
        /// A failing InitializeComponent disposes the control before the exception propagates.
        /// </summary>
        public panelRltCriteria(CMainDoc aDoc)
        {
            mDoc = aDoc;
            bool InitializeComponentCalled = false;
            try
            {
                InitializeComponent();
                InitializeComponentCalled = true;
            }
            finally
            {
                if (!InitializeComponentCalled) base.Dispose(true);
            }
        }
        #endregion Constructors and Destructors
        #region Methods
        /// <summary>
        /// Each word in the goal and type attributes shows as the resource string of that name, or
        /// as the word itself when none exists.
        /// </summary>
        public void SetData(System.Xml.XmlNode xNode)
        {
            int index;
            XmlAttribute goalAttr, whatAttr;
        
            string[] goalList, whatList;
            string goalStr, whatStr;

            char[] splitChars = new char[] {' '};

            XmlAttribute weightAttr;

            System.Resources.ResourceManager resourceManager = null;

            goalAttr = whatAttr = null;


            mDoc.SetBlockAlarm(true);
            resourceManager = new ResourceManager("doegui.doegui", this.GetType().Assembly);

            goalAttr = xNode.Attributes["goal"];
	        // Early returns lower the alarm block too, so later edits are reported.
	        if(goalAttr == null)
	        {
		        mDoc.SetBlockAlarm(false);
		        return;
	        }

	        cmboGoal.Items.Clear();

	        goalList = goalAttr.Value.Split(splitChars);

	        for (index = 0; index < goalList.Length; index++)
            {
                goalStr = resourceManager.GetString(goalList[index]);
		        if (goalStr == null)
			        cmboGoal.Items.Add(goalList[index]);
		        else
			        cmboGoal.Items.Add(goalStr);
	        }

            // Only "minimize" maps to the first goal item; any other stored goal selects the
            // second.
            XmlAttribute goalSelAttr = xNode.Attributes["goal_selected"];
	        int idx = 0;
	        if(goalSelAttr != null)
	        {
		        if (goalSelAttr.Value == "minimize")
			        idx = 0;
		        else
			        idx = 1;
	        }
	        if(idx >= 0 && idx < cmboGoal.Items.Count) cmboGoal.SelectedIndex = idx;

            // Without a type attribute the fill ends with the goal set, while the type list and
            // weight stay as they were.
            whatAttr = xNode.Attributes["type"];
            if (whatAttr == null)
            {
                mDoc.SetBlockAlarm(false);
                return;
            }
            cmboWhat.Items.Clear();
            whatList = whatAttr.Value.Split(splitChars);

            for (index = 0; index < whatList.Length; index += 1)
            {
                whatStr = resourceManager.GetString(whatList[index]);
                if (whatStr == null)
                    cmboWhat.Items.Add(whatList[index]);
                else
                    cmboWhat.Items.Add(whatStr);
            }

            // The stored type maps through a fixed word order, average through standard_deviation
            // to 0 through 4. An unknown word selects the first item, and an index beyond the list
            // leaves the selection unchanged.
            XmlAttribute whatSelAttr = xNode.Attributes["type_selected"];
	        idx = 0;
	        if(whatSelAttr != null)
	        {
		        if ((whatSelAttr.Value == "average"))
			        idx = 0;
		        else if ((whatSelAttr.Value == "minimum"))
			        idx = 1;
		        else if ((whatSelAttr.Value == "maximum"))
			        idx = 2;
		        else if ((whatSelAttr.Value == "range"))
			        idx = 3;
		        else if ((whatSelAttr.Value == "standard_deviation"))
			        idx = 4;
	        }
	        if(idx >= 0 && idx < cmboWhat.Items.Count) cmboWhat.SelectedIndex = idx;


            weightAttr = xNode.Attributes["weight"];
            // An empty weight attribute also shows 1.0, while a missing one does the same.
            if(weightAttr != null && weightAttr.Value.Length > 0 )
                txtWeight.Text = weightAttr.Value;
            else
                txtWeight.Text = "1.0";

            mDoc.SetBlockAlarm(false);
        }

        /// <summary>
        /// Writes the chosen goal and type, as the words SetData listed, and the weight back into the
        /// criterion's XML.
        /// </summary>
        public void GetData(System.Xml.XmlNode xNode)
        {
            CDoeUtils.SetSelectedWord(xNode, "goal", "goal_selected", cmboGoal.SelectedIndex);
            CDoeUtils.SetSelectedWord(xNode, "type", "type_selected", cmboWhat.SelectedIndex);
            ((XmlElement)xNode).SetAttribute("weight", txtWeight.Text);
        }

        /// <summary>
        /// A weight that is no number above 0 is refused.
        /// </summary>
        void txtWeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !mDoc.CheckWeight(txtWeight.Text, lblWeighting.Text);
        }

        void DisposeComponents()
        {
            if (components != null)
            {
                System.IDisposable disposable = components;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
        void InitializeComponent()
        {
            object[] whatItems;
            object[] goalItems = null;

            whatItems = null;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (panelRltCriteria));
            this.txtWeight = new System.Windows.Forms.TextBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.lblWeighting = new System.Windows.Forms.Label();
            this.lblGoal = new System.Windows.Forms.Label();
            this.cmboGoal = new System.Windows.Forms.ComboBox();
            this.lblOnWhat = new System.Windows.Forms.Label();
            this.cmboWhat = new System.Windows.Forms.ComboBox();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtWeight
            // 
            resources.ApplyResources(this.txtWeight, "txtWeight");
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.TextChanged += new System.EventHandler(this.txtWeight_TextChanged);
            this.txtWeight.Validating += new System.ComponentModel.CancelEventHandler(this.txtWeight_Validating);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.txtWeight);
            this.panelMain.Controls.Add(this.lblWeighting);
            this.panelMain.Controls.Add(this.lblGoal);
            this.panelMain.Controls.Add(this.cmboGoal);
            this.panelMain.Controls.Add(this.lblOnWhat);
            this.panelMain.Controls.Add(this.cmboWhat);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // lblWeighting
            // 
            resources.ApplyResources(this.lblWeighting, "lblWeighting");
            this.lblWeighting.Name = "lblWeighting";
            // 
            // lblGoal
            // 
            resources.ApplyResources(this.lblGoal, "lblGoal");
            this.lblGoal.Name = "lblGoal";
            // 
            // cmboGoal
            // 
            resources.ApplyResources(this.cmboGoal, "cmboGoal");
            this.cmboGoal.FormattingEnabled = true;
            goalItems = new object[] {
            resources.GetString("cmboGoal.Items"),
            resources.GetString("cmboGoal.Items1"),
            resources.GetString("cmboGoal.Items2")};
            this.cmboGoal.Items.AddRange(goalItems);
            this.cmboGoal.Name = "cmboGoal";
            // 
            // lblOnWhat
            // 
            resources.ApplyResources(this.lblOnWhat, "lblOnWhat");
            this.lblOnWhat.Name = "lblOnWhat";
            // 
            // cmboWhat
            // 
            resources.ApplyResources(this.cmboWhat, "cmboWhat");
            this.cmboWhat.FormattingEnabled = true;
            whatItems = new object[] {
            resources.GetString("cmboWhat.Items"),
            resources.GetString("cmboWhat.Items1"),
            resources.GetString("cmboWhat.Items2"),
            resources.GetString("cmboWhat.Items3"),
            resources.GetString("cmboWhat.Items4")};
            this.cmboWhat.Items.AddRange(whatItems);
            this.cmboWhat.Name = "cmboWhat";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "panelRltCriteria";
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reports each edit to the document, except while SetData holds the alarm block.
        /// </summary>
        void txtWeight_TextChanged(object sender, System.EventArgs e)
        {
            if (mDoc.GetBlockAlarm() == false && mDoc.OnModifyAlarm != null)
                mDoc.OnModifyAlarm(this, e);
        }

        /// <summary>
        /// Disposes the designer container first, and the base control even if that step throws.
        /// </summary>
        protected override void Dispose(bool aDisposing)

        {
        if (aDisposing)
        {
        try
        {
              DisposeComponents();
        }
        finally
        {
             base.Dispose(true);
        }
        }
        else base.Dispose(false);
       }
       #endregion Methods
    #region IDisposable Members

    #endregion IDisposable Members

    #region Attributes
    System.Windows.Forms.TextBox txtWeight;
    System.Windows.Forms.Panel panelMain;
    System.Windows.Forms.Label lblWeighting;
    System.Windows.Forms.Label lblGoal;
    System.Windows.Forms.ComboBox cmboGoal;
    System.Windows.Forms.Label lblOnWhat;
    System.Windows.Forms.ComboBox cmboWhat;
    System.ComponentModel.Container components;
    #endregion Attributes
    #region Associations
    #endregion Associations
    #region Inner Classes
    #endregion Inner Classes
    }
}
