/*
 * Keeps the state of one DOE session and the records built from its XML. CMainDoc holds native
 * handles for the study document, study and selection manager, plus the factor XML and DOE data
 * XML given to its constructor. It searches those documents to make factor names, criterion names,
 * ids and sub ids unique, counts runs per design, shows localized warnings and tracks selected
 * layer ids. CCriterionData stores one criterion, and its static helpers turn a criterion
 * element's attributes into numbers. CFactorData reads per-point min and max ranges from a tcod or
 * value element, then checks them with Verify and, against the study's current values, with
 * IsMinMaxSymmetric.
 */
using System;
using System.Xml;
using System.Resources;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using doeXml;

//
// Description:
//	This file is used for DOE saved as TSET Document opperation, 
//	maintain global document access, holding alarm message state is
//	also the part of document's job.


public class CMainDoc : IDisposable
{
	public OnModifyEventHandler OnModifyAlarm;     //modify data alarm

	/// <summary>
	/// Created on the first AddLyerId and may hold the same id more than once; null and empty both
	/// mean nothing is selected.
	/// </summary>
	List<int>     mSelectedLyerIds; //selected layer ids.
	
	/// <summary>
	/// Loaded lazily by GetRcStr, so a document that never shows text never creates it.
	/// </summary>
	ResourceManager  mRcMgr;
	
	bool          mModifiedFlag;
	/// <summary>
	/// False until SetBlockAlarm changes it; the class only stores the flag and leaves acting on it
	/// to callers.
	/// </summary>
	bool          mBlockAlarm;

	
	/// <summary>
	/// Native handles handed over by the constructor and returned unchanged by the getters below;
	/// this class never opens or frees them.
	/// </summary>
	IntPtr         mStudyDoc;
	IntPtr         mStudy;
	IntPtr         mSelListMgr;
	/// <summary>
	/// Factor XML, searched for tcod and value elements when factors are named and customized.
	/// </summary>
	XmlDocument    mFactors;
	/// <summary>
	/// DOE data XML, searched for the factors element, criterion ids and sub ids, and criterion
	/// names.
	/// </summary>
	XmlDocument    mDoeDat;
	

	/// <summary>
	/// Stores the handles and documents exactly as passed; later methods check mDoeDat and mFactors
	/// for null only where their own code says so.
	/// </summary>
	public CMainDoc(IntPtr aStudyDoc, IntPtr aStudy, IntPtr aSelMgr, XmlDocument aXmlFactors, XmlDocument aXmlDoeDat)
	{

		// set modified_flag true default, it means there are some data
		// not saved yet.

		mModifiedFlag = true;
		mStudyDoc = aStudyDoc;
		mStudy = aStudy;
		mSelListMgr = aSelMgr;
		mFactors = aXmlFactors;
		mDoeDat = aXmlDoeDat;
		
		mRcMgr = null;
	}
	
	void ReleaseResources()
	{
		
	}

	/// <summary>
	/// Standard dispose pattern: only the explicit path, with aDisposing true, reaches
	/// ReleaseResources.
	/// </summary>
	protected virtual void Dispose(bool aDisposing)
	{
		if (aDisposing)
			this.ReleaseResources();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}


	//***********************************************************
	//           Provide global access to tset document object
	//***********************************************************

	public IntPtr GetStudyDoc()
	{
		return mStudyDoc;
	}
	
	public IntPtr GetStudy()
	{
		return mStudy;
	}

	public IntPtr GetSelMgr()
	{
		return mSelListMgr;
	}

	public XmlDocument GetXmlFactors()
	{
		return mFactors;
	}

	public XmlDocument GetXmlDoeDat()
	{
		return mDoeDat;
	}

	/// <summary>
	/// True from construction until a caller clears it with SetModifiedFlag.
	/// </summary>
	public bool GetModifiedFlag()
	{
		return mModifiedFlag;
	}
	

	public void SetModifiedFlag(bool b)
	{
		mModifiedFlag = b;
	}

	//***********************************************************
	//   Provide the functions to customize the DOE run settings.
	//***********************************************************
	public void CustomizeFactors()
	{
		// Passes the factor XML's tcod elements, the factors element of the DOE data and the
		// study's sequence names to CDoc.CtstRenewSequenceList and then
		// CDoc.RenameDuplicateFactors. Each missing input ends the method with no change.
		XmlNodeList  nodes;
		XmlNode      nd;
		string  []   seqList;
		string str;
		
		nd  = null;
		nodes = null;
		seqList = null;
		

		//-------------------------------------------------------------
		// load solution sequence list
		
		str = "/doe_dat/" + "factors";

		nd = mDoeDat.SelectSingleNode(str);

		if (nd == null)
			return;
		
		//-------------------------------------------------------------
		str = "//" + "tcod";
		
		// '//tcod' matches tcod elements at any depth of the factor XML.
		nodes = mFactors.SelectNodes(str);

		if (nodes == null || nodes.Count <= 0)
			goto NothingDone;
		
		//-------------------------------------------------------------
				
		string seqNames = CDoeUtils.doeGetSequenceNames(mStudy);
		
		if (seqNames == null)
			goto NothingDone;

		char[] DELIM = new char[1] { ',' };
		// The study's sequence names arrive as one comma-separated string, so "S1,S2" gives two
		// entries; an empty string still gives one empty entry.
		seqList = seqNames.Split(DELIM);

		if (seqList == null)
			goto NothingDone;


		//------------------------------------------------------------
		CDoc.CtstRenewSequenceList(nodes, nd, seqList);
		// Runs after the sequence step, on the same tcod nodes and the same factors element.
		CDoc.RenameDuplicateFactors(nodes, nd);
		

	NothingDone:
		return;
	}
		
