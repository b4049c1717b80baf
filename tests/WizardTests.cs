using System.Linq;
using System.Windows.Forms;
using doegui;
using Xunit;

namespace Tests
{
    public class WizardTests
    {
        [Fact]
        public void Wizard_opens_on_the_sample_study_with_its_factors_and_criteria()
        {
            using (frmDOEBuilder builder = Ui.Builder())
            {
                TreeView factors = Ui.Find<TreeView>(builder, "treeFactors");
                Assert.Equal(new[] { "Melt and mold", "Filling and packing", "Cooling", "Part surface" }, Ui.Texts(factors.Nodes[0].Nodes));
                Assert.Equal(new[] { "Packing time", "Packing pressure" }, Ui.Texts(Ui.Node(factors, "Housing", "Filling and packing", "Packing profile").Nodes));
                Assert.Equal("Melt temperature", factors.SelectedNode.Text);

                TreeView criteria = Ui.Find<TreeView>(builder, "treeViewCriteria");
                TreeNode root = criteria.Nodes[0];
                Assert.Equal(new[] { "Filling", "Packing", "Warpage" }, Ui.Texts(root.Nodes));
                Assert.Equal(new[] { "Injection pressure", "Clamp force", "Short shot" }, Ui.Texts(root.Nodes[0].Nodes));
                Assert.Equal(new[] { "Volumetric shrinkage" }, Ui.Texts(root.Nodes[1].Nodes));
                Assert.Equal(new[] { "Deflection at node list", "Critical dimension", "New criterion..." }, Ui.Texts(root.Nodes[2].Nodes[0].Nodes));
            }
        }
    }
}
