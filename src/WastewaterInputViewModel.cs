namespace WastewaterCalc
{
    /// <summary>
    /// 오수량 입력 그리드(dgvWastewaterInput)의 한 행
    /// </summary>
    public class WastewaterInputViewModel
    {
        /// <summary>상세 입력 ID (UserInput.InputId)</summary>
        public int DetailId { get; set; }

        /// <summary>삭제 체크 여부</summary>
        public bool IsSelectedForDeletion { get; set; }

        /// <summary>사용기준 ID (UseID)</summary>
        public string UseId { get; set; }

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

        /// <summary>산정 인원 N (인)</summary>
        public double CalculatedN { get; set; }

        /// <summary>1일 오수량 Q (m³/일)</summary>
        public double CalculatedQ { get; set; }

        /// <summary>BOD 농도 C (mg/L)</summary>
        public int CalculatedC { get; set; }

        /// <summary>표시용 정화조 인원 산정식 (예: n = 0.075 × A)</summary>
        public string NFormulaDisplay { get; set; }

        /// <summary>표시용 오수량 기준 (예: 15 L/㎡)</summary>
        public string WastewaterQtyDisplay { get; set; }

        // ── 오수관 검토 (보고서용) ──

        /// <summary>첨두 유량</summary>
        public double PeakFlowRate { get; set; }

        /// <summary>소요 관경</summary>
        public string RequiredDiameter { get; set; }

        /// <summary>설치 관경</summary>
        public string InstalledDiameter { get; set; }

        /// <summary>유속/유량 판정</summary>
        public string VelocityCheck { get; set; }

        /// <summary>검토 의견</summary>
        public string ReviewComment { get; set; }
    }
}
