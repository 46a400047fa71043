namespace WastewaterCalc
{
    /// <summary>
    /// 프로젝트 목록 표시용 요약 모델
    /// </summary>
    public class ProjectSummary
    {
        /// <summary>프로젝트 ID (신규 항목은 -1)</summary>
        public int Id { get; set; }

        /// <summary>프로젝트명</summary>
        public string Name { get; set; }
    }
}