	public static int DefineNumberOfRuns(int aDesign, int aFactors, int aSubFactors)
	{
		// Returns the number of runs for design code aDesign 0 to 3; any other code, or a factor
		// count of zero or below, gives 0.
		int iRuns = 0;
		
		if(aFactors <= 0)
			return 0;
		
		switch(aDesign)
		{
			case 0:
				// Design 0 always needs three runs.
				if(aFactors >= 1)
					iRuns = 3;
				break;
			case 1:
				int iTemp = 0;
				// Finds the smallest power of two above the factor count: 3 factors try 2, then 4,
				// and stop at 4; 4 factors stop at 8. The break is always reached because 2^n
				// exceeds n.
				for(iTemp = 1; iTemp <= aFactors; iTemp++)
				{
					iRuns = (int)Math.Pow((double)(2), (double)(iTemp));
					if(iRuns > aFactors)
						break;
				}

				break;
			case 2:
				if(aFactors == 1)
					iRuns = 3;
				else
				{
					// 2^n + 2n + 1, so 3 factors give 8 + 6 + 1 = 15.
					iRuns = (int)(Math.Pow((double)2, (double)aFactors)) + aFactors * 2 + 1;
				}
				
				break;
			case 3:
				// A sub-factor count above the factor count is refused with 0.
				if(aSubFactors > aFactors)
					return 0;

				long iTotal = 0;
				// Same power-of-two base as design 1. iTemp is the variable declared in case 1,
				// because all sections of a switch share one scope.
				for(iTemp = 1; iTemp <= aFactors; iTemp++)
				{
					iRuns = (int)Math.Pow((double)(2), (double)(iTemp));
					if(iRuns > aFactors)
						break;
				}
				// Adds the design 2 count for the sub-factors: 4 factors and 2 sub-factors give 8
				// + (4 + 4 + 1) = 17. One sub-factor adds 3 instead.
				if(aSubFactors == 1)
					iTotal += (iRuns + 3);
				else
					iTotal += (iRuns + (int)Math.Pow((double)(2), (double)(aSubFactors)) + aSubFactors * 2 + 1);
				
				iRuns = (int)iTotal;

				break;
		}

		return iRuns;
	}

	public string GetRcStr(string aId)
	{
		// Strings come from the "doegui.doegui" resources of this class's assembly;
		// ResourceManager.GetString returns null for an unknown id.
		if(mRcMgr == null)
		{
			mRcMgr = new ResourceManager("doegui.doegui", this.GetType().Assembly);
		}

		return mRcMgr.GetString(aId);

	}

