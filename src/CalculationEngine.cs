using System;
using System.Data;

namespace WastewaterCalc
{
    /// <summary>
    /// 계산 엔진: 오수발생량(Q), 정화조 처리대상인원(N), BOD, 우수량 및 관경 검토
    /// </summary>
    public class CalculationEngine
    {
        private readonly CriteriaRepository _criteriaRepo;

        public CalculationEngine(WastewaterDBContext context)
        {
            _criteriaRepo = new CriteriaRepository(context);
        }

        /// <summary>
        /// 단일 용도 계산. N(인), Q(m³/일), C(mg/L)를 돌려줍니다.
        /// N은 N_FORMULA(A, R, P의 식)로, Q는 1일 오수량 기준 × (면적 기준이면 A, 아니면 N) / 1000으로 구합니다.
        /// 예외항목 코드가 급식 기준을 가리키면 Q = 급식인원 × 1식 기준량 × 급식 횟수 / 1000, C = 급식 BOD입니다.
        /// </summary>
        public (double N, double Q, int C) CalculateSingleUse(WastewaterCriteria criteria, UserInput input)
        {
            double a = input.FloorAreaA ?? 0;
            double n = EvaluateNFormula(criteria.NFormula, a, input.RoomCountR ?? 0, input.CapacityP ?? 0);
            double q = (criteria.WastewaterQty ?? 0) * (criteria.IsAreaBasedQ ? a : n) / 1000.0;
            int c = criteria.BodConc ?? 0;

            var kitchen = string.IsNullOrEmpty(criteria.SpecialRuleCode) ? null : _criteriaRepo.GetKitchenCriteria(criteria.SpecialRuleCode);
            if (kitchen != null)
            {
                q = (input.KitchenPerson ?? 0) * kitchen.WastewaterPerMeal * (input.KitchenMeals ?? 0) / 1000.0;
                c = kitchen.BodBase;
            }

            return (n, q, c);
        }

        /// <summary>N 산정식을 DataTable 식 열로 계산합니다. 빈 식은 0입니다.</summary>
        private static double EvaluateNFormula(string formula, double a, int r, int p)
        {
            if (string.IsNullOrWhiteSpace(formula)) return 0;

            using (var table = new DataTable())
            {
                table.Columns.Add("A", typeof(double));
                table.Columns.Add("R", typeof(double));
                table.Columns.Add("P", typeof(double));
                table.Columns.Add("N", typeof(double), formula);
                table.Rows.Add(a, r, p);
                return Convert.ToDouble(table.Rows[0]["N"]);
            }
        }

        /// <summary>
        /// 합리식 우수량 Q = (1/360) × F × R × A(ha) (m³/s). 결과를 project.CalcRunoffQty에 저장하고 돌려줍니다.
        /// </summary>
        public double CalculateStormRunoff(ProjectInfo project)
        {
            double q = (1.0 / 360.0) * (project.RunoffFactorF ?? 0) * (project.RainfallR ?? 0) * ((project.LandArea ?? 0) / 10000.0);
            project.CalcRunoffQty = q;
            return q;
        }

        /// <summary>표시용 N 산정식 (MainForm에서 FormulaHelper로 서식화)</summary>
        public string GetNFormulaDisplay(WastewaterCriteria criteria)
        {
            return criteria.NFormula;
        }

        /// <summary>표시용 오수량 기준 (예: 15 L/㎡)</summary>
        public string GetWastewaterQtyDisplay(WastewaterCriteria criteria)
        {
            return criteria.DisplayWastewaterQty;
        }

        /// <summary>
        /// 지정 관경 검토: 유량(m³/s)이 해당 관경의 만관 유량 이하이면 만족입니다.
        /// 기준표에 없는 관경은 불만족입니다.
        /// </summary>
        public void ReviewSpecificDiameter(string type, double flow_m3s, int diameter, out bool satisfied, out string formula, out string judgment)
        {
            var pipe = PipeLookups.GetCriteria(type, diameter);
            if (pipe == null)
            {
                satisfied = false;
                formula = $"Q = {flow_m3s:F6} m³/s, Ø{diameter} 기준 없음";
                judgment = $"불만족 (Ø{diameter} 관경 기준 없음)";
                return;
            }

            satisfied = flow_m3s <= pipe.FullFlowQ_m3_sec;
            formula = $"Q = {flow_m3s:F6} m³/s {(satisfied ? "≤" : ">")} Qf(Ø{diameter}) = {pipe.FullFlowQ_m3_sec:F6} m³/s";
            judgment = satisfied ? "만족" : "불만족";
        }
    }
}
