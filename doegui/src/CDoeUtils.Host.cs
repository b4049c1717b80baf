using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using doeXml;
using SimHost;

// The host-facing half of CDoeUtils: the bridge to the simulation host that opens the DOE dialogs
// (stubs/SimHost stands in for it), and the factor data that the DOE keeps in the study.
internal partial class CDoeUtils
{
    // The DOE tset of the study that holds the saved factors.
    public const int DOE_FACTORS_TSET = 51000;

    public static string doeGetDoeDatFileLoc()
    {
        return Host.InstallFolder;
    }

    public static string doeGetProcName(IntPtr aStudy)
    {
        return Host.ProcessName(aStudy);
    }

    public static string doeGetMeshType(IntPtr aStudy)
    {
        return Host.MeshType(aStudy);
    }

    public static string doeGetSequenceNames(IntPtr aStudy)
    {
        return Host.SequenceNames(aStudy);
    }

    public static string doeGetSequenceDescs(IntPtr aStudy)
    {
        return Host.SequenceDescriptions(aStudy);
    }

    public static IntPtr doeFindTset(int aTsetId, int aTsetSubId)
    {
        return Host.FindTset(aTsetId, aTsetSubId);
    }

    public static IntPtr doeFindFirstTsetWithID(int aTsetId)
    {
        return Host.FindFirstTset(aTsetId);
    }

    public static double[] GetTcodValues(IntPtr aTset, int aTcodId)
    {
        return Host.TcodValues(aTset, aTcodId);
    }

    public static int[] doeGetLyerIds()
    {
        return Host.LayerIds();
    }

    public static IntPtr doeFindLyer(uint aId)
    {
        return Host.FindLayer(aId);
    }

    public static string doeGetLyerName(IntPtr aLyer)
    {
        return Host.LayerName(aLyer);
    }

    public static string doeGetTcodUnitName(int aTcodId, int aCmpt)
    {
        return Host.TcodUnit(aTcodId, aCmpt);
    }

    public static double doeConvertValueCurrentToSI(double aValue, string aUnit)
    {
        return Host.ToSI(aValue, aUnit);
    }

    public static double doeConvertValueSIToCurrent(double aValue, string aUnit)
    {
        return Host.FromSI(aValue, aUnit);
    }

    public static string doeStudyGetFactorName(IntPtr aStudy, int aPos)
    {
        return Host.StudyFactorName(aStudy, aPos);
    }

    public static string doeGetRltName(int aRltId)
    {
        return Host.ResultName(aRltId);
    }

    public static int doeGetDoeCriticalDimensionCount()
    {
        return Host.CriticalDimensionCount();
    }

    public static string doeGetDoeCriticalDimensionName(int aIndex)
    {
        return Host.CriticalDimensionName(aIndex);
    }

    public static int doeGetSelListCount(IntPtr aSelMgr)
    {
        return Host.SelListCount(aSelMgr);
    }

    public static string doeGetSelListName(IntPtr aSelMgr, int aIndex)
    {
        return Host.SelListName(aSelMgr, aIndex);
    }

    public static int doeGetAnchorPlaneCount()
    {
        return Host.AnchorPlaneCount();
    }

    public static string doeGetAnchorPlaneName(int aIndex)
    {
        return Host.AnchorPlaneName(aIndex);
    }

    public static int[] doeGetAnchorPlaneNodeIds(int aIndex)
    {
        return Host.AnchorPlaneNodeIds(aIndex);
    }

    // Help topics 1 to 5 belong to the wizard and its pages, 6 to the control panel.
    public static void OnNewDoeHelp(int aIndex)
    {
        Host.ShowHelp(aIndex);
    }

    public static string Value2Str(double aValue)
    {
        return aValue.ToString("R", CultureInfo.InvariantCulture);
    }

    // A percentage delta keeps its limits as offsets from the reference, any other delta type as
    // values; either way they must lie as far below the reference as above it.
    public static bool doeIsSymmetric(double aReference, double aMin, double aMax, int aDeltaType)
    {
        bool xOffsets = (aDeltaType == (int)CConstDefine.TCOD_DELTA_TYPE.TCOD_DELTA_TYPE_PERCENTAGE);
        double xBelow = xOffsets ? -aMin : aReference - aMin;
        double xAbove = xOffsets ? aMax : aMax - aReference;
        return Math.Abs(xBelow - xAbove) <= 1e-9 * (Math.Abs(xBelow) + Math.Abs(xAbove));
    }

