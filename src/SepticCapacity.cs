namespace WastewaterCalc
{
    /// <summary>
    /// 정화조 용량 기준표 모델
    /// TN_SEPTIC_CAPACITY_CRITERIA 테이블 매핑 (관련: 하수도법 시행규칙 별표6)
    /// 해당 용량표는 건축물용 정화조에 대한 설치기준입니다.
    /// </summary>
    public class SepticCapacity
    {
        /// <summary>정화조 용량 기준 ID (CapacityID, PK)</summary>
        public int CapacityId { get; set; }

        /// <summary>대상인원 (폐쇄형 인원)</summary>
        public int TargetPerson { get; set; }

        /// <summary>용량(m3)</summary>
        public double CapacityVolume { get; set; }
    }
}
