using System.Globalization;
using System.IO;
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
            doc.GetXmlDoeDat().SelectSingleNode("//criterion/name").InnerText = name;
            ((XmlElement)doc.GetXmlFactors().SelectSingleNode("//tcod")).SetAttribute("name", name);
            Assert.Equal(name + "_1", doc.GetUniqueCriterionName(name));
            Assert.Equal(name + "_1", doc.GetNextUniqueFactorName(name, null));
        }

        [Fact]
        public void A_study_whose_sequence_names_and_descriptions_differ_opens_without_criteria()
        {
            string study = Path.GetTempFileName();
            XmlDocument xml = new XmlDocument();
            xml.Load(Ui.Sample);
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
