namespace WastewaterCalc
{
    /// <summary>
    /// 오수관 관경 검토 결과 (보고서용)
    /// </summary>
    public class WastewaterPipeReview
    {
        /// <summary>검토 유량</summary>
        public double PeakFlowRate { get; set; }

        /// <summary>소요 관경</summary>
        public string RequiredDiameter { get; set; }

        /// <summary>설치 관경</summary>
        public string InstalledDiameter { get; set; }

        /// <summary>판정 (만족/불만족/미검토)</summary>
        public string VelocityCheck { get; set; }

        /// <summary>검토 의견</summary>
        public string ReviewComment { get; set; }

        /// <summary>검토식</summary>
        public string CalculationFormula { get; set; }
    }
}