	//***********************************************************
	//           Alarm while invalid data is entered.
	//***********************************************************
	public void ValueValidationMsgBox(string aCtrlName)
	{
		string str;

		// The control name is appended directly after the localized invalid-value text, so any
		// separator must be part of that resource string.
		str = this.GetRcStr("Str_Invalid") + aCtrlName ;

		
		MessageBox.Show(str, this.GetRcStr("Str_Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	
	// A weight must be a number above 0; any other text is refused with the warning.
	public bool CheckWeight(string aText, string aCtrlName)
	{
		double weight = 0;

		// A parse failure is swallowed and leaves weight at 0. Text such as "abc" is therefore
		// refused like "0" or "-1", while "0.5" passes. The warning box appears before false is
		// returned.
		try
		{
			weight = CDoeUtils.StringToDouble(aText);
		}
		catch(Exception)
		{
		}
		if(weight <= 0)
			ValueValidationMsgBox(aCtrlName);

		return weight > 0;
	}

	//***********************************************************
	//           Control Alarm Message 
	//***********************************************************
	public void SetBlockAlarm(bool b)
	{
		mBlockAlarm = b;
	}

	public bool GetBlockAlarm()
	{
		return mBlockAlarm;
	}

	//***********************************************************
	//           Layer Selection Method 
	//***********************************************************
	public void AddLyerId(int id)
	{
		if (mSelectedLyerIds == null)
			mSelectedLyerIds = new List<int>();
			
		// Duplicates are kept: if 5 was added twice, one RemoveLyerId(5) still leaves it selected.
		mSelectedLyerIds.Add(id);
	}

	public void RemoveLyerId(int id)
	{
		if (mSelectedLyerIds != null)
		{
			// List.Remove drops only the first match and ignores ids that are not in the list.
			mSelectedLyerIds.Remove(id);
		}
	}

	public bool IsLyerSelected(int id)
	{
		if (mSelectedLyerIds != null)
		{
			return (mSelectedLyerIds.Contains(id));
		}

		return false;

	}

	public void ClearSelectedLyerIds()
	{
		if (mSelectedLyerIds != null)
		{
			mSelectedLyerIds.Clear();
		}
	}

	// Whether a value, in SI, lies in the host's valid range of the tcod.
	public bool CheckTcodValueRange(int aTcodId, int aCmpt, double aValue)
	{
		// Delegates to the host; the document's own data play no part.
		return SimHost.Host.CheckTcodValueRange(aTcodId, aCmpt, aValue);
	}

	//---------------------------------------------------------------
	// Get the unique factor name: the name itself while no factor in the map and no factor of the
	// factor XML has it, else name_1, name_2 and so on.

	public string GetNextUniqueFactorName(string aName, Hashtable aFactorDataMap)
	{
		// Each candidate is built from the original aName, not from the previous candidate: if
		// "Temp" and "Temp_1" are taken, the result is "Temp_2". A name is taken when the map has
		// it as a key, or when the factor XML has a tcod with that name attribute or a value with
		// that symbol attribute. A null map or null factor XML skips that check.
		string xName = aName;

		for(int iNum = 1; (aFactorDataMap != null && aFactorDataMap.Contains(xName)) ||
			(mFactors != null && mFactors.SelectSingleNode("//tcod[@name=" + XPathLiteral(xName) + "] | //value[@symbol=" + XPathLiteral(xName) + "]") != null); iNum++)
		{
			xName = aName + "_" + iNum.ToString();
		}

		return xName;
	}

	//***********************************************************
	//           Edit criterion event
	//***********************************************************

	//---------------------------------------------------------------
	// Get the unique criterion name, If the doc is invalid, the same name return.

	public string GetUniqueCriterionName(string aName)
	{
		string attName,xPath;
		int  iNum;
		XmlNode node;
		
		// Without DOE data, or for a null name, the name comes back unchanged.
		if(mDoeDat == null || aName == null)
			return aName;

		iNum = 0;
		attName = null;
		node = null;

		//try to search same name value and '_' +  integer value string.
		do 
		{
			if(iNum == 0)
				attName = aName;
			else
				attName = aName + "_" + iNum.ToString();

			// Matches any element called name, anywhere in the DOE data, whose text equals the
			// candidate. If "Warp" is taken and "Warp_1" is free, the result is "Warp_1".
			xPath = "//" + "name" + "[.=" + XPathLiteral(attName) + "]";
				
			node = mDoeDat.SelectSingleNode(xPath);
			
			// iNum grows after each lookup, so the loop stops on the first free candidate, which
			// attName still holds.
			iNum++;

		}while(node != null);
		
		return attName;
	}

	// Quote a value as an XPath string literal.
	static string XPathLiteral(string s)
	{
		// Single quotes are used when the text has none; otherwise double quotes, if the text has
		// none of those.
		if (s.IndexOf('\'') < 0)
			return "'" + s + "'";

		if (s.IndexOf('"') < 0)
			return "\"" + s + "\"";

		// With both kinds present, the text is split at each apostrophe and joined back with
		// concat: a'b"c becomes concat('a',"'",'b"c').
		return "concat('" + s.Replace("'", "',\"'\",'") + "')";
	}
	
	//---------------------------------------------------------------
	//Get the unique criterion id.If the id is used, some other id return.

	public int GetUniqueCriterionId(int aId)
	{
		int iId;
		XmlNode node;
		string xPath;
		
		// Counts up from aId until no criterion element in the DOE data has that id attribute; a
		// free aId comes back as is. Attribute text is compared as a string, so "05" does not
		// block 5.
		if(mDoeDat == null)
			return aId;

		iId = aId;
		node = null;

		do
		{
			xPath = "//" + "criterion" + "[@" + "id" + "=" + "'"  + iId.ToString() + "'"  + "]";

			node = mDoeDat.SelectSingleNode(xPath);
			
			if(node != null) 
				iId++;
		}
		while(node != null);

		return iId;
	}

	//---------------------------------------------------------------
	//Get the unique criterion subid.If the id is used, some other id return.

	public int GetUniqueCriterionSubId(int aSubId)
	{
		int iSubId;
		XmlNode node;
		string xPath;
		
		// Sub ids are checked across all criterion elements, whatever their id, and separately
		// from GetUniqueCriterionId, so the result is unique in the whole document.
		if(mDoeDat == null)
			return aSubId;

		iSubId = aSubId;
		node = null;

		do
		{
			xPath = "//" + "criterion" + "[@" + "subid" + "=" + "'"  + iSubId.ToString() + "'"  + "]";

			node = mDoeDat.SelectSingleNode(xPath);
			
			if(node != null) 
				iSubId ++;
		}
		while(node != null);

		return iSubId;
	}
}







/*
 * implementation of class CCriterionData
 **************************************************************/

public class CCriterionData
{
	//----------------------------------
	protected string  mName;          // data name
	protected int     mId;            // data id      
	protected int     mSubId;         // data sub id
	protected int     mRltId;         // id of relationship element 
	protected int     mIndicatorType; // indicatorType
	protected int     mIndicatorCmpt; // values index for relational operation
	protected int     mSequence;      // sequence index
	protected double  mWeight;              // weight of criterion
	protected string  mWarpNodeList;        // output data nodes 
	protected string  mAnchorPlaneName; //name of the anchor plane
	/// <summary>
	/// Plain array of node numbers; GetAnchorNodeListStr turns it into text.
	/// </summary>
	protected int[]   mAnchorNodeList;      // anchor nodes for warpage
	//----------------------------------
	
	public CCriterionData()
	{
		mName = "Untitled";
		mId   = 0;
		mSubId = 0;
		mRltId = 0;
		// -1 is never produced by GetCriterionWhat or GetCriterionWhatCmptIndex, which return 0
		// when the attribute is missing.
		mIndicatorType = -1;
		mIndicatorCmpt = -1;
		
		mSequence = 0;

		// The default weight 1.0 lies above 0, so it passes CMainDoc.CheckWeight.
		mWeight   = 1.0;
		
		mWarpNodeList      = null;

		mAnchorPlaneName = "Untitled";
		mAnchorNodeList    = null;
	}

	public string GetIdStr()
	{
		// Uses the current id and sub id: id 3 and sub id 1 give "3_1".
		return GetIdStr(mId, mSubId);
	}

	//Obtain the id string. ex idStr = (id + "_" + subid)

	public static string GetIdStr(int id, int subid)
	{
		return id.ToString() + "_" + subid.ToString();
	}

	// Obtain the value of the "id" attribute of a criterion node.

	public static int GetCriterionId(XmlNode aCriterion)
	{
		// A missing attribute gives 0, and text that is not an integer makes Convert.ToInt32 throw
		// a FormatException. GetCriterionSubId follows the same rules for subid.
		string attValue = null;
		int id = 0;
		if (aCriterion != null)
		{
			if (aCriterion.Attributes["id"] != null)
			{
				attValue = aCriterion.Attributes["id"].Value;
				if (attValue != null)
				{
					id = Convert.ToInt32(attValue);
				}
			}
		}
		
		return id;
	}
	// Obtain the value of the "subid" attribute of a criterion node.

	public static int GetCriterionSubId(XmlNode aCriterion)
	{
		string attValue = null;
		int subid = 0;
		if (aCriterion != null)
		{
			if (aCriterion.Attributes["subid"] != null)
			{
				attValue = aCriterion.Attributes["subid"].Value;
				if (attValue != null)
				{
					subid = Convert.ToInt32(attValue);
				}
			}
		}

		return subid;
	}

	//Obtain the value of the nearest "when" attribute above a criterion node.
	public static  int GetCriterionWhen(XmlNode aCriterion)
	{
		XmlNode      node;
		string         attValue = null;
		int    when  = 0;

		if(aCriterion != null)
		{
			// The search starts at the parent, so a when attribute on the criterion itself is
			// ignored. Nodes whose Attributes is null, such as the document node, are skipped, and
			// reaching the top without a match gives 0.
			node = aCriterion.ParentNode;

			while(node != null)
			{
				if(node.Attributes != null && node.Attributes["when"] != null)
					break;

				node = node.ParentNode;
			}

			if(node != null)
			{
				attValue = node.Attributes["when"].Value;

				if(attValue != null)
				{
					when = Convert.ToInt32(attValue);
				}
			}
		}

		return when;
	}
	
	
	// Obtain the values of the goal ("goal") attributes of a criterion node.
	public static int GetCriterionGoal(XmlNode aCriterion)
	{
		string attValue = null;
		
		// Only the exact, case-sensitive text "maximize" gives 1; "minimize", any other text and a
		// missing attribute all give 0.
		int goal = 0;

		if (aCriterion != null)
		{
			if (aCriterion.Attributes["goal"] != null)
			{
				attValue = aCriterion.Attributes["goal"].Value;
				if (attValue != null)
				{
					if (String.Compare(attValue, "minimize") == 0)
						goal = 0;
					else if (String.Compare(attValue, "maximize") == 0)
						goal = 1;
				}
			}
		}

		return goal;
	}

	// Obtain the value of the "type" attribute of a criterion node.
	public static int GetCriterionWhat(XmlNode aCriterion)
	{
		string  attValue = null;

		// Unknown or missing type text gives 0, the same code as "average". Codes 9 and 16 are
		// never returned, and every comparison is case-sensitive.
		int      indicatorType = 0;
	
		if (aCriterion != null)
		{
			if (aCriterion.Attributes["type"] != null)
			{
				attValue = aCriterion.Attributes["type"].Value;
				if (attValue != null)
				{

					if (String.Compare(attValue, "average") == 0)	   // average					
						indicatorType = 0;					
					else if (String.Compare(attValue, "minimum") == 0) // minimum
						indicatorType = 1;
					else if (String.Compare(attValue, "maximum") == 0)
						indicatorType = 2;
					else if (String.Compare(attValue, "range") == 0)
						indicatorType = 3;
					else if (String.Compare(attValue, "standard_deviation") == 0)
						indicatorType = 4;
					else if (String.Compare(attValue, "difference_btw_nodes") == 0)
						indicatorType = 5;
					else if (String.Compare(attValue, "distance_btw_nodes") == 0)
						indicatorType = 6;
					else if (String.Compare(attValue, "angle") == 0)
						indicatorType = 7;
					else if (String.Compare(attValue, "curvature") == 0)
						indicatorType = 8;
					else if (String.Compare(attValue, "average_abs") == 0)
						indicatorType = 10;
					else if (String.Compare(attValue, "minimum_abs") == 0)
						indicatorType = 11;
					else if (String.Compare(attValue, "maximum_abs") == 0)
						indicatorType = 12;
					else if (String.Compare(attValue, "range_abs") == 0)
						indicatorType = 13;
					else if (String.Compare(attValue, "standard_deviation_abs") == 0)
						indicatorType = 14;
					else if (String.Compare(attValue, "difference_btw_nodes_abs") == 0)
						indicatorType = 15;
					else if (String.Compare(attValue, "angle_abs") == 0)
						indicatorType = 17;
				}
			}
		}
		
		return indicatorType;
	}

	// Obtain the value of the "component" attribute of a criterion node.
	public static int GetCriterionWhatCmptIndex(XmlNode aCriterion)
	{
		string   attValue = null;

		int      indicatorCmpt = 0;
	
		if (aCriterion != null)
		{
			if (aCriterion.Attributes["component"] != null)
			{
				attValue = aCriterion.Attributes["component"].Value;
				if (attValue != null)
				{
					// These are separate tests, not else-if, but the texts differ, so at most one
					// sets the index. Lower-case "x" or a missing attribute gives 0, like "norm".
					if (String.Compare(attValue, "norm") == 0)
						indicatorCmpt = 0;
					if (String.Compare(attValue, "X") == 0)
						indicatorCmpt = 1;
					if (String.Compare(attValue, "Y") == 0)
						indicatorCmpt = 2;
					if (String.Compare(attValue, "Z") == 0)
						indicatorCmpt = 3;

				}
			}
		}

		return indicatorCmpt;
	}

	//**********************************
	public void SetName(string aName)
	{
		mName = aName;
	}
	
	public string GetName()
	{
		return mName;
	}
	//**********************************
	public void SetId(int aId)
	{
		mId = aId;
	}
	
	public int GetId()
	{
		return mId;
	}
	//**********************************
	public void SetSubId(int aSubId)
	{
		mSubId = aSubId;
	}
	public int GetSubId()
	{
		return mSubId;
	}
	//**********************************
	public void SetRltId(int aRltId)
	{
		mRltId = aRltId;
	}
	public int GetRltId()
	{
		return mRltId;
	}
	//**********************************
	public void SetIndicatorType(int aIndicatorType)
	{
		mIndicatorType = aIndicatorType;
	}
	public int GetIndicatorType()
	{
		return mIndicatorType;
	}
	//**********************************
	public void SetIndicatorCmpt(int aIndicatorCmpt)
	{
		mIndicatorCmpt = aIndicatorCmpt;
	}
	public int GetIndicatorCmpt()
	{
		return mIndicatorCmpt;
	}

	//**********************************
	public void SetSequence(int aSequence)
	{
		mSequence = aSequence;
	}
	public int GetSequence()
	{
		return mSequence;
	}
	//**********************************
	public void SetWeight(double aWeight)
	{
		mWeight = aWeight;
	}
	public double GetWeight()
	{
		return mWeight;
	}
	//**********************************

	public string GetWarpNodeList()
	{
		return mWarpNodeList;
	}
	public void SetWarpNodeList(string aList)
	{
		mWarpNodeList = aList;
	}
	
	public string GetAnchorPlaneName()
	{
		return mAnchorPlaneName ;
	}
	public void SetAnchorPlaneName(string aName)
	{
		mAnchorPlaneName = aName;
	}


	public int[] GetAnchorNodeList()
	{
		return mAnchorNodeList;
	}
	public void SetAnchorNodeList(int[] aList)
	{
		mAnchorNodeList = aList;
	}

	public string GetAnchorNodeListStr()
	{
		string str;
		// Space-separated: {12, 40, 7} gives "12 40 7"; a null or empty list gives an empty
		// string.
		str = "";

		if(mAnchorNodeList != null)
		{
			for(int i=0; i<mAnchorNodeList.Length; i++)
			{
				if(i>0)
					str += " ";

				str += mAnchorNodeList[i].ToString();
			}
		}

		return str;
	}
}


/*
 * implementaion of class CFactorData
 **************************************************************/

public class CFactorData
{
	// Component index of a two-component factor: X varied, Y varied, or both.
	public class enumXYCmpt
	{
		/// <summary>
		/// X and Y are column indexes into mMin and mMax. XY tells IsMinMaxSymmetric to check both
		/// columns and makes Verify refuse the factor.
		/// </summary>
		public const int X  = 0;
		public const int Y  = 1;
		public const int XY = 2;
	}

	//--------------------------------
	protected int     mTsetId;
	protected int     mTsetSubId;
	protected int     mTcodId;

	protected int     mFactorIndex;
	protected int     mCmptIndex;

	/// <summary>
	/// 1 for a plain tcod factor and 2 for a value of a two-component tcod, as set by ReadFromXml.
	/// </summary>
	protected int     mCmptCount;

	protected int     mDeltaType;
	protected double[]  mEntList;
	protected bool    mChecked;

	//--------------------------------
	
	//--------------------------------
	protected string  mFactorName;
	//--------------------------------
	
	//--------------------------------
	protected double [,] mMin; 
	/// <summary>
	/// Indexed [point, component]; SetNumberOfPts gives both arrays two columns, whatever the
	/// component count.
	/// </summary>
	protected double [,] mMax;
	//--------------------------------
	
	//--------------------------------
	protected XmlNode  mTcodNode;
	//--------------------------------
	
	//
	public CFactorData(XmlNode aTcodNode)
	{
		// Starts with 1x1 range arrays, which GetNumberOfPts reports as 0 points until
		// SetNumberOfPts or ReadFromXml sizes them; mCmptIndex stays at its default 0.
		mTcodNode     = aTcodNode;
		
		mChecked      = false;
		mFactorIndex  = 0;
		mFactorName   = "";

		mCmptCount    =  1;
		
		mMin          = new double[1,1]; 
		mMax          = new double[1,1];

		mDeltaType    = 0;
		mEntList      = null;
	}

	//Obtain the id string. ex idStr = (id + "_" + subid)

	public string GetIdStr()
	{
		// Unlike CCriterionData, a factor is keyed by its name alone, not by an id pair.
		return GetName();
	}

	
	public bool Verify()
	{
		int   iCmpt, iPt, n;
		double max, min, sum, ptMax, ptMin;
		int tcodid = this.GetTcodId();
		
		
		iCmpt = GetCmptIndex();
		
		n = GetNumberOfPts();

		// A factor needs at least one point, component 0 or 1 (XY is refused) and a positive tcod
		// id.
		if(n <= 0 || (iCmpt != 0 && iCmpt != 1) || tcodid <= 0)
			return false;

		sum = 0;	 
		max = 0;
		min = 0;


		// Over all points of the chosen component, min and max track the overall bounds and sum
		// holds the widest single-point span. Points [1,3] and [2,2] give min 1, max 3 and span 2,
		// and pass; a lone point [5,5] has span 0 and fails.
		for(iPt=0; iPt<n; iPt++)
		{
			ptMin   = GetPointMin(iPt, iCmpt);
			
			ptMax   = GetPointMax(iPt, iCmpt);

			if(iPt == 0)
			{
				min       = ptMin;
				max       = ptMax;

				sum       = ptMax - ptMin;
			}
			else
			{
				if(min > ptMin)
					min = ptMin;

				if(max < ptMax)
					max = ptMax;
			
				if(sum < (ptMax - ptMin))
					sum = ptMax - ptMin;
			}
		}


		if(sum <= 0 || min >= max)
			return false;
		
		// For tcod id 70170, an entity list with at least one entry is also required.
		if (this.GetTcodId() == 70170)
		{
			double[] entList;
			
			entList = this.GetEntList();

			if (entList == null || entList.Length <= 0)
				return false;
		}

		return true;
	}


	//**************************************************************
	//***     Read the factor from its tcod node (one component) or from a value node of a
	//***     two-component tcod (the first value stands for X, the next for Y; the other component
	//***     stays at its points). Every point takes its range from the min_value and max_value of
	//***     its value node, else from doe.dat's default range of the tcod (a percentage of the
	//***     value or a delta), else 50 % to 150 % of the value. False for a node that is no factor.
	//**************************************************************
	public unsafe bool ReadFromXml(XmlNode aNode, XmlDocument aDoeDat)
	{
		// QualifiedFactorNode lets through only a tcod with one component or a value with two, so
		// mCmptCount below is 1 or 2 and the division never sees zero.
		if(!QualifiedFactorNode(aNode))
			return false;

		XmlNode tcodNode = (aNode.Name == "tcod") ? aNode : aNode.ParentNode;
		// The sub id is read from the tcod's parent element and is 0 when missing.
		string subId = CDoeUtils.GetAttribute(tcodNode.ParentNode, "tsetsubid");
		SetIds(GetTsetId(tcodNode), (subId == null) ? 0 : Convert.ToInt32(subId), GetTcodId(tcodNode));
		SetName(GetName(aNode));
		mCmptCount = GetNumberOfCmpts(aNode);
		// A value node with any previous sibling is taken as the Y component; otherwise the
		// component is X, 0.
		mCmptIndex = (aNode.Name == "value" && aNode.PreviousSibling != null) ? 1 : 0;
		string deltaType = CDoeUtils.GetAttribute(tcodNode, "delta_type");
		mDeltaType = (deltaType == null) ? 0 : Convert.ToInt32(deltaType);

		XmlNodeList valueNodes = tcodNode.SelectNodes("value");
		// Integer division drops leftover value nodes: 5 values of a two-component tcod make 2
		// points.
		int nPts = valueNodes.Count / mCmptCount;
		SetNumberOfPts(nPts);

		for(int iPt = 0; iPt < nPts; iPt++)
		{
			for(int iCmpt = 0; iCmpt < mCmptCount; iCmpt++)
			{
				// Values are laid out point by point, so for a two-component tcod the Y component
				// of point 1 is valueNodes[3].
				XmlNode valueNode = valueNodes[iPt * mCmptCount + iCmpt];
				double value = CDoeUtils.StringToDouble(valueNode.FirstChild.Value);
				XmlNode minNode = CDoeUtils.GetChildNode(valueNode, "min_value");
				XmlNode maxNode = CDoeUtils.GetChildNode(valueNode, "max_value");
				int defaultType;
				double delta;

				// Fallback range first: a value of 10 gets 5 to 15.
				mMin[iPt, iCmpt] = 0.5 * value;
				mMax[iPt, iCmpt] = 1.5 * value;
				// The component that is not varied keeps its own value as both min and max.
				if(iCmpt != mCmptIndex)
				{
					mMin[iPt, iCmpt] = value;
					mMax[iPt, iCmpt] = value;
				}
				else if(minNode != null && maxNode != null)
				{
					mMin[iPt, iCmpt] = CDoeUtils.StringToDouble(minNode.InnerText);
					mMax[iPt, iCmpt] = CDoeUtils.StringToDouble(maxNode.InnerText);
				}
				else if(CDoeUtils.GetDefaultRangeFactor(aDoeDat, mTcodId, iCmpt, &defaultType, &delta))
				{
					// A percentage delta scales with the value: value 20 and delta 10 give 2, so
					// the range is 18 to 22. Other delta types use delta as an absolute amount.
					if(defaultType == (int)CConstDefine.TCOD_DELTA_TYPE.TCOD_DELTA_TYPE_PERCENTAGE)
						delta = Math.Abs(value) * delta / 100;

					mMin[iPt, iCmpt] = value - delta;
					mMax[iPt, iCmpt] = value + delta;
				}
			}
		}

		return true;
	}

	//**************************************************************
	//***     Get the dom node of tcod element
	//**************************************************************
	
	//------------------------------------------
	public XmlNode GetTcodNode()
	{
		// ReadFromXml does not change this; it keeps the node given to the constructor or to
		// SetTcodNode.
		return mTcodNode;
	}
	//------------------------------------------
	public void SetTcodNode(XmlNode node)
	{
		mTcodNode = node;
	}


	//------------------------------------------
	public static string GetName(XmlNode aNode)
	{
		XmlNode nd = null;
		// A two-component value is named by its symbol, a one-component value or a tcod by the
		// tcod's name attribute. Any other node, or a tcod without a parent, gives null.
		if(aNode == null)
			goto Failure;

		//..............................
		// For yield value data, returns its name.

		if(aNode.Name == "value" && GetNumberOfCmpts(aNode) == 2)
			return CDoeUtils.GetAttribute(aNode, "symbol");
		
		//..............................
		
		nd = aNode;
		if(aNode.Name == "value")
			nd = aNode.ParentNode;


		if(nd.Name != "tcod")
			goto Failure;

		if(nd.ParentNode == null)
			goto Failure;


		return CDoeUtils.GetAttribute(nd, "name");

Failure:

		return null;
	}
	//------------------------------------------
	public string GetName()
	{
		return mFactorName;
	}
	//------------------------------------------
	public void SetName(string s)
	{
		mFactorName = s;
	}

	//------------------------------------------
	public static int GetTsetId(XmlNode xNode)
	{
		string attValue = null;

		if(xNode == null)
			goto NotAvailable;


		// A tcod's tsetid is on its parent and a value's on its grandparent. A missing or blank
		// attribute gives 0, and non-numeric text makes Convert.ToInt32 throw.
		if(xNode.Name == "tcod")
			attValue = CDoeUtils.GetAttribute(xNode.ParentNode, "tsetid"); //get  the value of "tsetid" attribute of tset element
		else if(xNode.Name == "value")
		{
			if(xNode.ParentNode != null)
				attValue = CDoeUtils.GetAttribute(xNode.ParentNode.ParentNode, "tsetid");
		}

		if(attValue != null && attValue.Trim() != "")
			return Convert.ToInt32(attValue);

NotAvailable: 
		return 0;
	}
	//------------------------------------------
	public int GetTsetId()
	{
		return mTsetId;
	}
	//------------------------------------------
	public int GetTsetSubId()
	{
		return mTsetSubId;
	}
	//------------------------------------------
	public static int GetTcodId(XmlNode xNode)
	{
		string attValue = null;

		if(xNode == null)
			goto NotAvailable;


		// The tcodid is on the tcod itself or on a value's parent, with the same 0 and exception
		// rules as GetTsetId.
		if(xNode.Name == "tcod")
			attValue = CDoeUtils.GetAttribute(xNode, "tcodid"); //get  the value of "tcodid" attribute of tcod element
		else if(xNode.Name == "value")
		{
			attValue = CDoeUtils.GetAttribute(xNode.ParentNode, "tcodid");
		}

		if(attValue != null && attValue.Trim() != "")
			return Convert.ToInt32(attValue);

NotAvailable: 
		return 0;
	}
	//------------------------------------------
	public int GetTcodId()
	{
		return mTcodId;
	}
	//------------------------------------------
	public void SetIds(int aTsetId, int aTsetSubId, int aTcodId)
	{
		mTsetId  = aTsetId;
		mTsetSubId = aTsetSubId;
		mTcodId  = aTcodId;
	}

	//------------------------------------------
	public static int GetNumberOfCmpts(XmlNode xNode)
	{
		string count = null;

		if(xNode == null)
			goto NotAvailable;


		// A missing or blank ncmpts gives 0, which QualifiedFactorNode then refuses.
		if(xNode.Name == "tcod")
			count = CDoeUtils.GetAttribute(xNode, "ncmpts"); //get the value of ncmpts attribute of tcod element
		else if(xNode.Name == "value")
		{
			count = CDoeUtils.GetAttribute(xNode.ParentNode, "ncmpts"); //get the value of ncmpts attribute of the parent tcod element
		}

		if(count != null && count.Trim() != "")
			return Convert.ToInt32(count);

NotAvailable: 
		return 0;
	}
	//------------------------------------------
	public int GetNumberOfCmpts()
	{
		return mCmptCount;
	}
	//------------------------------------------
	public void SetNumberOfCmpts(int n)
	{
		mCmptCount = n;
	}

	//------------------------------------------
	public int GetCmptIndex()
	{
		return mCmptIndex;
	}
	//------------------------------------------
	public void SetCmptIndex(int  i)
	{
		mCmptIndex = i;
	}
	//------------------------------------------
	public int GetFactorIndex()
	{
		return mFactorIndex;
	}
	//------------------------------------------
	public void SetFactorIndex(int i)
	{
		mFactorIndex = i;
	}
	//------------------------------------------
	public int GetDeltaType()
	{
		return mDeltaType;
	}
	//------------------------------------------
	public void SetDeltaType(int i)
	{
		// ReadFromXml loads this from delta_type (0 when missing), and IsMinMaxSymmetric passes it
		// to doeIsSymmetric.
		mDeltaType = i;
	}
	//------------------------------------------
	public bool GetChecked()
	{
		return mChecked;
	}
	//------------------------------------------
	public void SetChecked(bool b)
	{
		mChecked = b;
	}
	//------------------------------------------
	public double[] GetEntList()
	{
		// Verify requires this list to be non-empty for tcod id 70170.
		return mEntList;
	}
	//------------------------------------------
	public void SetEntList(double[] aList)
	{
		mEntList = aList;
	}
	//------------------------------------------
	public double GetMin()
	{
		// Reads or writes point 0, component 0 only.
		return mMin[0,0];
	}
	//------------------------------------------
	public void SetMin(double d)
	{
		mMin[0, 0] = d;
	}
	//------------------------------------------
	public double GetMax()
	{
		return mMax[0, 0];
	}
	//------------------------------------------
	public void SetMax(double d)
	{
		mMax[0, 0] = d;
	}
	
	//------------------------------------------
	public void SetNumberOfPts(int nPts)
	{
		// A zero or negative count keeps the current arrays. A positive count replaces both with
		// zero-filled arrays and drops the earlier ranges.
		if (nPts > 0)
		{
			mMin = new double[nPts, 2];
			mMax = new double[nPts, 2];
		}
		
	}

	public int GetNumberOfPts()
	{
		// Every row has two columns after SetNumberOfPts, so half the element count is the point
		// count; the constructor's 1x1 arrays give 0.
		return mMax.Length/2;
	}


	//------------------------------------------
	public void SetPointMin(int iPt, int iCmpt, double d)
	{
		// Negative point indexes are ignored by the setters and read as 0 by the getters.
		if(iPt >= 0 && iPt*mCmptCount < mMin.Length)
			mMin[iPt, iCmpt] = d;
	}

	//------------------------------------------
	public double GetPointMin(int iPt, int iCmpt)
	{
		double d = 0;

		if(iPt >= 0 && iPt*mCmptCount < mMin.Length)
			d = mMin[iPt, iCmpt];
		
		return d;
	}

	//------------------------------------------
	public void SetPointMax(int iPt, int iCmpt, double d)
	{
		if(iPt >= 0 && iPt*mCmptCount < mMax.Length)
			mMax[iPt, iCmpt]= d;
	}

	//------------------------------------------
	public double GetPointMax(int iPt, int iCmpt)
	{
		double d = 0;

		if(iPt >= 0 && iPt*mCmptCount < mMax.Length)
			d = mMax[iPt, iCmpt];
		
		return d;
	}

	//============================================
	public bool IsMinMaxSymmetric()
	{
		int   i, n, deltaType;
		bool  bAsSymmetric = true;
		double[] tcodValues = null;
		double max, min, referenceValue;

		//+++++++++++++++++
		IntPtr tset = CDoeUtils.doeFindTset(mTsetId, mTsetSubId);

		if (tset == IntPtr.Zero) 
			goto NothingDone;
		//+++++++++++++++++

		tcodValues = CDoeUtils.GetTcodValues(tset, mTcodId);
		
		if (tcodValues == null)
			goto NothingDone;
		
		// tcodValues holds mCmptCount values per point, so n counts points. Values are read at
		// i*mCmptCount + component, and mMin/mMax must have at least n rows or the indexing
		// throws.
		n = tcodValues.Length/mCmptCount;

		for(i=0; i<n; i++)
		{
			deltaType = this.mDeltaType;
			// A component count other than 1 or 2 runs no check, so the factor counts as
			// symmetric.
			switch(mCmptCount)
			{
				case 1: 	// dval
					min   = this.mMin[i, this.mCmptIndex];
					max   = this.mMax[i, this.mCmptIndex];
					referenceValue = tcodValues[i*mCmptCount + mCmptIndex];
					
					bAsSymmetric = CDoeUtils.doeIsSymmetric(referenceValue,
														   min,
														   max,
														   deltaType);
					// The first asymmetric point ends the scan with false.
					if(bAsSymmetric == false) 
						goto NothingDone;
					
					break;
				case 2: 	// yield value data 
					// With XY, each column must be symmetric about its own reference value.
					if(mCmptIndex == enumXYCmpt.XY)
					{
						min   = this.mMin[i, 0];
						max   = this.mMax[i, 0];
						referenceValue = tcodValues[i*mCmptCount];
						
						bAsSymmetric = CDoeUtils.doeIsSymmetric(referenceValue,
															   min,
															   max,
															   deltaType);
						if(bAsSymmetric == false) 
							goto NothingDone;
						
						min   = this.mMin[i, 1];
						max   = this.mMax[i, 1];
						referenceValue = tcodValues[i*mCmptCount+1];
						
						bAsSymmetric = CDoeUtils.doeIsSymmetric(referenceValue,
															   min,
															   max,
															   deltaType);
						if(bAsSymmetric == false) 
							goto NothingDone;
						
					}
					else
					{
						min   = this.mMin[i, mCmptIndex];
						max   = this.mMax[i, mCmptIndex];
						referenceValue = tcodValues[i*mCmptCount + mCmptIndex];
						
						bAsSymmetric = CDoeUtils.doeIsSymmetric(referenceValue,
															   min,
															   max,
															   deltaType);
						if(bAsSymmetric == false) 
							goto NothingDone;
					}
					
					break;
			}
		}

NothingDone:
		
		return bAsSymmetric;
	}
		
	//------------------------------------------ 
	public static bool QualifiedFactorNode(XmlNode xNode)
	{
		int count;

		if(xNode == null)
			goto NotAvailable;

		count = GetNumberOfCmpts(xNode);
		
		// Only these two node shapes are factors.
		if(xNode.Name == "tcod" && count == 1)
			return true;
		else if(xNode.Name == "value" && count == 2)  // yield value data 
			return true;

NotAvailable: 
		return false;
	}
	//------------------------------------------
}
