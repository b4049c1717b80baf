// Stand-in for the native simulation host that opens the DOE dialogs of doegui on its study. It is no
// simulation program: it holds one open study, read from a plain XML study file (sample-study.xml), and
// answers the calls that doegui's bridge (CDoeUtils, Module1) makes of the host from that study's data.
// The study file is the host's TSET document: /study/tset/tcod/value as doegui reads it, the study's
// process, mesh and analysis sequences as attributes of <study>, and what else the host knows (layers,
// results, selection lists, critical dimensions, anchor planes, process settings, value ranges) under
// <host>. Values are kept in SI; the unit attribute of a value names the unit it is shown in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SimHost
{
    public static class Host
    {
        // Handle n stands for sHandles[n - 1], as the host hands out pointers to its objects.
        static readonly List<object> sHandles = new List<object>();

        // Where the host installed the DOE data (doe.dat): the folder of the program by default.
        public static string InstallFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

        public static XmlDocument Study;
        public static int LastHelpTopic;

        public static IntPtr Open(string aFile)
        {
            Study = new XmlDocument();
            Study.Load(aFile);
            return Handle(Study);
        }

        public static void Save(string aFile)
        {
            Study.Save(aFile);
        }

        public static IntPtr Handle(object aObject)
        {
            if (aObject == null)
                return IntPtr.Zero;
            int i = sHandles.IndexOf(aObject);
            if (i < 0)
            {
                sHandles.Add(aObject);
                i = sHandles.Count - 1;
            }
            return new IntPtr(i + 1);
        }

        static T Get<T>(IntPtr aHandle) where T : class
        {
            int i = aHandle.ToInt32() - 1;
            return (i >= 0 && i < sHandles.Count) ? sHandles[i] as T : null;
        }

        // A zero study handle means the open study.
        static XmlElement StudyElement(IntPtr aStudy)
        {
            XmlDocument doc = (aStudy == IntPtr.Zero) ? Study : Get<XmlDocument>(aStudy);
            return (doc == null) ? null : doc.DocumentElement;
        }

        static string StudyAttribute(IntPtr aStudy, string aName)
        {
            XmlElement study = StudyElement(aStudy);
            return (study == null || !study.HasAttribute(aName)) ? null : study.GetAttribute(aName);
        }

        public static string ProcessName(IntPtr aStudy) { return StudyAttribute(aStudy, "process"); }
        public static string MeshType(IntPtr aStudy) { return StudyAttribute(aStudy, "mesh"); }
        public static string SequenceNames(IntPtr aStudy) { return StudyAttribute(aStudy, "sequences"); }
        public static string SequenceDescriptions(IntPtr aStudy) { return StudyAttribute(aStudy, "descriptions"); }

        // The study's selection lists are managed by its <host> element.
        public static IntPtr SelectionLists(IntPtr aStudy)
        {
            XmlElement study = StudyElement(aStudy);
            return Handle(study == null ? null : study["host"]);
        }

        static XmlNodeList HostItems(string aName)
        {
            return Study.SelectNodes("/study/host/" + aName);
        }

        static string Name(XmlNodeList aItems, int aIndex)
        {
            return (aIndex >= 0 && aIndex < aItems.Count) ? ((XmlElement)aItems[aIndex]).GetAttribute("name") : null;
        }

        public static IntPtr FindTset(int aId, int aSubId)
        {
            return Handle(Study.SelectSingleNode("//tset[@tsetid='" + aId + "' and @tsetsubid='" + aSubId + "']"));
        }

        public static IntPtr FindFirstTset(int aId)
        {
            return Handle(Study.SelectSingleNode("//tset[@tsetid='" + aId + "']"));
        }

        // DOE data of the study go to tsets under <udm>; an existing tset of these ids is emptied.
        public static IntPtr CreateTset(int aId, int aSubId)
        {
            XmlElement tset = Study.SelectSingleNode("/study/udm/tset[@tsetid='" + aId + "' and @tsetsubid='" + aSubId + "']") as XmlElement;
            if (tset == null)
            {
                XmlElement udm = Study.DocumentElement["udm"];
                if (udm == null)
                    udm = (XmlElement)Study.DocumentElement.AppendChild(Study.CreateElement("udm"));
                tset = (XmlElement)udm.AppendChild(Study.CreateElement("tset"));
            }
            tset.RemoveAll();
            tset.SetAttribute("tsetid", aId.ToString());
            tset.SetAttribute("tsetsubid", aSubId.ToString());
            return Handle(tset);
        }

        public static void SetTcodValues(IntPtr aTset, int aTcodId, string aName, double[] aValues)
        {
            XmlElement tset = Get<XmlElement>(aTset);
            XmlElement tcod = Study.CreateElement("tcod");
            tcod.SetAttribute("tcodid", aTcodId.ToString());
            tcod.SetAttribute("name", aName);
            foreach (double value in aValues)
                tcod.AppendChild(Study.CreateElement("value")).InnerText = value.ToString("R", CultureInfo.InvariantCulture);
            tset.AppendChild(tcod);
        }

        // The values of a tcod, one per value element (for two components: x, y of each point in turn).
        public static double[] TcodValues(IntPtr aTset, int aTcodId)
        {
            XmlElement tset = Get<XmlElement>(aTset);
            XmlNode tcod = (tset == null) ? null : tset.SelectSingleNode("tcod[@tcodid='" + aTcodId + "']");
            if (tcod == null)
                return null;
            XmlNodeList values = tcod.SelectNodes("value");
            double[] result = new double[values.Count];
            for (int i = 0; i < values.Count; i++)
                result[i] = double.Parse(values[i].FirstChild.Value, CultureInfo.InvariantCulture);
            return result;
        }

        // The name of the study's DOE factor at a position, as the DOE tset keeps it.
        public static string StudyFactorName(IntPtr aStudy, int aPos)
        {
            XmlElement study = StudyElement(aStudy);
            XmlElement tcod = (study == null) ? null : study.SelectSingleNode("//tset[@tsetid='51000']/tcod[@tcodid='" + (aPos + 1) + "']") as XmlElement;
            return (tcod == null) ? null : tcod.GetAttribute("name");
        }

        static XmlElement FindTcod(int aTcodId)
        {
            return Study.SelectSingleNode("/study/*[self::tset or self::geometry]/tcod[@tcodid='" + aTcodId + "']") as XmlElement;
        }

        // The unit a component of a tcod is shown in.
        public static string TcodUnit(int aTcodId, int aCmpt)
        {
            XmlElement tcod = FindTcod(aTcodId);
            XmlElement value = (tcod == null) ? null : tcod.SelectSingleNode("value[" + (aCmpt + 1) + "]") as XmlElement;
            return (value == null || !value.HasAttribute("unit")) ? null : value.GetAttribute("unit");
        }

        // SI value = shown value * scale + offset; units not listed are SI units.
        static void Unit(string aUnit, out double aScale, out double aOffset)
        {
            aScale = 1;
            aOffset = 0;
            switch (aUnit)
            {
                case "C": aOffset = 273.15; break;
                case "mm": aScale = 1e-3; break;
                case "MPa": aScale = 1e6; break;
            }
        }

        public static double ToSI(double aValue, string aUnit)
        {
            double scale, offset;
            Unit(aUnit, out scale, out offset);
            return aValue * scale + offset;
        }

        public static double FromSI(double aValue, string aUnit)
        {
            double scale, offset;
            Unit(aUnit, out scale, out offset);
            return (aValue - offset) / scale;
        }

        // The host's valid range of a tcod, in SI; a tcod without a range takes any value.
        public static bool CheckTcodValueRange(int aTcodId, int aCmpt, double aValue)
        {
            XmlElement range = Study.SelectSingleNode("/study/host/range[@tcodid='" + aTcodId + "']") as XmlElement;
            if (range == null)
                return true;
            return aValue >= double.Parse(range.GetAttribute("min"), CultureInfo.InvariantCulture)
                && aValue <= double.Parse(range.GetAttribute("max"), CultureInfo.InvariantCulture);
        }

        // A process setting is switched on when its value is not 0.
        public static bool IsSwitchedOn(string aTcodId)
        {
            XmlElement setting = Study.SelectSingleNode("/study/host/setting[@tcodid='" + aTcodId + "']") as XmlElement;
            return setting != null && setting.GetAttribute("value") != "0";
        }

        public static int[] LayerIds()
        {
            XmlNodeList layers = HostItems("layer");
            int[] ids = new int[layers.Count];
            for (int i = 0; i < layers.Count; i++)
                ids[i] = int.Parse(((XmlElement)layers[i]).GetAttribute("id"));
            return ids;
        }

        public static IntPtr FindLayer(uint aId)
        {
            return Handle(Study.SelectSingleNode("/study/host/layer[@id='" + aId + "']"));
        }

        public static string LayerName(IntPtr aLayer)
        {
            XmlElement layer = Get<XmlElement>(aLayer);
            return (layer == null) ? null : layer.GetAttribute("name");
        }

        public static string ResultName(int aId)
        {
            XmlElement result = Study.SelectSingleNode("/study/host/result[@id='" + aId + "']") as XmlElement;
            return (result == null) ? null : result.GetAttribute("name");
        }

        public static int SelListCount(IntPtr aSelMgr)
        {
            XmlElement host = Get<XmlElement>(aSelMgr);
            return (host == null) ? 0 : host.SelectNodes("sellist").Count;
        }

        public static string SelListName(IntPtr aSelMgr, int aIndex)
        {
            XmlElement host = Get<XmlElement>(aSelMgr);
            return (host == null) ? null : Name(host.SelectNodes("sellist"), aIndex);
        }

        public static int CriticalDimensionCount() { return HostItems("critdim").Count; }
        public static string CriticalDimensionName(int aIndex) { return Name(HostItems("critdim"), aIndex); }
        public static int AnchorPlaneCount() { return HostItems("anchorplane").Count; }
        public static string AnchorPlaneName(int aIndex) { return Name(HostItems("anchorplane"), aIndex); }

        public static int[] AnchorPlaneNodeIds(int aIndex)
        {
            string[] nodes = ((XmlElement)HostItems("anchorplane")[aIndex]).GetAttribute("nodes").Split(' ');
            return Array.ConvertAll(nodes, int.Parse);
        }

        // The host's help opens the topic; the stand-in notes it.
        public static void ShowHelp(int aTopic)
        {
            LastHelpTopic = aTopic;
            Console.WriteLine("help topic " + aTopic);
        }
    }
}
