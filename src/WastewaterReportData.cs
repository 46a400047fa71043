using System.Collections.Generic;

namespace WastewaterCalc
{
    /// <summary>
    /// 보고서 머리 데이터 (RDLC 데이터 세트 ReportHeader의 한 행)
    /// </summary>
    public class WastewaterReportData
    {
        /// <summary>보고서 제목</summary>
        public string ReportTitle { get; set; }

        /// <summary>발행일자</summary>
        public string IssueDate { get; set; }

        /// <summary>프로젝트명</summary>
        public string ProjectName { get; set; }

        /// <summary>대지위치</summary>
        public string LocationAddress { get; set; }

        /// <summary>대지면적 (㎡)</summary>
        public double? LandArea { get; set; }

        /// <summary>연면적 (㎡)</summary>
        public double? TotalFloorArea { get; set; }

        // ── 우수량 산정 ──

        /// <summary>유출계수 (C)</summary>
        public double RunoffCoefficientC { get; set; }

        /// <summary>강우강도 (I, mm/hr)</summary>
        public double RainfallIntensityI { get; set; }

        /// <summary>첨두 우수량 (m³/s)</summary>
        public double PeakRainwaterFlowQ { get; set; }

        /// <summary>1일 우수량 (m³/일)</summary>
        public double DailyRainwaterVolume { get; set; }

        /// <summary>첨두 우수량 산정식</summary>
        public string PeakRainwaterFlowFormula { get; set; }

        /// <summary>1일 우수량 산정식</summary>
        public string DailyRainwaterVolumeFormula { get; set; }

        // ── 대지 관경 검토 ──

        /// <summary>대지 우수관 검토</summary>
        public RainwaterPipeReview SiteRainwaterPipeReview { get; set; }

        /// <summary>대지 오수관 검토</summary>
        public WastewaterPipeReview SiteWastewaterPipeReview { get; set; }

        // ── 합계 ──

        /// <summary>총 산정 인원 N (인)</summary>
        public double TotalCalculatedN { get; set; }

        /// <summary>총 1일 오수량 Q (m³/일)</summary>
        public double TotalCalculatedQ { get; set; }

        /// <summary>상세 행 (RDLC 데이터 세트 ReportDetails)</summary>
        public List<WastewaterReportDetail> Details { get; set; }
    }
}
