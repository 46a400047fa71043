using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WastewaterCalc
{
    /// <summary>
    /// 보고서 뷰어 폼: 내장 RDLC 보고서에 머리 데이터(ReportHeader)와 상세 행(ReportDetails)을 넘겨 표시합니다.
    /// </summary>
    public class ReportViewerForm : Form
    {
        private readonly ReportViewer reportViewer;

        /// <param name="rdlcPath">내장 리소스 이름 (예: WastewaterCalc.Reports.ComprehensiveReport.rdlc)</param>
        /// <param name="data">보고서 데이터</param>
        public ReportViewerForm(string rdlcPath, WastewaterReportData data)
        {
            reportViewer = new ReportViewer { Dock = DockStyle.Fill };
            reportViewer.LocalReport.ReportEmbeddedResource = rdlcPath;
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("ReportHeader", new List<WastewaterReportData> { data }));
            reportViewer.LocalReport.DataSources.Add(new ReportDataSource("ReportDetails", data.Details));

            Controls.Add(reportViewer);
            ClientSize = new Size(900, 650);
            StartPosition = FormStartPosition.CenterParent;

            // 폼이 표시될 때 보고서를 새로 고칩니다.
            Load += (sender, e) => reportViewer.RefreshReport();
        }
    }
}
