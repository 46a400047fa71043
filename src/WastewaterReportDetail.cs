namespace WastewaterCalc
{
    /// <summary>
    /// 보고서 상세 행 (RDLC 데이터 세트 ReportDetails의 한 행)
    /// </summary>
    public class WastewaterReportDetail
    {
        /// <summary>건축물 대분류</summary>
        public string MajorUse { get; set; }

        /// <summary>건축물 용도 (상세분류)</summary>
        public string MinorUse { get; set; }

        /// <summary>층구분 (지상/지하)</summary>
        public string FloorType { get; set; }

        /// <summary>층</summary>
        public string LevelType { get; set; }

        /// <summary>바닥면적 A (㎡)</summary>
        public double? FloorAreaA { get; set; }

        /// <summary>거실 개수 R (개)</summary>
        public int? RoomCountR { get; set; }

        /// <summary>정원 P (인)</summary>
        public int? CapacityP { get; set; }

        /// <summary>급식 인원 (인)</summary>
        public int? KitchenPerson { get; set; }

        /// <summary>1일 급식 횟수 (식)</summary>
        public int? KitchenMeals { get; set; }

        /// <summary>비고</summary>
        public string Note { get; set; }

        /// <summary>정화조 인원 산정식</summary>
        public string NFormulaDisplay { get; set; }

        /// <summary>산정 인원 N (인)</summary>
        public double CalculatedN { get; set; }

        /// <summary>오수량 기준</summary>
        public string WastewaterQtyDisplay { get; set; }

        /// <summary>1일 오수량 Q (m³/일)</summary>
        public double CalculatedQ { get; set; }

        /// <summary>행별 오수관 검토</summary>
        public WastewaterPipeReview WastewaterPipeReviewDetail { get; set; }
    }
}
