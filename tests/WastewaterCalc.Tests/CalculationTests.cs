/*
 * Checks the calculation engine against the seeded criteria. Each single-use case finds one
 * criteria row by its detailed use through CriteriaRepository and passes it to CalculateSingleUse
 * with a UserInput, getting person count N, daily flow Q in m³ and C, which matches the row's BOD
 * figure in these cases; storm runoff, a fixed-diameter pipe review and formula display are
 * checked separately.
 */
using System.Linq;
using Xunit;

namespace WastewaterCalc.Tests
{
    public class CalculationTests
    {
        /// <summary>
        /// One database serves the whole class; the tests here only read from it, so they don't
        /// affect each other through it.
        /// </summary>
        private static readonly WastewaterDBContext Context = TestDatabase.Create();

        /// <summary>MainForm처럼 저장소에서 읽은 기준으로 엔진을 부릅니다.</summary>
        private static (double N, double Q, int C) Calculate(string detailUse, UserInput input)
        {
            var criteria = new CriteriaRepository(Context).GetAllCriteria().Single(c => c.DetailUse == detailUse);
            return new CalculationEngine(Context).CalculateSingleUse(criteria, input);
        }

        /// <summary>
        /// Worked cases: church 500 ㎡ gives n = 0.06 × 500 = 30 and Q = 12 L/㎡ × 500 = 6 m³;
        /// apartment with R = 4 gives n = 2.7 + 2 × 0.5 = 3.7 and Q = 3.7 × 0.2 = 0.74; canteen
        /// gives Q = 100 × 15 L × 3 = 4.5 m³ and n = 0.175 × 200 = 35.
        /// </summary>
        [Theory]
        [InlineData("교회", 500.0, null, null, null, null, 30.0, 6.0, 150)]           // 면적 기준 Q, n = 0.06A
        [InlineData("아파트", 84.5, 4, null, null, null, 3.7, 0.74, 200)]             // 인원 기준 Q, n = 2.7+(R-2)*0.5
        [InlineData("군대숙소(정원)", null, null, 50, null, null, 50.0, 15.0, 200)]     // n = P
        [InlineData("부대급식시설", 200.0, null, null, 100, 3, 35.0, 4.5, 330)]       // 급식: 인원 × 15 L × 횟수
        [InlineData("기계실", 100.0, null, null, null, null, 0.0, 0.0, 0)]             // 제외용도
        public void CalculateSingleUse_FollowsTheCriteriaRow(string detailUse, double? a, int? r, int? p, int? kitchenPerson, int? meals, double n, double q, int c)
        {
            var result = Calculate(detailUse, new UserInput { FloorAreaA = a, RoomCountR = r, CapacityP = p, KitchenPerson = kitchenPerson, KitchenMeals = meals });

            Assert.Equal(n, result.N, 6);
            Assert.Equal(q, result.Q, 6);
            Assert.Equal(c, result.C);
        }

        [Fact]
        public void CalculateStormRunoff_UsesTheRationalFormulaAndStoresIt()
        {
            var project = new ProjectInfo { RunoffFactorF = 0.95, RainfallR = 100, LandArea = 1000 };

            double q = new CalculationEngine(Context).CalculateStormRunoff(project);

            // 1000 ㎡ is 0.1 ha, so Q = C·I·A/360 = 0.95 × 100 × 0.1 / 360 ≈ 0.02639 m³/s, and the
            // same value must be written back to CalcRunoffQty.
            Assert.Equal(0.95 * 100 * 0.1 / 360, q, 9);
            Assert.Equal(q, project.CalcRunoffQty);
        }

        [Theory]
        [InlineData(0.004, 100, true, "만족")]
        [InlineData(0.02, 150, false, "불만족")]
        [InlineData(0.001, 0, false, "불만족 (Ø0 관경 기준 없음)")]
        public void ReviewSpecificDiameter_ComparesWithTheFullFlowOfThatDiameter(double flow, int diameter, bool expected, string judgment)
        {
            new CalculationEngine(Context).ReviewSpecificDiameter("SEWAGE", flow, diameter, out bool satisfied, out string formula, out string actualJudgment);

            Assert.Equal(expected, satisfied);
            Assert.Equal(judgment, actualJudgment);
            // Met and failed reviews, and a diameter with no criteria, all name the checked
            // diameter in the formula.
            Assert.Contains($"Ø{diameter}", formula);
        }

        [Fact]
        public void FormatForDisplay_WritesTheFormulaForAReader()
        {
            Assert.Null(FormulaHelper.FormatForDisplay(null));
            Assert.Null(FormulaHelper.FormatForDisplay(" "));
            Assert.Equal("n = 0.075 × A", FormulaHelper.FormatForDisplay("0.075*A"));
            Assert.Equal("n = 2.7 + (R - 2) × 0.5", FormulaHelper.FormatForDisplay("2.7+(R-2)*0.5"));
        }
    }
}
