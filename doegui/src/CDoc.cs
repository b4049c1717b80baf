using System;
using System.Collections.Generic;
using System.Xml;

// Brings the study's factor tcods in line with the factors that doe.dat lists (/doe_dat/factors/factor,
// by tcodid, with the analyses it applies to in "anal").
internal static class CDoc
{
    static XmlNode FindDoeDatFactor(XmlNode aDoeDatFactors, XmlNode aTcod)
    {
        string xTcodId = CDoeUtils.GetAttribute(aTcod, "tcodid");
        if (xTcodId == null)
        {
            return null;
        }
        return aDoeDatFactors.SelectSingleNode("factor[@tcodid='" + xTcodId + "']");
    }

    // Each listed factor's "sequence" becomes the study's analysis sequences, in their order, that its
    // analyses name.
    public static void CtstRenewSequenceList(XmlNodeList aTcods, XmlNode aDoeDatFactors, string[] aSequences)
    {
        foreach (XmlNode xTcod in aTcods)
        {
            XmlNode xFactor = FindDoeDatFactor(aDoeDatFactors, xTcod);
            if (xFactor == null)
            {
                continue;
            }
            string[] xAnals = (CDoeUtils.GetAttribute(xFactor, "anal") ?? "").Split(' ');
            List<string> xSequences = new List<string>();
            foreach (string xSequence in aSequences)
            {
                if (Array.IndexOf(xAnals, xSequence) >= 0)
                {
                    xSequences.Add(xSequence);
                }
            }
            ((XmlElement)xTcod).SetAttribute("sequence", string.Join(",", xSequences.ToArray()));
        }
    }

    // A listed factor whose name an earlier one has gets name_1, name_2 ... instead.
    public static void RenameDuplicateFactors(XmlNodeList aTcods, XmlNode aDoeDatFactors)
    {
        List<string> xNames = new List<string>();
        foreach (XmlNode xTcod in aTcods)
        {
            string xName = CDoeUtils.GetAttribute(xTcod, "name");
            if (xName == null || FindDoeDatFactor(aDoeDatFactors, xTcod) == null)
            {
                continue;
            }
            string xUnique = xName;
            for (int i = 1; xNames.Contains(xUnique); i++)
            {
                xUnique = xName + "_" + i.ToString();
            }
            xNames.Add(xUnique);
            xTcod.Attributes["name"].Value = xUnique;
        }
    }
}
