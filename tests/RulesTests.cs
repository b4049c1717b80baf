/*
 * Tests doegui rules: formatting numbers under a comma-decimal culture, making names unique when
 * they contain both quote kinds, loading criteria from a doe.dat, listing result ids, and opening
 * a study whose sequence descriptions do not match. Tests that change the culture or
 * Host.InstallFolder restore them in finally blocks. Temporary studies and folders are deleted
 * afterwards.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using doegui;
using SimHost;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        [Fact]
        public void Shown_numbers_read_back_with_a_point_whatever_the_culture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Under de-DE, whose decimal separator is a comma, SynRltValueToStr still writes a
                // point and keeps two decimals, turning 1234.5678 into 1234.57. StringToDouble
                // reads such text back as 1.5.
                Assert.Equal("1234.57", CDoeUtils.SynRltValueToStr(1234.5678));
                Assert.Equal(1.5, CDoeUtils.StringToDouble(CDoeUtils.SynRltValueToStr(1.5)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Names_with_both_quotes_are_made_unique()
        {
            CMainDoc doc = Program.OpenStudy(Ui.Sample);
            string name = "Gap \"A'\"";
            // An existing criterion and factor are given a name containing both double and single
            // quotes. Each naming method is then expected to append _1 instead of returning the
            // name unchanged.
            doc.GetXmlDoeDat().SelectSingleNode("//criterion/name").InnerText = name;
            ((XmlElement)doc.GetXmlFactors().SelectSingleNode("//tcod")).SetAttribute("name", name);
            Assert.Equal(name + "_1", doc.GetUniqueCriterionName(name));
            Assert.Equal(name + "_1", doc.GetNextUniqueFactorName(name, null));
        }

        [Fact]
        public void A_switched_off_group_leaves_with_its_switched_criteria_and_process_and_result_ids_are_listed_whole()
        {
            // A modified copy of doe.dat gives every grouped criterion tcode 10900, and the study
            // sets the setting with tcodid 10910 to 0.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), study = Path.Combine(folder, "study.xml");
            Directory.CreateDirectory(folder);
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(Host.InstallFolder, "doe.dat"));
            foreach (XmlElement criterion in xml.SelectNodes("//criterion_group/criterion"))
                criterion.SetAttribute("visibility_switch_tcode", "10900");
            xml.Save(Path.Combine(folder, "doe.dat"));
            xml.Load(Ui.Sample);
            ((XmlElement)xml.SelectSingleNode("//setting[@tcodid='10910']")).SetAttribute("value", "0");
            xml.Save(study);
            string installed = Host.InstallFolder;
            try
            {
                // Pointing InstallFolder at the temporary folder makes the modified doe.dat the
                // one that is read. It is restored before the folder is deleted.
                Host.InstallFolder = folder;
                XmlDocument criteria = CDoeUtils.LoadCriteriaFromDoeDat(Host.Open(study));
                // With that group switched off, only the Filling and Packing processes are
                // expected in the loaded criteria.
                Assert.Equal(new[] { "Filling", "Packing" }, criteria.SelectNodes("//process/@anal").Cast<XmlNode>().Select(a => a.Value));
            }
            finally
            {
                Host.InstallFolder = installed;
                Directory.Delete(folder, true);
            }

            // Only the first criterion is passed in, yet ids from the whole process are listed in
            // first-seen order without repeats: 123, then 12, with the second 123 skipped.
            xml.LoadXml("<process><criterion><result id='123'/></criterion><criterion><result id='12'/><result id='123'/></criterion></process>");
            Assert.Equal("123 12", CDoeUtils.GetListProcessResultIds(xml.SelectSingleNode("//criterion")));
        }

        [Fact]
        public void A_study_whose_sequence_names_and_descriptions_differ_opens_without_criteria()
        {
            string study = Path.GetTempFileName();
            XmlDocument xml = new XmlDocument();
            xml.Load(Ui.Sample);
            // Making descriptions disagree with the sequence names should open the builder with no
            // criteria data, an empty tree and a count of 0.
            xml.DocumentElement.SetAttribute("descriptions", "Filling,Packing");
            xml.Save(study);
            using (frmDOEBuilder builder = Ui.Builder(study))
            {
                Assert.Null(Ui.Field<CMainDoc>(builder, "mDoc").GetXmlDoeDat());
                Assert.Empty(Ui.Find<TreeView>(builder, "treeViewCriteria").Nodes);
                Assert.Equal("Quality Criteria(0)", Ui.Find<TabPage>(builder, "pageCriteria").Text);
            }
            File.Delete(study);
        }
    }
}
