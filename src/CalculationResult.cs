namespace WastewaterCalc
{
    /// <summary>
    /// 프로젝트 계산 결과 모델 (프로젝트당 1건)
    /// T_Calculation_Result 테이블 매핑
    /// </summary>
    public class CalculationResult
    {
        /// <summary>프로젝트 ID (PK, FK)</summary>
        public int ProjectId { get; set; }

        /// <summary>총 산정 인원 N (인)</summary>
        public double TotalN { get; set; }

        /// <summary>총 1일 오수발생량 Q (m³/일)</summary>
        public double TotalQ { get; set; }

        /// <summary>평균 BOD 농도 (mg/L, 유량 가중 평균)</summary>
        public int AverageBod { get; set; }

        /// <summary>최종 결정용량</summary>
        public double FinalCapacity { get; set; }

        /// <summary>최종 적용인원</summary>
        public double AppliedPerson { get; set; }

        /// <summary>적용 오수관경 (mm, 불만족 시 0)</summary>
        public int? AppliedSewagePipeD { get; set; }

        /// <summary>적용 우수관경 (mm, 불만족 시 0)</summary>
        public int? AppliedStormPipeD { get; set; }

        /// <summary>오수관 검토식</summary>
        public string SewerFormula { get; set; }

        /// <summary>오수관 판정</summary>
        public string SewerVelocityCheck { get; set; }

        /// <summary>오수관 검토 의견</summary>
        public string SewerReviewComment { get; set; }

        /// <summary>우수관 검토식</summary>
        public string StormFormula { get; set; }

        /// <summary>우수관 판정</summary>
        public string StormVelocityCheck { get; set; }

        /// <summary>우수관 검토 의견</summary>
        public string StormReviewComment { get; set; }
    }
}
