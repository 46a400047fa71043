namespace WastewaterCalc
{
    /// <summary>
    /// 관경별 만관 유량 기준 모델 (PipeLookups)
    /// </summary>
    public class PipeCriteria
    {
        /// <summary>관경 D (mm)</summary>
        public int DiameterD { get; set; }

        /// <summary>만관 유량 (m³/s)</summary>
        public double FullFlowQ_m3_sec { get; set; }
    }
}
