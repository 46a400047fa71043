using System.Text.RegularExpressions;

namespace WastewaterCalc
{
    /// <summary>
    /// 산정식 표시 도우미
    /// </summary>
    public static class FormulaHelper
    {
        /// <summary>
        /// N 산정식을 읽기 쉬운 형태로 바꿉니다. 예: "0.075*A" → "n = 0.075 × A".
        /// 비어 있거나 null이면 null을 돌려주어, 호출하는 쪽이 ?? 로 대체 문구를 씁니다.
        /// </summary>
        public static string FormatForDisplay(string formula)
        {
            if (string.IsNullOrWhiteSpace(formula)) return null;

            string spaced = Regex.Replace(formula.Replace(" ", string.Empty), @"[-+*/]",
                m => m.Value == "*" ? " × " : $" {m.Value} ");
            return "n = " + spaced;
        }
    }
}
