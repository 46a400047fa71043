namespace WastewaterCalc
{
    /// <summary>
    /// 우수관 관경 검토 결과 (보고서용) - 항목은 오수관 검토와 같습니다.
    /// </summary>
    public class RainwaterPipeReview : WastewaterPipeReview
    {
    }
}
