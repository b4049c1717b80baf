/*
 * User control for one message criterion: SetData fills the goal list and the weight box from the
 * criterion's XML attributes, and GetData writes the choices back. GetData maps the goal index to
 * the word at the same position in the goal attribute, so the items SetData listed must still
 * match that attribute. Weight edits are checked by the shared document when the box validates and
 * are reported to it as modifications.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Resources;


namespace doegui
{
    public partial class panelMsgCriteria : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared document that supplies the alarm block, the modification event and the weight
        /// check.
        /// </summary>
        CMainDoc mDoc;
        #region Constructors and Destructors
        /// <summary>
        /// If InitializeComponent throws, the half-built control is disposed before the exception
        /// leaves. The "what" box starts on its first designer item, and SetData never changes it.
        /// </summary>
        public panelMsgCriteria(CMainDoc aDoc)
        {
            mDoc = aDoc;
            bool InitializeComponentCalled = false;
            try
            {
                InitializeComponent();
                cmboWhat.SelectedIndex = 0;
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
        /// Replaces the goal items with the words of the space-separated goal attribute; each shows
        /// as the resource string named by the word, or as the word itself when no such string
        /// exists. A node without goal leaves the control unchanged. A goal_selected of "minimize"
        /// picks the first item and any other value picks the second.
        /// </summary>
        public void SetData(System.Xml.XmlNode xNode)
        {
            int idx;

            string[] goalList;
            string goalStr;
            char[] splitChars = new char[] { ' ' };
       
            XmlAttribute goalAttr, weightAttr, goalSelAttr;

            System.Resources.ResourceManager resourceManager = null;

            resourceManager = new ResourceManager("doegui.doegui", this.GetType().Assembly);

            goalAttr = xNode.Attributes["goal"];
	        if(goalAttr == null)
		        return;

	        cmboGoal.Items.Clear();

	        goalList = goalAttr.Value.Split(splitChars);

	        for (idx = 0; idx < goalList.Length; idx++)
            {
                goalStr = resourceManager.GetString(goalList[idx]);
		        if (goalStr == null)
			        cmboGoal.Items.Add(goalList[idx]);
		        else
			        cmboGoal.Items.Add(goalStr);
	        }

            goalSelAttr = xNode.Attributes["goal_selected"];

	        idx = 0;
	        if(goalSelAttr != null)
	        {
		        if (goalSelAttr.Value == "minimize")
			        idx = 0;
		        else
			        idx = 1;
	        }
	        if(idx >= 0 && idx < cmboGoal.Items.Count) cmboGoal.SelectedIndex = idx;

            weightAttr = xNode.Attributes["weight"];
            // Setting the text raises TextChanged, which reports a modification unless the alarm
            // block is already on; this method never turns the block on.
            if(weightAttr != null)
                txtWeight.Text = weightAttr.Value;
            else
                txtWeight.Text = "1.0" ;

        }
        /// <summary>
        /// Writes the chosen goal, as the word SetData listed, and the weight back into the
        /// criterion's XML.
        /// </summary>
        public void GetData(System.Xml.XmlNode xNode)
        {
            CDoeUtils.SetSelectedWord(xNode, "goal", "goal_selected", cmboGoal.SelectedIndex);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelMsgCriteria));
            this.txtWeight = new System.Windows.Forms.TextBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.lblOnWhat = new System.Windows.Forms.Label();
            this.cmboWhat = new System.Windows.Forms.ComboBox();
            this.lblWeighting = new System.Windows.Forms.Label();
            this.lblGoal = new System.Windows.Forms.Label();
            this.cmboGoal = new System.Windows.Forms.ComboBox();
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
            this.panelMain.Controls.Add(this.lblOnWhat);
            this.panelMain.Controls.Add(this.cmboWhat);
            this.panelMain.Controls.Add(this.txtWeight);
            this.panelMain.Controls.Add(this.lblWeighting);
            this.panelMain.Controls.Add(this.lblGoal);
            this.panelMain.Controls.Add(this.cmboGoal);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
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
            resources.GetString("cmboWhat.Items")};
            this.cmboWhat.Items.AddRange(whatItems);
            this.cmboWhat.Name = "cmboWhat";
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

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "panelMsgCriteria";
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Forwards each edit to the document's modification event, except while the document
        /// blocks alarms.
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
