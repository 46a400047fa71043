namespace WastewaterCalc
{
    /// <summary>
    /// 프로젝트 기본정보 모델
    /// T_Project 테이블 매핑
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>프로젝트 ID (ProjectID, PK) - 0 이하이면 신규 저장</summary>
        public int ProjectId { get; set; }

        /// <summary>프로젝트명</summary>
        public string ProjectName { get; set; }

        /// <summary>대지위치</summary>
        public string LocationAddress { get; set; }

        /// <summary>대지면적 (㎡)</summary>
        public double? LandArea { get; set; }

        /// <summary>연면적 (㎡)</summary>
        public double? TotalFloorArea { get; set; }

        /// <summary>유출계수 (F)</summary>
        public double? RunoffFactorF { get; set; }

        /// <summary>강우강도 (R, mm/hr)</summary>
        public double? RainfallR { get; set; }

        /// <summary>산정 우수량 (m³/s)</summary>
        public double? CalcRunoffQty { get; set; }

        /// <summary>산정일자 (yyyy-MM-dd)</summary>
        public string CalcDate { get; set; }

        /// <summary>복합용도 여부</summary>
        public bool IsComplexUse { get; set; }
    }
}
