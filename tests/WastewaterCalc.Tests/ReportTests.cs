/*
 * Renders each of the three embedded RDLC reports through ReportViewerForm with one hand-built
 * WastewaterReportData and checks the text the viewer shows; each case names a report and one
 * value it must print from the header or the detail rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WastewaterCalc.Tests
{
    /// <summary>세 보고서를 ReportViewerForm으로 표시합니다 (보고서 뷰어는 stubs/의 대체 구현).</summary>
    public class ReportTests
    {
        [Theory]
        [InlineData("WastewaterCalc.Reports.ComprehensiveReport.rdlc", "LocationAddress: 세종시 한누리대로 1")]
        [InlineData("WastewaterCalc.Reports.ComprehensiveReport.rdlc", "SiteRainwaterPipeReview.VelocityCheck: 불만족")]
        [InlineData("WastewaterCalc.Reports.PurificationReport.rdlc", "NFormulaDisplay: n = 0.175 × A")]
        [InlineData("WastewaterCalc.Reports.WastewaterQtyReport.rdlc", "WastewaterQtyDisplay: 15 L/인")]
        public void Report_IsEmbeddedAndShowsTheProjectsOwnValues(string rdlcPath, string expected)
        {
            var data = new WastewaterReportData
            {
                ReportTitle = "보고서",
                ProjectName = "세종 청사",
                LocationAddress = "세종시 한누리대로 1",
                SiteRainwaterPipeReview = new RainwaterPipeReview { VelocityCheck = "불만족" },
                SiteWastewaterPipeReview = new WastewaterPipeReview { VelocityCheck = "만족" },
                TotalCalculatedN = 85,
                TotalCalculatedQ = 19.5,
                Details = new List<WastewaterReportDetail>
                {
                    new WastewaterReportDetail { MinorUse = "부대급식시설", FloorAreaA = 200, NFormulaDisplay = "n = 0.175 × A", WastewaterQtyDisplay = "15 L/인", CalculatedN = 35, CalculatedQ = 4.5, WastewaterPipeReviewDetail = new WastewaterPipeReview() },
                    new WastewaterReportDetail { MinorUse = "군대숙소(정원)", CapacityP = 50, NFormulaDisplay = "n = P", WastewaterQtyDisplay = "300 L/인", CalculatedN = 50, CalculatedQ = 15, WastewaterPipeReviewDetail = new WastewaterPipeReview() }
                }
            };

            // The name is an embedded resource path, so a report not embedded under this name
            // makes the viewer throw LocalProcessingException.
            using (var form = new ReportViewerForm(rdlcPath, data))
            {
                form.Show();
                // The viewer's text box must be the only TextBox anywhere in the form; its lines
                // read "path: value", with nested values shown as Object.Property.
                string shown = AllControls(form).OfType<TextBox>().Single().Text;

                // Title, project name and the second detail row's MinorUse are expected in every
                // one of the three reports.
                Assert.Contains("ReportTitle: 보고서", shown);
                Assert.Contains("ProjectName: 세종 청사", shown);
                Assert.Contains("MinorUse: 군대숙소(정원)", shown);
                Assert.Contains(expected, shown);
                form.Close();
            }
        }

        internal static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth-first: each control is listed before its own children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }
    }
}
