// The start: does the host's part and no more. It opens a study through the host stand-in
// (stubs/SimHost), makes the CMainDoc as the host does and shows the dialog named first:
//   Example builder [study] [saved study]   the DOE wizard; after Finish the study is written to [saved study]
//   Example panel [study] [plot type]       the DOE control panel, a row per factor of the study
//   Example method [study] [method]         the choice of the optimization method
// The study defaults to the sample study beside the program.
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using doegui;
using SimHost;

static class Program
{
    // The document the host hands the dialogs: the study's TSET document as the factor XML and
    // doe.dat as it applies to the study; its factors are customized when there is such DOE data.
    public static CMainDoc OpenStudy(string aFile)
    {
        IntPtr study = Host.Open(aFile);
        CMainDoc doc = new CMainDoc(study, study, Host.SelectionLists(study), Host.Study, CDoeUtils.LoadCriteriaFromDoeDat(study));
        if (doc.GetXmlDoeDat() != null)
            doc.CustomizeFactors();
        return doc;
    }

    // The control panel's rows: the study's one-component tcods, each between the limits of its valid
    // range, the slider at its value; the first row is the X axis, the second the Y axis.
    public static frmDoeCtrlPanel MakeControlPanel(int aPlotType)
    {
        frmDoeCtrlPanel panel = new frmDoeCtrlPanel();
        int i = 0;
        foreach (XmlElement tcod in Host.Study.SelectNodes("/study/tset/tcod[@ncmpts='1']"))
        {
            XmlElement value = (XmlElement)tcod.SelectSingleNode("value");
            XmlElement range = (XmlElement)Host.Study.SelectSingleNode("/study/host/range[@tcodid='" + tcod.GetAttribute("tcodid") + "']");
            if (range == null)
                continue;
            string unit = value.GetAttribute("unit");
            ManagedRowData row = new ManagedRowData();
            row.name = tcod.GetAttribute("name");
            row.unit = unit;
            row.min = Host.FromSI(CDoeUtils.StringToDouble(range.GetAttribute("min")), unit);
            row.max = Host.FromSI(CDoeUtils.StringToDouble(range.GetAttribute("max")), unit);
            row.pos = (int)Math.Round(100 * (Host.FromSI(CDoeUtils.StringToDouble(value.InnerText), unit) - row.min) / (row.max - row.min));
            row.xy = (i < 2) ? i + 1 : 0;
            panel.AddRow(row);
            i++;
        }
        panel.mDlgDoeCtrlPanel.SetPlotType(aPlotType);
        panel.mCB = delegate(object sender, int code) { Console.WriteLine("plot properties: " + code); };
        panel.mDlgDoeCtrlPanel.mCB = delegate(object sender, int row, double value, int x, int y)
        {
            Console.WriteLine("row " + row + " value " + value + " x " + x + " y " + y);
        };
        return panel;
    }

    [STAThread]
    static int Main(string[] args)
    {
        string dialog = (args.Length > 0) ? args[0] : "builder";
        string file = (args.Length > 1) ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-study.xml");
        string arg = (args.Length > 2) ? args[2] : null;
        CMainDoc doc = OpenStudy(file);

        switch (dialog)
        {
            case "builder":
                frmDOEBuilder builder = new frmDOEBuilder(doc, 0, 0);
                if (builder.ShowDialog() == DialogResult.OK && arg != null)
                {
                    Host.Save(arg);
                    Console.WriteLine("saved " + arg + (builder.GetModifyMiddleValues() ? ", middle values to be modified" : ""));
                }
                return 0;
            case "panel":
                MakeControlPanel((arg == null) ? 1 : Convert.ToInt32(arg)).ShowDialog();
                return 0;
            case "method":
                frmSelMethod method = new frmSelMethod((arg == null) ? 0 : Convert.ToInt32(arg));
                if (method.ShowDialog() == DialogResult.OK)
                    Console.WriteLine("method " + method.GetSelectedMethod());
                return 0;
        }
        Console.Error.WriteLine("usage: Example builder|panel|method [study] [saved study|plot type|method]");
        return 1;
    }
}
