/*
 * Tests the DOE control panel, which shows one row per factor with a slider and lets the user
 * choose X and Y axes. It reports slider moves and axis changes through its mCB delegates. Panel
 * opens the sample study, builds the panel for a plot type, and routes both delegates into a list
 * of text lines. It then shows the form and pumps messages before any assert. The tests check
 * report order and format, which rows are hidden, and refused axis choices. The last two tests
 * cover the method choice dialog and a marshalled native string that is released by disposing its
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using doegui;
using msclr.interop;
using SimHost;
using Xunit;

namespace Tests
{
    public class PanelTests
    {
        static frmDoeCtrlPanel Panel(int aPlotType, List<string> aReports)
        {
            Program.OpenStudy(Ui.Sample);
            frmDoeCtrlPanel panel = Program.MakeControlPanel(aPlotType);
            // The two delegates write in different formats, "code N" from the form and row, value,
            // x, y from the inner dialog. Both go into one list, which keeps their order.
            panel.mCB = delegate(object sender, int code) { aReports.Add("code " + code); };
            panel.mDlgDoeCtrlPanel.mCB = delegate(object sender, int row, double value, int x, int y) { aReports.Add(row + " " + value + " " + x + " " + y); };
            panel.Show();
            // DoEvents lets the shown form handle its pending messages before rows and combo boxes
            // are read.
            Application.DoEvents();
            return panel;
        }

        static dlgCtrlRow[] Rows(frmDoeCtrlPanel aPanel)
        {
            return aPanel.mDlgDoeCtrlPanel.flowCtrlList.Controls.Cast<dlgCtrlRow>().ToArray();
        }

        [Fact]
        public void Panel_shows_a_row_per_factor_with_the_axes_chosen_and_hidden()
        {
            List<string> reports = new List<string>();
            using (frmDoeCtrlPanel panel = Panel(1, reports))
            {
                dlgCtrlRow[] rows = Rows(panel);
                // The sample has seven factors. Rows 0 and 1 are hidden because they are the
                // chosen X and Y axes, Melt temperature and Mold temperature, and row 2 stays
                // visible.
                Assert.Equal(7, rows.Length);
                Assert.Equal(new[] { "Injection time", "[s]", "1.0099" }, new[] { rows[2].lblTitle.Text, rows[2].lblUnit.Text, Ui.Find<TextBox>(rows[2], "txtValue").Text });
                Assert.Equal(1, rows[2].trackBar1.Value);
                Assert.Equal(new[] { false, false, true }, rows.Take(3).Select(r => r.Visible));
                Assert.Equal("Melt temperature", Ui.Find<ComboBox>(panel, "cmbX").Text);
                Assert.Equal("Mold temperature", Ui.Find<ComboBox>(panel, "cmbY").Text);
                Assert.Empty(reports);
            }
        }

        [Fact]
        public void Sliders_and_axis_choices_report_and_equal_axes_are_refused()
        {
            List<string> reports = new List<string>();
            using (frmDoeCtrlPanel panel = Panel(1, reports))
            {
                dlgCtrlRow[] rows = Rows(panel);
                ComboBox x = Ui.Find<ComboBox>(panel, "cmbX"), y = Ui.Find<ComboBox>(panel, "cmbY");
                // Trace: moving row 2's slider to 50 reports value 50.005 with x and y at -1.
                // Choosing X index 3 then reports row -1, value 0, x 3. So -1 marks a field the
                // report does not concern.
                rows[2].trackBar1.Value = 50;
                Ui.Raise(rows[2].trackBar1, "Scroll", EventArgs.Empty);
                x.SelectedIndex = 3;
                Assert.Equal(new[] { "2 50.005 -1 -1", "-1 0 3 -1" }, reports);
                // Row 0 is no longer the X axis and shows again, while row 3, the new X axis, is
                // hidden.
                Assert.Equal(new[] { true, false, true, false }, rows.Take(4).Select(r => r.Visible));
                // Giving X the Y axis index 1, or giving Y the X index 3, is refused and the old
                // choice stays. Neither refusal adds a report.
                x.SelectedIndex = 1;
                Assert.Equal(3, x.SelectedIndex);
                y.SelectedIndex = 3;
                Assert.Equal(1, y.SelectedIndex);
                Assert.Equal(2, reports.Count);
            }
            reports.Clear();
            // In plot type 2, choosing X neither hides that row nor reports anything.
            using (frmDoeCtrlPanel panel = Panel(2, reports))
            {
                Ui.Find<ComboBox>(panel, "cmbX").SelectedIndex = 3;
                Assert.True(Rows(panel)[3].Visible);
                Assert.Empty(reports);
            }
        }

        [Fact]
        public void X_is_reported_before_Y_is_chosen_in_plot_type_1_and_a_row_added_later_reports_its_slider()
        {
            List<string> reports = new List<string>();
            // The inner dialog is built on its own with rows A and B. In plot type 1, choosing X
            // reports x 1 with y -1 before any Y has been chosen.
            dlgDoeCtrlPanel panel = new dlgDoeCtrlPanel();
            panel.AddRow(new ManagedRowData { name = "A", max = 1 });
            panel.AddRow(new ManagedRowData { name = "B", max = 1 });
            panel.SetPlotType(1);
            panel.mCB = delegate(object sender, int row, double value, int x, int y) { reports.Add(x + " " + y); };
            using (Form form = new Form())
            {
                form.Controls.Add(panel);
                form.Show();
                Application.DoEvents();
                Ui.Find<ComboBox>(panel, "cmbX").SelectedIndex = 1;
                Assert.Equal(new[] { "1 -1" }, reports);

                // A row added later through AddCtrlPanel must still report its slider, with x and
                // y both -1.
                panel.AddCtrlPanel(new ManagedRowData { name = "C", max = 1 });
                Ui.Raise(((dlgCtrlRow)panel.flowCtrlList.Controls[2]).trackBar1, "Scroll", EventArgs.Empty);
                Assert.Equal(new[] { "1 -1", "-1 -1" }, reports);
            }
        }

        [Fact]
        public void Plot_properties_show_for_a_plot_type_and_report_code_1_and_help_is_topic_6()
        {
            List<string> reports = new List<string>();
            // Plot type 0 hides the properties button. In type 2, clicking it reports code 1, and
            // help is expected to leave topic 6 in Host.LastHelpTopic.
            using (frmDoeCtrlPanel panel = Panel(0, reports))
            {
                Assert.False(Ui.Find<Button>(panel, "btnPlotProperties").Visible);
            }
            using (frmDoeCtrlPanel panel = Panel(2, reports))
            {
                Ui.Find<Button>(panel, "btnPlotProperties").PerformClick();
                Ui.Find<Button>(panel, "btnHelp").PerformClick();
                Assert.Equal(new[] { "code 1" }, reports);
                Assert.Equal(6, Host.LastHelpTopic);
            }
        }

        [Fact]
        public void Method_choice_starts_on_the_given_method_and_returns_the_chosen_one()
        {
            // Built with 1, the dialog starts on rdoDoe. Choosing rdoNone makes GetSelectedMethod
            // return 0.
            using (frmSelMethod method = new frmSelMethod(1))
            {
                Assert.True(Ui.Find<RadioButton>(method, "rdoDoe").Checked);
                Ui.Find<RadioButton>(method, "rdoNone").Checked = true;
                Assert.Equal(0, method.GetSelectedMethod());
            }
        }

        /// <summary>
        /// Recorded notes when Dispose(bool) runs, so the test can see that disposing the context
        /// disposed the string.
        /// </summary>
        class Recorded : MarshaledUniString
        {
            public bool Disposed;
            public unsafe Recorded(char** aTo, string aFrom) : base(aTo, aFrom) { }
            protected override void Dispose(bool disposing) { Disposed = true; base.Dispose(disposing); }
        }

        [Fact]
        public unsafe void A_marshalled_string_reads_back_from_native_memory_until_its_context_is_disposed()
        {
            char* native;
            marshal_context context = new marshal_context();
            // The constructor is expected to store in native a pointer to memory that reads back
            // as the same text, including the non-ASCII é. Adding the object to _clean_up_list
            // hands its disposal to the context.
            Recorded text = new Recorded(&native, "Gap A-B \u00e9");
            context._clean_up_list.AddLast(text);
            Assert.Equal("Gap A-B \u00e9", Marshal.PtrToStringUni(new IntPtr(native)));
            context.Dispose();
            Assert.True(text.Disposed);
            // A second Dispose on the context is expected to complete without throwing.
            context.Dispose();
        }
    }
}
