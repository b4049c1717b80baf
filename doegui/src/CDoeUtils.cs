/*
 * Static helpers for the DOE editor's XML: they parse numbers with a '.' decimal point, find or
 * create elements under the study root, search descendants and ancestors, and cut the doe.dat
 * criteria file down to what one study can use. LoadCriteriaFromDoeDat is the main path. It loads
 * doe.dat from the folder the native study layer reports and keeps only the process entries that
 * match the study's procedure, mesh and analysis sequences. It then drops switch-controlled
 * entries whose conditions fail. Several finders create missing elements as a side effect, so a
 * lookup can change the document.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

using System.Globalization;
using doegui;

using Microsoft.Win32;

internal partial class CDoeUtils : IDisposable
{
    #region Member Data
    #endregion Member Data

    #region Construction and Destruction

    public CDoeUtils()
    {
    }

    #endregion Construction and Destruction

    #region Methods

    /// <summary>
    /// Null maps to 0; any other object is parsed from its ToString text under the string
    /// overload's rules.
    /// </summary>
    public static double StringToDouble(object aO)
    {
        double dblValue;
        if (aO == null)
            dblValue = 0;
        else
            dblValue = StringToDouble(aO.ToString());

        return dblValue;
    }

    public static double StringToDouble(string aS)
    {
        NumberFormatInfo nfi = null;
        double dblValue;

        if (string.IsNullOrEmpty(aS))
        {
            dblValue = 0;
            return dblValue;
        }

        nfi = new NumberFormatInfo();
        nfi.NumberDecimalSeparator = ".";

        dblValue = Convert.ToDouble(aS, nfi);

        return dblValue;
    }

    /// <summary>
    /// Returns null when the study handle is zero, when any native query returns null, or when the
    /// name and description lists differ in count. Exceptions from XmlDocument.Load pass to the
    /// caller.
    /// </summary>
    public static XmlDocument LoadCriteriaFromDoeDat(IntPtr aStudy)
    {
        XmlDocument xDoc;

        if(aStudy == IntPtr.Zero)
            return null;
        string strDoeDatFileLoc = doeGetDoeDatFileLoc();
        if( strDoeDatFileLoc == null)
            return null;
        
        string doeDatFile;

        doeDatFile =strDoeDatFileLoc + "\\doe.dat";

        xDoc = new XmlDocument();
        xDoc.Load(doeDatFile);

        string strProcName = doeGetProcName(aStudy);
        if (strProcName == null)
            return null;

        
        string strMeshType = doeGetMeshType(aStudy);
        if (strMeshType == null)
            return null;

        // Get the list of analyses information
        string strSequenceDescriptions = doeGetSequenceDescs(aStudy);
        if(strSequenceDescriptions == null)
            return null;

        string strSequenceNames = doeGetSequenceNames(aStudy);
        if(strSequenceNames == null)
            return null;

        // Both lists are comma-separated and paired by position: the name at index i belongs to
        // the description at index i.
        char[] seps = new char[] { ',' };
        string[] strArrSeqNames, strArrSeqDescriptions;
        strArrSeqNames = strSequenceNames.Split(seps);
        if(strArrSeqNames == null)
            return null;

        strArrSeqDescriptions = strSequenceDescriptions.Split(seps);
        if(strArrSeqDescriptions == null || strArrSeqDescriptions.Length != strArrSeqNames.Length)
            return null;

        // Equal length plus containment means equal text, so this blanks the earlier of two equal
        // descriptions in both lists and only the last occurrence stays. For "Fill,Pack,Fill",
        // index 0 becomes empty and index 2 keeps "Fill".
        for (int i = 0; i < strArrSeqDescriptions.Length; i++)
        {
            for (int j = i + 1; j < strArrSeqDescriptions.Length; j++)
            {
                if (strArrSeqDescriptions[i].Length == strArrSeqDescriptions[j].Length &&
                    strArrSeqDescriptions[j].Contains(strArrSeqDescriptions[i]))
			    {
				    strArrSeqDescriptions[i] = "";
				    strArrSeqNames[i] = "";
				    break;
			    }
            }
        }
        // Every process element must carry name, mesh and anal attributes, because they are read
        // without checks.
        string xPathStr = "/doe_dat/criteria/process";
        XmlNodeList xNodeList = xDoc.SelectNodes(xPathStr);
        if (xNodeList != null)
        {
            // A copy of the list is walked, since nodes are removed from the document on the way.
            foreach(XmlNode processNode in xNodeList.Cast<XmlNode>().ToList())
            {
                if (processNode.ParentNode == null)
                    continue;

	            if (processNode.Attributes["name"].Value != strProcName ||
		            processNode.Attributes["mesh"].Value != strMeshType)
                {
                    processNode.ParentNode.RemoveChild(processNode);
                }
		        else {

			        string thisAnal = processNode.Attributes["anal"].Value;
			        bool add = false;
                    XmlAttribute xAttr;

			        // Searching from the last name down makes the highest index win when names
			        // repeat. A match rewrites anal to its description and, unless doe.dat already
			        // set when, records the one-based sequence position: the third name gives
			        // when="3".
			        for ( int i = strArrSeqNames.Length - 1; i >= 0; i--)
			        {

				        if (thisAnal == strArrSeqNames[i])
				        {
                            processNode.Attributes["anal"].Value = strArrSeqDescriptions[i];

					        if(processNode.Attributes["when"] == null)
					        {
                                xAttr = xDoc.CreateAttribute("when");
                                xAttr.Value = Convert.ToString(i + 1);
                                processNode.Attributes.Append(xAttr);

					        }
			        
					        add = true;
					        break;
				        }
                    } // for

			        if (add == false)
                        processNode.ParentNode.RemoveChild(processNode);
                }
            }//for
        }

        // Elements anywhere in the document that carry this attribute are removed when
        // Module1.AreSwitchCriteriaMet returns false for the attribute's value.
        const string cstrVisSwitchTcode = "visibility_switch_tcode";
        string visSwitchXPath = "//*" + "[@" + cstrVisSwitchTcode + "]"; 
        XmlNodeList visSwitchTcodeNodes = xDoc.SelectNodes(visSwitchXPath);
        if (visSwitchTcodeNodes != null)
        {
            foreach (XmlNode visSwitchTcodeNode in visSwitchTcodeNodes.Cast<XmlNode>().ToList())
            {
                XmlNode parentXmlNode = visSwitchTcodeNode.ParentNode;
                if (parentXmlNode == null)
                    continue;

                string tcodId = visSwitchTcodeNode.Attributes["visibility_switch_tcode"].Value;
                if (Module1.AreSwitchCriteriaMet(tcodId) == false)
                {
                    // GetChildNode searches all descendants, so the parent goes only when no
                    // criterion element remains anywhere below it.
                    parentXmlNode.RemoveChild(visSwitchTcodeNode);
                    // A parent that an earlier switch node's removal took out already has no parent.
                    if (GetChildNode(parentXmlNode, "criterion") == null && parentXmlNode.ParentNode != null)
                        parentXmlNode.ParentNode.RemoveChild(parentXmlNode);
                }
            }//for
        }

        return xDoc;
    }


    public static XmlNode FindTcodNode(XmlDocument aXmlDoc, string aTsetId, string aTsetSubId, string aTcodId)
    {
	    XmlNode  tsetNode = null;
        XmlNode tcodNode = null;
        string strXPath = null;

        strXPath = "/" + "study" + "/" +
                        "tset";
        strXPath = strXPath + "[@";
        strXPath = strXPath + "tsetid"+ "='" + aTsetId + "' and @";
        strXPath = strXPath + "tsetsubid" + "='" + aTsetSubId + "']";
	
        tsetNode = aXmlDoc.SelectSingleNode(strXPath);

        if( tsetNode != null)
        {
            strXPath = "//" + "tcod"
		                + "[@" + "tcodid"
		                + "='" + aTcodId + "']";

            tcodNode = tsetNode.SelectSingleNode(strXPath);
        }
	    return tcodNode;
    }

    /// <summary>
    /// Creates an empty DOE element under study when it is missing, and returns null only when the
    /// document has no study root.
    /// </summary>
    public static XmlNode FindDoeNode(XmlDocument xDoc)
    {
	    string strXPath = null;
	    XmlNode Node = null;
        XmlNode studyRootNode = null;
        XmlElement xNode;
        string xPathStr = null;

        studyRootNode = null;
        xNode = null;

        strXPath = "study";
        strXPath = strXPath + "/" + "DOE";

        Node = xDoc.SelectSingleNode(strXPath);
	    if (Node == null) 
	    {
		    xPathStr = "/" + "study";

            studyRootNode = xDoc.SelectSingleNode(xPathStr);
		    if (studyRootNode != null) 
		    {
                xNode = xDoc.CreateElement("DOE");
                studyRootNode.AppendChild(xNode);

                Node = xDoc.SelectSingleNode(strXPath);
		    }
	    }
	    else {
		    return Node;
	    }	
        return Node;
    }


    /// <summary>
    /// Creates DOE and then the named child as needed, so the result is null only without a study
    /// root. The name is pasted into the XPath, so it must be a plain element name.
    /// </summary>
    public static XmlNode FindDoeChildNode(XmlDocument xDoc, string aNodeName)
    {
	    XmlNode Node, DoeNode;
        string strXPath = null;

        Node = null;
        DoeNode = null;
        XmlElement xNode = null;


        strXPath = "/" + "study" + "/" + "DOE" + "/" + aNodeName;

	    Node = xDoc.SelectSingleNode(strXPath);
	    if (Node == null) 
	    {

            DoeNode = FindDoeNode(xDoc);
		    if (DoeNode != null)
		    {
                xNode = xDoc.CreateElement(aNodeName);
                DoeNode.AppendChild(xNode);

                Node = xDoc.SelectSingleNode(strXPath);
		    }
	    }
	    return Node;
    }


    /// <summary>
    /// Returns null for a null node, for a node kind without attributes such as text, or for a
    /// missing attribute; otherwise it returns the raw value, which may be empty.
    /// </summary>
    public static string GetAttribute(XmlNode xNode, string attrName)
    {
        if(xNode == null || xNode.Attributes == null)
            return null;

        if (xNode.Attributes[attrName] == null) 
            return null;

        return xNode.Attributes[attrName].Value;
    }

    /// <summary>
    /// Stores in aSelAttr the word that the space-separated list in aListAttr has at aIndex, as a
    /// combo box filled from that list chose it; an index outside the list changes nothing.
    /// </summary>
    public static void SetSelectedWord(XmlNode xNode, string aListAttr, string aSelAttr, int aIndex)
    {
        string list = GetAttribute(xNode, aListAttr);
        if (list == null || aIndex < 0 || aIndex >= list.Split(' ').Length)
            return;

        ((XmlElement)xNode).SetAttribute(aSelAttr, list.Split(' ')[aIndex]);
    }

    /// <summary>
    /// Depth-first search in document order over all descendants: each child is tested, then its
    /// whole subtree. In &lt;a&gt;&lt;b&gt;&lt;c/&gt;&lt;/b&gt;&lt;c/&gt;&lt;/a&gt;, searching a
    /// for c returns the c inside b. The node passed in never matches itself.
    /// </summary>
    public static XmlNode GetChildNode(XmlNode xNode, string nodeName)
    {
        XmlNode foundNode = null;
        
        if(xNode == null || xNode.HasChildNodes == false)
            return null;

        foreach (XmlNode node in xNode.ChildNodes)
        {
			if (node.Name == nodeName)
            {
                foundNode = node;
                break;
            }
            foundNode = GetChildNode(node, nodeName);
                
            if (foundNode != null)
				break;
			
        }//for each

    return foundNode;
}

    /// <summary>
    /// Starts above xNode, so the node itself never matches, and returns the nearest ancestor with
    /// that name, or null.
    /// </summary>
    public static XmlNode GetParentNode(XmlNode xNode, string nodeName)
    {
        XmlNode Node = null;
        if (xNode == null || xNode.ParentNode == null)
            return null;

        Node = xNode.ParentNode;
		
        while (Node != null && Node.Name != nodeName)
            Node = Node.ParentNode;

        return Node;
    }




    /// <summary>
    /// Gives the ids of the result elements inside the nearest enclosing process as one
    /// space-separated string, or null when there is no process or no result.
    /// </summary>
    public static string GetListProcessResultIds(XmlNode xNode)
    {
        string rltList = null;
        XmlNode process = null;
        process = GetParentNode(xNode, "process");
        if (process != null)
            rltList = AppendResultIds(process, rltList);

        return rltList;
    }
       

    /// <summary>
    /// Makes sure min_value and max_value children exist and fills them. With factor data they get
    /// the stored point minimum and maximum; without it they get half and one and a half times the
    /// value, so 10 gives 5 and 15. Elements not named value are ignored.
    /// </summary>
    public static void AppendMinMaxOnValueNode(XmlNode valueNode, int iPt, int iCmpt, CFactorData factorData)
    {
        XmlNode maxValueNode;
        XmlNode minValueNode = null;

        maxValueNode = null;

        if (valueNode.Name != "value")
            return;

        // The new children go after the text, so FirstChild stays the value's text on repeat calls
        // as well.
        double dValue = StringToDouble(valueNode.FirstChild.Value);

        minValueNode = GetChildNode(valueNode, "min_value");
        if (minValueNode == null)
        {
            minValueNode = valueNode.OwnerDocument.CreateElement("min_value");
            valueNode.AppendChild(minValueNode);
        }
        
        maxValueNode = GetChildNode(valueNode, "max_value");
        if (maxValueNode == null)
        {
            maxValueNode = valueNode.OwnerDocument.CreateElement("max_value");
            valueNode.AppendChild(maxValueNode);
        }
        
        if (factorData != null)
        {
            minValueNode.InnerText = SynRltValueToStr(factorData.GetPointMin(iPt, iCmpt));
            maxValueNode.InnerText = SynRltValueToStr(factorData.GetPointMax(iPt, iCmpt));
        }
        else
        {
            minValueNode.InnerText = SynRltValueToStr(0.5 * dValue);
            maxValueNode.InnerText = SynRltValueToStr(1.5 * dValue); 
        }
    }

    /// <summary>
    /// Removes the first method element in the document from xDoeNode, makes a new one under
    /// /study/DOE, sets its name, id and sub-factor count, then appends it to xDoeNode. A negative
    /// id or a null node or name does nothing, and exceptions show in a message box instead of
    /// propagating.
    /// </summary>
    public static void CreateMethodXmlNode(XmlNode xDoeNode, int aMethodId, string aMethodName, int aSubFactors)
    {
        XmlAttribute Attr;
        XmlNode methodNode;
        XmlDocument xDoc = null;
        XmlNode oldMethodNode;

        oldMethodNode = null;
        methodNode = null;
        Attr = null;
	    if(aMethodId < 0 || xDoeNode == null || aMethodName == null)
		    return;

	
		try
	    {
		    xDoc = xDoeNode.OwnerDocument;

		    string methodXpath = "//" + "method";
		    oldMethodNode = xDoc.SelectSingleNode(methodXpath);

		    if(oldMethodNode != null)
				xDoeNode.RemoveChild(oldMethodNode);

		    methodNode = FindDoeChildNode(xDoc, "method");

		    if(methodNode != null)
		    {
			    Attr = xDoc.CreateAttribute("name");
                Attr.Value = aMethodName;
                methodNode.Attributes.Append(Attr);

                Attr = xDoc.CreateAttribute("id");
                Attr.Value = Convert.ToString(aMethodId);
                methodNode.Attributes.Append(Attr);

                Attr = xDoc.CreateAttribute("method_numberofsubfactors");
                Attr.Value = Convert.ToString(aSubFactors);
                methodNode.Attributes.Append(Attr);
 
                xDoeNode.AppendChild(methodNode);
		    }
	    }
	    catch (XmlException ex) {
		    MessageBox.Show(ex.Message);
	    }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }


    public static XmlNode FindMappedTcodNode(XmlNode xmlDoc, int aTsetId, int aTsetSubId, int aTcodId)
    {
            return Module1.FindTcodNodeById(xmlDoc, aTsetId, aTsetSubId, aTcodId);
    }



    public static XmlNode FindMappedTcodNode(XmlNode xmlDoc, XmlNode factorTcodNode)
    {
        return Module1.FindMatchingTcodNode(xmlDoc, factorTcodNode);
    }


    /// <summary>
    /// Tries each top-level tree node in order through Module1.FindNodeByTag and returns the first
    /// hit, or null.
    /// </summary>
    public static TreeNode FindTreeNodeFromTag(TreeView aTreeView, object aTag)
    {
        TreeNode fndTreeNode = null;

        if (aTreeView == null)
            return null;

        fndTreeNode = null;
        foreach (TreeNode rootNode in aTreeView.Nodes)
        {
            fndTreeNode = Module1.FindNodeByTag(rootNode, aTag);
            if (fndTreeNode != null)
                break;
        }

        return fndTreeNode;
    }

    /// <summary>
    /// Looks in the first default_range_factors element for a child whose tcodid and icmpt match,
    /// writes its delta_type and value through the pointers and returns true. When nothing matches,
    /// nothing is written; a tcod id of 0 or below returns false at once. Children with tcodid must
    /// also carry icmpt.
    /// </summary>
    public static unsafe bool GetDefaultRangeFactor(XmlDocument aXmlDoeDat, int aTcodId, int aCmptIndex, int* aDeltaType, double* aFactorValue)
    {
        XmlNode defaultRng = null;

        if (aXmlDoeDat == null || aTcodId <= 0)
            return false;

        bool isDefaultRange = false;
        defaultRng = GetChildNode(aXmlDoeDat, "default_range_factors");
        if (defaultRng != null)
        {
            foreach (XmlNode factorNode in defaultRng.ChildNodes)
            {
                if (factorNode.Attributes == null || factorNode.Attributes["tcodid"] == null)
                    continue;

            
                int iTcodId = Convert.ToInt32(factorNode.Attributes["tcodid"].Value);
                int  iCmpt = Convert.ToInt32(factorNode.Attributes["icmpt"].Value);
                if (iTcodId == aTcodId && iCmpt == aCmptIndex)
                {
                    *aDeltaType = Convert.ToInt32(factorNode.Attributes["delta_type"].Value);
                    *aFactorValue = StringToDouble(factorNode.Attributes["value"].Value);
                    isDefaultRange = true;
                    break;
                }
            }//for each
        }//if

        return isDefaultRange;
    }

    public static unsafe string SynRltValueToStr(double value)
    {
        return Module1.SynRltValueToStr(Value2Str(value));
    }

    public static bool IsPartSurfaceTset(int aTsetId)
    {
        switch (aTsetId)
        {
            case 40800:
            case 40801:
            case 40810:
            case 40830:
            case 40831:
            case 40820:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Walks children in order, taking each result's id and descending into all other elements but
    /// not into result elements. The first id starts the list as it is, even when empty. Ids 7, 7,
    /// 12 in that order give "7 12".
    /// </summary>
    private static string AppendResultIds(XmlNode xNode, string rltList)
    {
        foreach (XmlNode node in xNode.ChildNodes)
        {
			if (node.Name == "result")
			{
				if (rltList != null)
				{
					string rltId = node.Attributes["id"].Value;
					// Duplicate check compares whole ids, so "12" after "123" is still listed; an
					// empty id, as a new criterion's result has, is not added.
					if (rltId.Length > 0 && (" " + rltList + " ").Contains(" " + rltId + " ") == false)
						rltList = rltList + " " + rltId;
				}
				else 
					rltList = node.Attributes["id"].Value;
			}
			else
                rltList = AppendResultIds(node, rltList);
		}
        return rltList;
    }
	#endregion Methods
    #region IDisposable Members

   private void DisposeResources()
   {
   }
   
   /// <summary>
   /// Cleanup runs only on the explicit Dispose path, never from a finalizer.
   /// </summary>
   protected virtual void Dispose(bool aDisposing)
   {
        if (aDisposing)
        {
            DisposeResources();
        }
   }

   public void Dispose()
   {
        Dispose(true);
        GC.SuppressFinalize(this);
   }

    #endregion IDisposable Members

}
