/*
 * Named lines of the end-of-stage summary, with None as zero.
 */
namespace KillerCrypt
{
    public enum SummaryLine
    {
        None = 0,
        CoinsCollected = 1,
        RelicsCollected = 2,
        StageScore = 3,
        TotalScore = 4,
        ProceedToNextStage = 5
    }

    
}
