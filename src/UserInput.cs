namespace WastewaterCalc
{
    /// <summary>
    /// 용도별 상세 입력 모델
    /// T_User_Input 테이블 매핑
    /// </summary>
    public class UserInput
    {
        /// <summary>입력 ID (InputID, PK)</summary>
        public int InputId { get; set; }

        /// <summary>프로젝트 ID (FK)</summary>
        public int ProjectId { get; set; }

        /// <summary>사용기준 ID (UseID)</summary>
        public string UseId { get; set; }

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

        /// <summary>특수면적 (㎡)</summary>
        public double? SpecialArea { get; set; }

        /// <summary>비고</summary>
        public string Note { get; set; }
    }
}
