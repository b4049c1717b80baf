using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using doegui;

// The assembly's global functions: the flags and helpers that the wizard's controls share, and the
// host calls that do not go through CDoeUtils.
internal static class Module1
{
    // Set while code, not the user, changes the checks of the criteria tree.
    public static bool CriteriaCheckInProgress;
    // The eight-factor message is shown once until a selection resets this.
    public static bool MaxFactorsWarned;
    // Set while the parents of an unchecked factor are unchecked.
    public static bool UncheckInProgress;

    // A change in any page makes the builder that holds the sender recheck its pages.
    public static void OnBuilderModified(object sender, EventArgs e)
    {
        Control xControl = sender as Control;
        frmDOEBuilder xBuilder = (xControl == null) ? null : xControl.FindForm() as frmDOEBuilder;
        if (xBuilder != null)
        {
            xBuilder.OnModified();
        }
    }

    public static TreeNode FindFactorNode(TreeView aTree, string aName)
    {
        if (aTree == null || aName == null)
        {
            return null;
        }
        foreach (TreeNode xNode in aTree.Nodes)
        {
            TreeNode xFound = FindFactorNode(xNode, aName);
            if (xFound != null)
            {
                return xFound;
            }
        }
        return null;
    }

    static TreeNode FindFactorNode(TreeNode aNode, string aName)
    {
        if (aNode.Text == aName && CFactorData.QualifiedFactorNode(aNode.Tag as XmlNode))
        {
            return aNode;
        }
        foreach (TreeNode xChild in aNode.Nodes)
        {
            TreeNode xFound = FindFactorNode(xChild, aName);
            if (xFound != null)
            {
                return xFound;
            }
        }
        return null;
    }

    public static TreeNode FindNodeByTag(TreeNode aNode, object aTag)
    {
        if (Equals(aNode.Tag, aTag))
        {
            return aNode;
        }
        foreach (TreeNode xChild in aNode.Nodes)
        {
            TreeNode xFound = FindNodeByTag(xChild, aTag);
            if (xFound != null)
            {
                return xFound;
            }
        }
        return null;
    }

    public static void SetFactorChecked(string aName, bool aChecked, Hashtable aMap)
    {
        if (aMap != null && aName != null && aMap.Contains(aName))
        {
            ((CFactorData)aMap[aName]).SetChecked(aChecked);
        }
    }

    public static void UncheckParentTcodNodes(TreeNode aNode)
    {
        for (TreeNode xParent = aNode.Parent; xParent != null; xParent = xParent.Parent)
        {
            if (xParent.Checked)
            {
                xParent.Checked = false;
            }
        }
    }

    // A group passes its check to the nodes under it; their own check handlers update the factor
    // data. The document's alarm stays blocked meanwhile, so the group's change is reported once.
    public static void SetFactorNodesChecked(CMainDoc aDoc, TreeNode aNode, bool aChecked, Hashtable aMap)
    {
        bool xBlocked = aDoc.GetBlockAlarm();
        aDoc.SetBlockAlarm(true);
        foreach (TreeNode xChild in aNode.Nodes)
        {
            if (xChild.Checked != aChecked)
            {
                xChild.Checked = aChecked;
            }
        }
        aDoc.SetBlockAlarm(xBlocked);
    }

    // The factors read back from the DOE tset carry ids only: each takes the name of the tcod node of
    // its ids in the factor XML, or for two components of its component's value node, made unique as
    // new factors are, and the map is keyed by these names as the tree is.
    public static void DecodeXmlFactorNames(Hashtable aMap, XmlDocument aFactors)
    {
        ArrayList xKeys = new ArrayList(aMap.Keys);
        xKeys.Sort();
        ArrayList xFactors = new ArrayList();
        foreach (object xKey in xKeys)
        {
            xFactors.Add(aMap[xKey]);
        }
        aMap.Clear();
        foreach (CFactorData xFactor in xFactors)
        {
            XmlNode xNode = CDoeUtils.FindMappedTcodNode(aFactors, xFactor.GetTsetId(), xFactor.GetTsetSubId(), xFactor.GetTcodId());
            if (xFactor.GetNumberOfCmpts() == 2)
            {
                xNode = xNode.SelectSingleNode("value[" + (xFactor.GetCmptIndex() + 1) + "]");
            }
            string xName = CFactorData.GetName(xNode);
            string xUnique = xName;
            for (int i = 1; aMap.Contains(xUnique); i++)
            {
                xUnique = xName + "_" + i.ToString();
            }
            xFactor.SetTcodNode(xNode);
            xFactor.SetName(xUnique);
            aMap.Add(xUnique, xFactor);
        }
    }

    public static XmlNode FindTcodNodeById(XmlNode aXml, int aTsetId, int aTsetSubId, int aTcodId)
    {
        if (aXml == null)
        {
            return null;
        }
        return aXml.SelectSingleNode("/study/*[(self::tset or self::geometry) and @tsetid='" + aTsetId +
            "' and @tsetsubid='" + aTsetSubId + "']/tcod[@tcodid='" + aTcodId + "']");
    }

    public static XmlNode FindMatchingTcodNode(XmlNode aXml, XmlNode aTcod)
    {
        string xSubId = CDoeUtils.GetAttribute(aTcod == null ? null : aTcod.ParentNode, "tsetsubid");
        if (xSubId == null)
        {
            return null;
        }
        return FindTcodNodeById(aXml, CFactorData.GetTsetId(aTcod), Convert.ToInt32(xSubId), CFactorData.GetTcodId(aTcod));
    }

    // The display form of a number: six significant digits, "." as decimal separator.
    public static string SynRltValueToStr(string aValue)
    {
        return CDoeUtils.StringToDouble(aValue).ToString("G6", CultureInfo.InvariantCulture);
    }

    public static bool AreSwitchCriteriaMet(string aTcodId)
    {
        return SimHost.Host.IsSwitchedOn(aTcodId);
    }

    public static unsafe void FreeNativeBuffer(void* aBuffer)
    {
        Marshal.FreeHGlobal(new IntPtr(aBuffer));
    }
}