    public static CFactorData FindFirstUnsymmetricFactor(Hashtable aFactorDataMap)
    {
        if (aFactorDataMap == null)
            return null;

        foreach (CFactorData xFactor in aFactorDataMap.Values)
        {
            if (xFactor.GetChecked() && !xFactor.IsMinMaxSymmetric())
                return xFactor;
        }
        return null;
    }

    // Each saved factor is one tcod of the DOE tset, numbered from 1 and named as the factor, whose
    // values are: tset id, tset sub id, tcod id, component index, component count, delta type, point
    // count, min and max of both components for each point, entity count, entities. Factors whose tcod
    // the factor XML no longer has are left out; the others are keyed by their number until
    // Module1.DecodeXmlFactorNames names them.
    public static void ReadFactorsFromUdm(XmlDocument aFactors, IntPtr aTset, Hashtable aFactorDataMap)
    {
        double[] xValues;
        for (int iTcod = 1; (xValues = GetTcodValues(aTset, iTcod)) != null; iTcod++)
        {
            int k = 0;
            int xTsetId = (int)xValues[k++], xTsetSubId = (int)xValues[k++], xTcodId = (int)xValues[k++];
            XmlNode xTcod = FindMappedTcodNode(aFactors, xTsetId, xTsetSubId, xTcodId);
            if (xTcod == null)
                continue;

            CFactorData xFactor = new CFactorData(xTcod);
            xFactor.SetIds(xTsetId, xTsetSubId, xTcodId);
            xFactor.SetCmptIndex((int)xValues[k++]);
            xFactor.SetNumberOfCmpts((int)xValues[k++]);
            xFactor.SetDeltaType((int)xValues[k++]);
            int xPts = (int)xValues[k++];
            xFactor.SetNumberOfPts(xPts);
            for (int iPt = 0; iPt < xPts; iPt++)
            {
                for (int iCmpt = 0; iCmpt < 2; iCmpt++)
                {
                    xFactor.SetPointMin(iPt, iCmpt, xValues[k++]);
                    xFactor.SetPointMax(iPt, iCmpt, xValues[k++]);
                }
            }
            int xEnts = (int)xValues[k++];
            if (xEnts > 0)
            {
                double[] xEntList = new double[xEnts];
                Array.Copy(xValues, k, xEntList, 0, xEnts);
                xFactor.SetEntList(xEntList);
            }
            xFactor.SetFactorIndex(iTcod - 1);
            xFactor.SetChecked(true);
            aFactorDataMap.Add(iTcod, xFactor);
        }
    }

    // Saves the factors, in their order, as ReadFactorsFromUdm reads them.
    public static void WriteFactorsToUdm(IList aFactors)
    {
        IntPtr xTset = Host.CreateTset(DOE_FACTORS_TSET, 1);
        for (int i = 0; i < aFactors.Count; i++)
        {
            CFactorData xFactor = (CFactorData)aFactors[i];
            List<double> xValues = new List<double> { xFactor.GetTsetId(), xFactor.GetTsetSubId(), xFactor.GetTcodId(),
                xFactor.GetCmptIndex(), xFactor.GetNumberOfCmpts(), xFactor.GetDeltaType(), xFactor.GetNumberOfPts() };
            for (int iPt = 0; iPt < xFactor.GetNumberOfPts(); iPt++)
            {
                for (int iCmpt = 0; iCmpt < 2; iCmpt++)
                {
                    xValues.Add(xFactor.GetPointMin(iPt, iCmpt));
                    xValues.Add(xFactor.GetPointMax(iPt, iCmpt));
                }
            }
            double[] xEntList = xFactor.GetEntList() ?? new double[0];
            xValues.Add(xEntList.Length);
            xValues.AddRange(xEntList);
            Host.SetTcodValues(xTset, i + 1, xFactor.GetName(), xValues.ToArray());
        }
    }
}
