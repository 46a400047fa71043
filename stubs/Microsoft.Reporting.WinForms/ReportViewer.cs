// 대체 구현(stand-in): Microsoft.Reporting.WinForms의 ReportViewer를 대신합니다.
// 실제 보고서 뷰어는 어느 패키지 저장소에서도 받을 수 없어, ReportViewerForm이 부르는 멤버만 둡니다.
// 배치 엔진은 없습니다. RefreshReport는 내장 RDLC를 읽어, 보고서가 선언한 데이터 세트마다
// 식(=Fields!X.Value, =Fields!X.Value.Y)이 가리키는 필드 값을 한 행에 한 줄씩 읽기 전용 글로 보여 줍니다.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>보고서 처리 오류 (보고서가 없거나 데이터 세트의 원본이 없을 때)</summary>
    public class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message) : base(message) { }
    }

    /// <summary>보고서 데이터 세트 이름과 그 행들</summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>내장 RDLC 보고서와 데이터 원본</summary>
    public class LocalReport
    {
        private string _reportEmbeddedResource;

        internal Assembly ResourceAssembly { get; private set; }

        /// <summary>내장 리소스 이름. 설정한 어셈블리에서 찾습니다.</summary>
        public string ReportEmbeddedResource
        {
            get { return _reportEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _reportEmbeddedResource = value;
                ResourceAssembly = Assembly.GetCallingAssembly();
            }
        }

        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();
    }

    /// <summary>보고서 뷰어 컨트롤 (글만 보여 줌)</summary>
    public class ReportViewer : UserControl
    {
        private static readonly Regex FieldExpression = new Regex(@"Fields!(\w+)\.Value((?:\.\w+)*)");

        private readonly TextBox _output = new TextBox
        {
            Dock = DockStyle.Fill,
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Vertical
        };

        public ReportViewer()
        {
            Controls.Add(_output);
        }

        public LocalReport LocalReport { get; } = new LocalReport();

        /// <summary>보고서를 다시 읽어 표시합니다. 보고서나 데이터 원본이 없으면 LocalProcessingException.</summary>
        public void RefreshReport()
        {
            // Microsoft's ReportViewer processes the report in the background and shows a missing
            // report definition or data source as a message inside the control; this stub works
            // synchronously and throws LocalProcessingException straight to the caller of
            // RefreshReport, so callers see those errors as exceptions.
            XDocument report = LoadReport();
            var expressions = report.Descendants().Where(e => !e.HasElements).Select(e => e.Value)
                                    .Where(v => v.StartsWith("=")).ToList();
            var text = new StringBuilder();

            foreach (var dataSet in report.Descendants().Where(e => e.Name.LocalName == "DataSet"))
            {
                string name = (string)dataSet.Attribute("Name");
                var source = LocalReport.DataSources.FirstOrDefault(d => d.Name == name);
                if (source == null)
                    throw new LocalProcessingException($"A data source instance has not been supplied for the data source '{name}'.");

                var declared = dataSet.Descendants().Where(e => e.Name.LocalName == "Field")
                                      .ToDictionary(f => (string)f.Attribute("Name"),
                                                    f => f.Elements().First(e => e.Name.LocalName == "DataField").Value);
                var paths = expressions.SelectMany(v => FieldExpression.Matches(v).Cast<Match>())
                                       .Where(m => declared.ContainsKey(m.Groups[1].Value))
                                       .Select(m => new[] { declared[m.Groups[1].Value] }.Concat(m.Groups[2].Value.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)).ToArray())
                                       .GroupBy(p => string.Join(".", p)).Select(g => g.First()).ToList();

                text.AppendLine($"[{name}]");
                foreach (object row in (source.Value as IEnumerable ?? new[] { source.Value }))
                {
                    text.AppendLine(string.Join("  |  ", paths.Select(p => $"{string.Join(".", p)}: {ReadPath(row, p)}")));
                }
                text.AppendLine();
            }
            _output.Text = text.ToString();
            _output.Select(0, 0);
        }

        private XDocument LoadReport()
        {
            string resource = LocalReport.ReportEmbeddedResource;
            Stream stream = resource == null ? null : LocalReport.ResourceAssembly.GetManifestResourceStream(resource);
            if (stream == null)
                throw new LocalProcessingException($"The report definition for report '{resource}' has not been specified.");
            using (stream)
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>행 객체에서 속성 경로(예: WastewaterPipeReviewDetail.PeakFlowRate)의 값을 읽습니다.</summary>
        private static object ReadPath(object row, IEnumerable<string> path)
        {
            object value = row;
            foreach (string member in path)
            {
                if (value == null) break;
                value = value.GetType().GetProperty(member)?.GetValue(value);
            }
            return value;
        }
    }
}
