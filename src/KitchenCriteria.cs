namespace WastewaterCalc
{
    /// <summary>
    /// 음식물 폐수 산출기준 모델
    /// T_Kitchen_Criteria 테이블 매핑 (관련: 수질오염물질의 배출허용기준 및 배출부과금 산정 별표3)
    /// </summary>
    public class KitchenCriteria
    {
        /// <summary>발생료코드 (CriteriaCode, PK)</summary>
        public string CriteriaCode { get; set; }

        /// <summary>1식기준폐수배출량</summary>
        public double WastewaterPerMeal { get; set; }

        /// <summary>BOD기초농도</summary>
        public int BodBase { get; set; }

        /// <summary>발생료규칙설명</summary>
        public string RuleDesc { get; set; }
    }
}
