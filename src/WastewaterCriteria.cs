namespace WastewaterCalc
{
    /// <summary>
    /// 생활오수 산출기준 모델
    /// T_Wastewater_Criteria 테이블 매핑
    /// </summary>
    public class WastewaterCriteria
    {
        /// <summary>사용기준 ID (UseID)</summary>
        public string UseId { get; set; }

        /// <summary>건축물 대분류</summary>
        public string MajorUse { get; set; }

        /// <summary>건축물 중분류</summary>
        public string MiddleUse { get; set; }

        /// <summary>건축물 상세분류</summary>
        public string DetailUse { get; set; }

        /// <summary>건축물 세부분류 (하수도법 시행규칙 별표2 / 수질오염물질의 배출허용기준 및 배출부과금 산정)</summary>
        public string MinorUse => DetailUse;

        /// <summary>산정기준 단위</summary>
        public string QtyUnit { get; set; }

        /// <summary>생활오수량(1인/1일 기준)</summary>
        public double? WastewaterQty { get; set; }

        /// <summary>표시용 생활오수량 (예: 30 L, 100 ㎡)</summary>
        public string DisplayWastewaterQty => $"{WastewaterQty} {QtyUnit}";

        /// <summary>BOD기준농도 (mg/l)</summary>
        public int? BodConc { get; set; }

        /// <summary>N산출공식 (예: Q*n/1,000,000)</summary>
        public string NFormula { get; set; }

        // ── 비고① 분류 여부 ──

        /// <summary>비고① - 면적을 기준으로 분류 = UsePerson2(q)</summary>
        public bool IsAreaBasedQ { get; set; }

        /// <summary>비고① - 수용능력 또는 정원을 기준으로 분류 = UsePerson(n)</summary>
        public bool IsCapacityBasedN { get; set; }

        // ── 예외항목 코드(비고②) ──

        /// <summary>
        /// 예외항목 코드
        /// </summary>
        public string SpecialRuleCode { get; set; }

        /// <summary>예외항목 설명</summary>
        public string SpecialRuleDesc { get; set; }

        /// <summary>표시용 대분류/중분류 합치기</summary>
        public string MajorMiddleDisplay => $"{MajorUse} / {MiddleUse}";
    }
}
