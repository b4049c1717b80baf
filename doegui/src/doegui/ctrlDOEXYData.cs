/*
 * Shows the X/Y points of one factor node in an editable grid, keeps the range edits in a
 * CFactorData cached in a Hashtable that the caller owns, and drives a popup plot of the same
 * rows. SetXmlNode picks the node that holds the point pairs and finds the factor data by name, or
 * reads it. SetGrid then fills one row per X/Y child pair, converting SI values to display units
 * and adding missing selected attributes and min/max nodes to the XML. CellBeginEdit and
 * CellEndEdit keep the text from before an edit, so they can undo non-numbers and detect changes.
 * When focus leaves, UpdateFactorData runs ReadGrid, which converts the displayed ranges back to
 * SI and stores them according to the component index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace doegui
{
    public partial class ctrlDOEXYData : UserControl
    {
        /// <summary>
        /// Supplies the doe data document used by ReadFromXml, the modify alarm and its block flag,
        /// and is passed to the plot form.
        /// </summary>
        private CMainDoc mDoc;
        private XmlNode mXmlNode; // mXmlNode is the factor node in CFactor in DOE Setup
        int mCmptIndex; // 0: X, 1: Y, 2:XY
        string mOldCellContent; // cell value before editing
        /// <summary>
        /// Name-keyed cache of CFactorData given by the caller of SetXmlNode; this control adds
        /// entries for factors it reads and never removes any.
        /// </summary>
        private Hashtable mFactorDataMap;

        private System.Windows.Forms.CheckBox chkShowXYPlot;
        /// <summary>
        /// Columns are added to the grid in this order, so cell 0 is the check box and cells 1 to 6
        /// are X, Xmin, Xmax, Y, Ymin, Ymax; SetGrid, ReadGrid, CellClick and FillChartData all
        /// index cells by these numbers.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn clmCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmX;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmMinX;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmMaxX;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmY;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmMinY;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmMaxY;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.DataGridView gridXYData;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The plot form is created once, after InitializeComponent, and starts hidden; mXyPlot is
        /// null until then, which is why the VisibleChanged handler checks it.
        /// </summary>
        public ctrlDOEXYData(CMainDoc aDoc)
        {
            this.mDoc = aDoc;
            mXmlNode = null;
            mXyPlot = null;
            InitializeComponent();
            mXyPlot = new frmDOEXYPlot(mDoc);
            mXyPlot.Visible = false;          
            mXyPlot.FormClosing += new FormClosingEventHandler(frmDOEXYPlot_FormClosing);
        }
        /// <summary>
        /// Returns the stored node itself for the XY component or when none is set, and its parent
        /// for the X or Y component.
        /// </summary>
        public XmlNode GetXmlNode()
        {
            XmlNode node = null;
            // mXmlNode is the factor node of CFactor. we should return the tcod node
            /// XmlNode mXmlNode can also be value node (new added data point in block doe.cfg)
            if (mXmlNode == null || mCmptIndex == CFactorData.enumXYCmpt.XY) //when user clicked on X Y, or block doe. X or Y is the CheckBox node
            {
                node = mXmlNode;
            }
            else
            {
                node = mXmlNode.ParentNode;
            }
            return node;
        }
        public int GetCmptIndex()
        {
            return this.mCmptIndex;
        }
        /// <summary>
        /// Returns at once on a null node, leaving the previous node, component and map in place. A
        /// cached CFactorData is reused when its name is known. Otherwise a new one is read from
        /// the XML and cached only if ReadFromXml succeeds, but the new object fills the grid
        /// either way.
        /// </summary>
        public void SetXmlNode(XmlNode aNode, int icmpt, Hashtable aFactorDataMap)
        {
            CFactorData factorData = null;
            String factorName = null;
            XmlNode tcodNode = null;
            if (aNode == null)
            {
                return;
            }

            this.mFactorDataMap = aFactorDataMap;
            this.mCmptIndex = icmpt;

            if (aNode.Name == "factor")
            {
                mXmlNode = aNode.FirstChild;
            }
            else
            {
                mXmlNode = aNode;
            }
            tcodNode = mXmlNode;
            // tcodNode is always the tcod-level node: the node itself if it is named "tcod",
            // otherwise its parent. SetGrid reads the X/Y children from it.
            if (mXmlNode.Name != "tcod")
                tcodNode = mXmlNode.ParentNode;

            if (aNode.Name == "value")  //for block doe, each data point xml structure is Value.tcod.index ..., we will use value.symbol to be unique
            {
                factorName = CDoeUtils.GetAttribute(aNode, "symbol");
            }
            else
            {
                factorName = CFactorData.GetName(tcodNode); //for factors.. factor.tcod..
            }
            if (mFactorDataMap.Contains(factorName))
            {
                factorData = (CFactorData)mFactorDataMap[factorName];
            }
            else
            {
                factorData = new CFactorData(mXmlNode); // need to re-new the factor data, since we may have changed the tco
                if (factorData.ReadFromXml(mXmlNode, mDoc.GetXmlDoeDat()))
                {
                    factorData.SetName(factorName);
                    factorData.SetCmptIndex(mCmptIndex);
                    mFactorDataMap.Add(factorData.GetName(), factorData);//we did not save the factors info in xml, it should update 
                    //every time user changes the xml or the grid
                }
            }
            // The grid reads the point pairs from tcodNode, not from mXmlNode.
            SetGrid(tcodNode, factorData);
        }
        // To update the factor data Hash Table
        public CFactorData UpdateFactorData()
        {
            // Stays null until SetXmlNode has supplied a map. The entry is looked up under
            // CFactorData.GetName(mXmlNode), and null is returned if it is missing or null. A
            // found entry is overwritten in place from the grid, so every holder of the shared map
            // sees the change.
            if (mFactorDataMap == null)
                return null;
            
            CFactorData factorData = null;
            String factorName = null;

            CFactorData returnData = null;
            factorName = CFactorData.GetName(mXmlNode);
            if (mFactorDataMap.Contains(factorName))
            {
                factorData = (CFactorData)mFactorDataMap[factorName];
                if (factorData != null)
                {
                    ReadGrid(factorData);
                    returnData = factorData;
                }
            }
            return returnData;
        }

        // X-Y plot popup window
        private frmDOEXYPlot mXyPlot;

        /// <summary>
        /// Called from Dispose; nothing is disposed while components is null.
        /// </summary>
        private void ReleaseComponents() { if (components != null) components.Dispose(); }




        /// <summary>
        /// Clears the grid first, so a null factor data leaves the grid empty.
        /// </summary>
        protected void SetGrid(XmlNode aXmlNode, CFactorData aFactorData)
        {
            XmlNode firstXNode;
            XmlAttribute att;
            XmlNode firstYNode = null;
            att = null;
            String[] cellValues;
            String unitNameX = null;
            XmlNode valueNode;
            XmlAttribute attr;
            string attrInner;
            //aXmlNode is the tcod node, except Block doe
            //for Block doe, aXmlNode is the value.Tcod... factor

            String tcodUnit;
            int i;

            gridXYData.Rows.Clear();

            if (aFactorData == null)
            {
                return;
            }

            // The component index is the one the control was given, as ReadGrid reads it, even for
            // a factor already cached under an earlier index.
            int icmpt = mCmptIndex;
            // The check box column is hidden. X mode hides the Y range columns, Y mode hides the X
            // range columns, and XY shows all four.
            this.clmCheckBox.Visible = false;
            this.clmMinX.Visible = (icmpt != CFactorData.enumXYCmpt.Y);
            this.clmMaxX.Visible = (icmpt != CFactorData.enumXYCmpt.Y);
            this.clmMinY.Visible = (icmpt != CFactorData.enumXYCmpt.X);
            this.clmMaxY.Visible = (icmpt != CFactorData.enumXYCmpt.X);

            // Labels are reset here because the code below appends to them. For symbol s and unit
            // u the X label reads "X: s [u]"; when the unit lookup gives null, the bracket part is
            // left off.
            lblX.Text = "X: ";
            lblY.Text = "Y: ";

            firstXNode = aXmlNode.FirstChild; //first X point, carries the point name
            if (firstXNode != null && firstXNode.Attributes != null)
            {
                tcodUnit = CDoeUtils.GetAttribute(firstXNode, "unit");
                att = firstXNode.Attributes["symbol"]; //point symbol
                if (att != null)
                {
                    lblX.Text += att.Value;
                    if (tcodUnit != null)
                        lblX.Text += " [" + tcodUnit + "]";
                    clmX.HeaderText = "X";
                    clmMinX.HeaderText = "Xmin";
                    clmMaxX.HeaderText = "Xmax";
                }
                // The Y point is taken to be the sibling right after the first X point.
                firstYNode = firstXNode.NextSibling;
                if (firstYNode != null && firstYNode.Attributes != null)//Y is valid for this tcod
                {
                    tcodUnit = CDoeUtils.GetAttribute(firstYNode, "unit");
                    att = firstYNode.Attributes["symbol"];
                    if (att != null)
                    {
                        lblY.Text += att.Value;
                        if (tcodUnit != null)
                            lblY.Text += " [" + tcodUnit + "]";
                        clmY.HeaderText = "Y";
                        clmMinY.HeaderText = "Ymin";
                        clmMaxY.HeaderText = "Ymax";
                    }
                }            
            }

            // Children alternate X, Y, X, Y, so integer division gives the row count; with 5
            // children cnt is 2 and the fifth child gets no row.
            int cnt = aXmlNode.ChildNodes.Count / 2;
            // Unit names come from the factor's tcod id; when a name is null, the stored SI values
            // are shown unconverted.
            unitNameX = CDoeUtils.doeGetTcodUnitName(aFactorData.GetTcodId(), CFactorData.enumXYCmpt.X);
            String unitNameY = CDoeUtils.doeGetTcodUnitName(aFactorData.GetTcodId(), CFactorData.enumXYCmpt.Y);

            cellValues = new String[6] { "x", "x_min", "x_max", "y", "y_min", "y_max" };

            for (i = 0; i < cnt; i++)
            {
                bool selectAtt = false;
                valueNode = aXmlNode.ChildNodes[i * 2]; // xpoint
                // The point value is the text of the value node's first child.
                double value = CDoeUtils.StringToDouble(valueNode.FirstChild.Value);
                if (unitNameX != null)
                {
                    value = CDoeUtils.doeConvertValueSIToCurrent(value, unitNameX);
                }
                cellValues[0] = CDoeUtils.SynRltValueToStr(value); // x point value
                
                // A missing selected attribute is written into the XML as "1", so displaying a
                // factor marks those points as selected in the document.
                attrInner = CDoeUtils.GetAttribute(valueNode, "selected");
                if (attrInner == null)
                {
                    attr = valueNode.OwnerDocument.CreateAttribute("selected");
                    attr.Value = "1";
                    valueNode.Attributes.Append(attr);
                    selectAtt = true;
                }
                else
                {
                    selectAtt = (attrInner == "1");
                }
                // Min/max child nodes are added only for the component being edited, and only when
                // the value node has fewer than three children.
                if (icmpt == CFactorData.enumXYCmpt.X)
                {
                    if (!valueNode.HasChildNodes || valueNode.ChildNodes.Count < 3)
                    {
                        CDoeUtils.AppendMinMaxOnValueNode(valueNode, i, CFactorData.enumXYCmpt.X, aFactorData);
                    }
                }

                // Ranges come from the factor data, not from the XML, and are converted from SI in
                // the same way as the point value.
                double min = aFactorData.GetPointMin(i, CFactorData.enumXYCmpt.X);
                double max = aFactorData.GetPointMax(i, CFactorData.enumXYCmpt.X);

                if (unitNameX != null)
                {
                    min = CDoeUtils.doeConvertValueSIToCurrent(min, unitNameX);
                    max = CDoeUtils.doeConvertValueSIToCurrent(max, unitNameX);
                }
                cellValues[1] = CDoeUtils.SynRltValueToStr(min);
                cellValues[2] = CDoeUtils.SynRltValueToStr(max);
                valueNode = aXmlNode.ChildNodes[i * 2 + 1]; // ypoint
                double valueY = CDoeUtils.StringToDouble(valueNode.FirstChild.Value);
                if (unitNameY != null)
                {
                    valueY = CDoeUtils.doeConvertValueSIToCurrent(valueY, unitNameY);
                }
                cellValues[3] = CDoeUtils.SynRltValueToStr(valueY); // y point value
                // This replaces the flag read from the X node, so the row's check box shows the Y
                // node's selected state.
                attrInner = CDoeUtils.GetAttribute(valueNode, "selected");
                if (attrInner == null)
                {
                    attr = valueNode.OwnerDocument.CreateAttribute("selected");
                    attr.Value = "1";
                    valueNode.Attributes.Append(attr);
                    selectAtt = true;
                }
                else
                {
                    selectAtt = (attrInner == "1");
                }
                if (icmpt == CFactorData.enumXYCmpt.Y)
                {
                    if (!valueNode.HasChildNodes || valueNode.ChildNodes.Count < 3)
                    {
                        CDoeUtils.AppendMinMaxOnValueNode(valueNode, i, CFactorData.enumXYCmpt.Y, aFactorData);
                    }
                }
                double minY = aFactorData.GetPointMin(i, CFactorData.enumXYCmpt.Y);
                double maxY = aFactorData.GetPointMax(i, CFactorData.enumXYCmpt.Y);
                if (unitNameY != null)
                {
                    minY = CDoeUtils.doeConvertValueSIToCurrent(minY, unitNameY);
                    maxY = CDoeUtils.doeConvertValueSIToCurrent(maxY, unitNameY);
                }
                cellValues[4] = CDoeUtils.SynRltValueToStr(minY);
                cellValues[5] = CDoeUtils.SynRltValueToStr(maxY);
                // add to grid
                int j = gridXYData.Rows.Add();
                gridXYData.Rows[j].Cells[0].Value = selectAtt;
                for (int k = 0; k < 6; k++)
                {
                    gridXYData.Rows[j].Cells[k + 1].Value = cellValues[k];
                }
            }
        }
        // read the grid values into the factor data, converted to SI units
        // aFactorData is the current factor data,
        protected CFactorData ReadGrid(CFactorData aFactorData)
        {
            String unitNameX = null;
            double pmax;
            double pmin;
            // A null argument gets a fresh CFactorData built on mXmlNode; UpdateFactorData never
            // passes null.
            if (aFactorData == null)
            {
                aFactorData = new CFactorData(mXmlNode);
            }
            // Commits a cell that is still being edited, so its text is the one read below.
            gridXYData.EndEdit();
            DataGridViewRow row = null;

            int ptcnt = gridXYData.Rows.Count;
            // The point count follows the grid rows, which SetGrid built one per X/Y pair and
            // which the user cannot add or delete.
            aFactorData.SetNumberOfPts(ptcnt);
            aFactorData.SetCmptIndex(mCmptIndex);// may changed in tcod tree

            // Unlike SetGrid, an empty unit name also skips conversion here.
            unitNameX = CDoeUtils.doeGetTcodUnitName(aFactorData.GetTcodId(), CFactorData.enumXYCmpt.X);
            String unitNameY = CDoeUtils.doeGetTcodUnitName(aFactorData.GetTcodId(), CFactorData.enumXYCmpt.Y);
            int i;
            // The edited component keeps both of its range cells, while the other component is
            // pinned to its point value. In X mode, a row with X=5, Xmin=4, Xmax=6, Y=2 stores an
            // X range of 4 to 6 and a Y range of 2 to 2, before any unit conversion.
            switch (mCmptIndex)
            {
                case CFactorData.enumXYCmpt.X:
                    for (i = 0; i < ptcnt; i++)
                    {
                        row = gridXYData.Rows[i];
                        pmin = CDoeUtils.StringToDouble(row.Cells[2].Value);
                        pmax = CDoeUtils.StringToDouble(row.Cells[3].Value);
                        double pY = CDoeUtils.StringToDouble(row.Cells[4].Value);
                        if (!string.IsNullOrEmpty(unitNameX))
                        {
                            pmin = CDoeUtils.doeConvertValueCurrentToSI(pmin, unitNameX);
                            pmax = CDoeUtils.doeConvertValueCurrentToSI(pmax, unitNameX);
                        }
                        if (!string.IsNullOrEmpty(unitNameY))
                        {
                            pY = CDoeUtils.doeConvertValueCurrentToSI(pY, unitNameY);
                        }
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.X, pmin);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.X, pmax);
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.Y, pY);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.Y, pY);
                    } // end for
                    break;
                // Mirror of the X case: X is pinned to the value in cell 1, and the Y range is
                // read from cells 5 and 6.
                case CFactorData.enumXYCmpt.Y:
                    for (i = 0; i < ptcnt; i++)
                    {
                        row = gridXYData.Rows[i];
                        double pX = CDoeUtils.StringToDouble(row.Cells[1].Value);
                        pmin = CDoeUtils.StringToDouble(row.Cells[5].Value);
                        pmax = CDoeUtils.StringToDouble(row.Cells[6].Value);
                        if (!string.IsNullOrEmpty(unitNameX))
                        {
                            pX = CDoeUtils.doeConvertValueCurrentToSI(pX, unitNameX);
                        }
                        if (!string.IsNullOrEmpty(unitNameY))
                        {
                            pmin = CDoeUtils.doeConvertValueCurrentToSI(pmin, unitNameY);
                            pmax = CDoeUtils.doeConvertValueCurrentToSI(pmax, unitNameY);
                        }
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.X, pX);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.X, pX);
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.Y, pmin);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.Y, pmax);
                    } // end for
                    break;//for "Y"
                // XY, and any other index, reads both ranges; the point cells 1 and 4 are not
                // read.
                default:
                    for (i = 0; i < ptcnt; i++)
                    {
                        row = gridXYData.Rows[i];
                        pmin = CDoeUtils.StringToDouble(row.Cells[2].Value);
                        pmax = CDoeUtils.StringToDouble(row.Cells[3].Value);
                        double pYMin = CDoeUtils.StringToDouble(row.Cells[5].Value);
                        double pYMax = CDoeUtils.StringToDouble(row.Cells[6].Value);
                        if (!string.IsNullOrEmpty(unitNameX))
                        {
                            pmin = CDoeUtils.doeConvertValueCurrentToSI(pmin, unitNameX);
                            pmax = CDoeUtils.doeConvertValueCurrentToSI(pmax, unitNameX);
                        }
                        if (!string.IsNullOrEmpty(unitNameY))
                        {
                            pYMin = CDoeUtils.doeConvertValueCurrentToSI(pYMin, unitNameY);
                            pYMax = CDoeUtils.doeConvertValueCurrentToSI(pYMax, unitNameY);
                        }
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.X, pmin);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.X, pmax);
                        aFactorData.SetPointMin(i, CFactorData.enumXYCmpt.Y, pYMin);
                        aFactorData.SetPointMax(i, CFactorData.enumXYCmpt.Y, pYMax);
                    } // end for
                    break;
            } // end switch
            return aFactorData;
        }

        /// <summary>
        /// Layout and texts come from the resource file. The grid allows no added or deleted rows,
        /// and the X and Y point columns are read-only, so only the range cells and the check box
        /// can be edited.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDOEXYData));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkShowXYPlot = new System.Windows.Forms.CheckBox();
            this.lblY = new System.Windows.Forms.Label();
            this.lblX = new System.Windows.Forms.Label();
            this.gridXYData = new System.Windows.Forms.DataGridView();
            this.clmCheckBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.clmX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmMinX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmMaxX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmMinY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmMaxY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridXYData)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkShowXYPlot);
            this.panel1.Controls.Add(this.lblY);
            this.panel1.Controls.Add(this.lblX);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // chkShowXYPlot
            // 
            resources.ApplyResources(this.chkShowXYPlot, "chkShowXYPlot");
            this.chkShowXYPlot.Name = "chkShowXYPlot";
            this.chkShowXYPlot.UseVisualStyleBackColor = true;
            this.chkShowXYPlot.CheckedChanged += new System.EventHandler(this.chkShowXYPlot_CheckedChanged);
            // 
            // lblY
            // 
            resources.ApplyResources(this.lblY, "lblY");
            this.lblY.Name = "lblY";
            // 
            // lblX
            // 
            resources.ApplyResources(this.lblX, "lblX");
            this.lblX.Name = "lblX";
            // 
            // gridXYData
            // 
            this.gridXYData.AllowUserToAddRows = false;
            this.gridXYData.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridXYData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridXYData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridXYData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmCheckBox,
            this.clmX,
            this.clmMinX,
            this.clmMaxX,
            this.clmY,
            this.clmMinY,
            this.clmMaxY});
            resources.ApplyResources(this.gridXYData, "gridXYData");
            this.gridXYData.Name = "gridXYData";
            this.gridXYData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridXYData.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.gridXYData_CellBeginEdit);
            this.gridXYData.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.gridXYData_CellValidating);
            this.gridXYData.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridXYData_CellEndEdit);
            this.gridXYData.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridXYData_CellClick);
            this.gridXYData.Validating += new System.ComponentModel.CancelEventHandler(this.gridXYData_Validating);
            // 
            // clmCheckBox
            // 
            this.clmCheckBox.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            resources.ApplyResources(this.clmCheckBox, "clmCheckBox");
            this.clmCheckBox.Name = "clmCheckBox";
            // 
            // clmX
            // 
            this.clmX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmX, "clmX");
            this.clmX.Name = "clmX";
            this.clmX.ReadOnly = true;
            this.clmX.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
            this.clmX.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clmMinX
            // 
            this.clmMinX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmMinX, "clmMinX");
            this.clmMinX.Name = "clmMinX";
            this.clmMinX.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clmMaxX
            // 
            this.clmMaxX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmMaxX, "clmMaxX");
            this.clmMaxX.Name = "clmMaxX";
            this.clmMaxX.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clmY
            // 
            this.clmY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmY, "clmY");
            this.clmY.Name = "clmY";
            this.clmY.ReadOnly = true;
            this.clmY.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
            this.clmY.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clmMinY
            // 
            this.clmMinY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmMinY, "clmMinY");
            this.clmMinY.Name = "clmMinY";
            this.clmMinY.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clmMaxY
            // 
            this.clmMaxY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.clmMaxY, "clmMaxY");
            this.clmMaxY.Name = "clmMaxY";
            this.clmMaxY.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ctrlDOEXYData
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridXYData);
            this.Controls.Add(this.panel1);
            this.Name = "ctrlDOEXYData";
            this.VisibleChanged += new System.EventHandler(this.ctrlDOEXYData_VisibleChanged);
            this.Leave += new System.EventHandler(this.ctrlDOEXYData_Leave);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridXYData)).EndInit();
            this.ResumeLayout(false);
        }

        #region "X-Y data plot"
        private void frmDOEXYPlot_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unchecking raises chkShowXYPlot_CheckedChanged, which hides the plot.
            chkShowXYPlot.Checked = false;
            // The user closing the plot window only hides it and unchecks the box, so the single
            // plot form made in the constructor stays usable for the life of the control; the
            // owner's close or the application's exit closes it.
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);
        }
        private void chkShowXYPlot_CheckedChanged(object sender, EventArgs e)
        {
            // hide plot, plot could be left in wrong position, if user unchecked, user will not want to see wrong position any more
            if ((!chkShowXYPlot.Checked) || (!this.Visible))
            {
                mXyPlot.Hide();
                return;
            }
            if (chkShowXYPlot.Checked)
            {
                // Only a hidden plot is placed at the control's top-right corner in screen
                // coordinates; a plot already on screen stays where the user moved it.
                if (!mXyPlot.Visible)
                {
                    Point p = new Point(this.Right, this.Top);
                    Point psc = this.PointToScreen(p);
                    mXyPlot.Location = psc;
                }
                // The plot data is refilled before showing, so the plot matches the current grid.
                FillChartData();
                mXyPlot.Show(this);
            }
        }
        /// <summary>
        /// When the control becomes visible with the box checked, this reuses the check box handler
        /// with null arguments to show the plot again.
        /// </summary>
        private void ctrlDOEXYData_VisibleChanged(object sender, EventArgs e)
        {
            if (mXyPlot != null)
            {
                if ((!this.Visible) || (!chkShowXYPlot.Checked))
                {
                    mXyPlot.Hide();
                }
                else
                {
                    chkShowXYPlot_CheckedChanged(null, null);
                }
            }

        }

        #endregion

        // reset the row's min/max values to its point values when its check box is clicked
        private void gridXYData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = null;
            DataGridViewCheckBoxCell chkCell = null;
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                if (gridXYData.Columns[e.ColumnIndex] == clmCheckBox)
                {
                    chkCell = (DataGridViewCheckBoxCell)gridXYData.Rows[e.RowIndex].Cells[e.ColumnIndex];

                    // The cell's EditedFormattedValue is read and negated. When the result is
                    // false, the row's ranges collapse onto its point: Xmin and Xmax take X, and
                    // Ymin and Ymax take Y.
                    bool value = !((bool)chkCell.EditedFormattedValue);
                    if (!value)
                    {
                        row = gridXYData.Rows[e.RowIndex];
                        // Grid cell 0 is the checkbox, so the point columns sit one place to the
                        // right of the cellValues array in SetGrid: 1 X, 2 Xmin, 3 Xmax, 4 Y, 5 Ymin, 6
                        // Ymax.
                        row.Cells[2].Value = row.Cells[1].Value;
                        row.Cells[3].Value = row.Cells[1].Value;
                        row.Cells[5].Value = row.Cells[4].Value;
                        row.Cells[6].Value = row.Cells[4].Value;
                    }
                }
            }

        }
        /// <summary>
        /// Leaving the control commits the grid edits to the cached factor data through
        /// UpdateFactorData.
        /// </summary>
        private void ctrlDOEXYData_Leave(object sender, EventArgs e)
        {
            UpdateFactorData();
        }

        /// <summary>
        /// Does nothing; the numeric check is done in gridXYData_CellEndEdit.
        /// </summary>
        private void gridXYData_Validating(object sender, CancelEventArgs e)
        {
          
            return;
        }

        /// <summary>
        /// Keeps the cell's text from before the edit; CellEndEdit restores it for non-numbers and
        /// compares against it to detect a change.
        /// </summary>
        private void gridXYData_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridViewCell cell = null;
            DataGridViewRow row = null;
            row = gridXYData.Rows[e.RowIndex];
            cell = row.Cells[e.ColumnIndex];
            mOldCellContent = cell.Value.ToString();
        }

        // An edited range that is no number gets its text from before the edit back; a change is
        // reported and reaches the plot.
        private void gridXYData_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = gridXYData.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string text = (cell.Value == null) ? "" : cell.Value.ToString();
            // Blank or whitespace text counts as not a number, even before parsing.
            bool isNumber = text.Trim() != "";
            try
            {
                CDoeUtils.StringToDouble(text);
            }
            catch (Exception)
            {
                isNumber = false;
            }
            if (!isNumber)
            {
                cell.Value = mOldCellContent;
                return;
            }
            // The change test compares text, so rewriting 1 as 1.0 counts as a change. The alarm
            // is raised only when the document is not blocking it and a handler is attached.
            if (text != mOldCellContent && !mDoc.GetBlockAlarm() && mDoc.OnModifyAlarm != null)
            {
                mDoc.OnModifyAlarm(this, e);
            }
            if (mXyPlot.Visible)
            {
                FillChartData();
            }
        }

        // The plot takes the grid's rows: x, x min, x max, y, y min, y max of each point.
        protected void FillChartData()
        {
            // Values are the displayed ones in current units, not SI, and include columns hidden
            // for the current component.
            double[][] rows = new double[gridXYData.Rows.Count][];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = new double[6];
                for (int k = 0; k < 6; k++)
                {
                    rows[i][k] = CDoeUtils.StringToDouble(gridXYData.Rows[i].Cells[k + 1].Value);
                }
            }
            mXyPlot.SetPoints(rows);
        }

        /// <summary>
        /// Does nothing; see gridXYData_CellEndEdit.
        /// </summary>
        private void gridXYData_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            return;
        }


        /// <summary>
        /// When disposing, the components and the plot form made in the constructor are released,
        /// with base.Dispose in finally so it runs even if those calls throw. The return keeps
        /// base.Dispose from running a second time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseComponents();
                    mXyPlot.Dispose();
                }
                finally
                {
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}
