using UnityEngine;

public class ArenaFormula : BaseFormula
{
    stArenaFactorData m_arenaFactorData;
    public ArenaFormula()
        : base()
    {

    }

    public override void Init(JSONDataStruct dataTable)
    {
        m_arenaFactorData = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData;
    }

    /// <summary>
    /// Expected win chance under Elo with a 400-point scale. Equal points give 0.5; being 400
    /// points behind gives 1/11, about 0.09.
    /// </summary>
    public float CalcEloRate(float selfLadderPoint, float targetLadderPoint)
    {
        // 적용된 승률 계산 방식.
        // Rae = 1 / (1 + 10^((RBscore-RAscore)/400))

        float ae = 1;
        float be = (1 + Mathf.Pow(10, ((targetLadderPoint - selfLadderPoint) / 400)));
        float rate = ae / be;
        return rate;
    }

    //승리점 계산공식
    //승리 점수 획득수치 = (WIN_LP_FACTOR + 연승횟수 * SUCCESSIVE_WIN_LP_FACTOR) * (1 - 승률)
    //승률계산공식 : Rae = 1 / (1 + 10^((RBscore-RAscore)/400))
    public float CalcWinningLadderPointVariation(float selfLadderPoint, float targetLadderPoint, int winningStreakCount)
    {
        // For example, WIN_LP_FACTOR 20, a streak of 2 with a factor of 5, and a rate of 0.5 give
        // (20 + 10) * 0.5 = 15.
        return (m_arenaFactorData.WIN_LP_FACTOR + winningStreakCount * m_arenaFactorData.SUCCESSIVE_WIN_LP_FACTOR) * (1 - CalcEloRate(selfLadderPoint, targetLadderPoint));
    }

    //패배점 계산 공식
    //패배 점수 소모수치 = (LOSE_LP_FACTOR + 연패횟수 * SUCCESSIVE_LOSE_LP_FACTOR) * (0 - 승률)
    //승률계산공식 : Rae = 1 / (1 + 10^((RBscore-RAscore)/400))
    public float CalcLosingLadderPointVariation(float selfLadderPoint, float targetLadderPoint, int losingStreakCount)
    {
        // The result is zero or negative; a stronger favourite loses more.
        return (m_arenaFactorData.LOSE_LP_FACTOR + losingStreakCount * m_arenaFactorData.SUCCESSIVE_LOSE_LP_FACTOR) * (0 - CalcEloRate(selfLadderPoint, targetLadderPoint));
    }

    //승리 점수 획득량 = (A) / ( FACTOR_A + (B - FACTOR_B) * FACTOR_C ) * (C)^2
    //A : 상대방의 점수^2
    //B : 내 점수
    //C : 상대방의 점수 / 자신의 점수
    public float CalcArenaScoreVariation(float selfLadderPoint, float targetLadderPoint, bool bWin)
    {
        if (bWin)
        {
            // The win branch divides by selfLadderPoint and the lose branch by targetLadderPoint,
            // so a zero score gives infinity or NaN.
            return Mathf.Pow(targetLadderPoint, 2f) / (m_arenaFactorData.WIN_ARENA_POINT_FACTOR_A + (selfLadderPoint - m_arenaFactorData.WIN_ARENA_POINT_FACTOR_B) * m_arenaFactorData.WIN_ARENA_POINT_FACTOR_C) * Mathf.Pow(targetLadderPoint / selfLadderPoint, 2f);
        }
        else
        {
            //패배 점수 소모량 = (B)^2 / (LOSE_ARENA_POINT_FACTOR) * (C)^2
            //B : 내 점수
            //C : 내 점수 / 상대방의 점수
            return Mathf.Pow(selfLadderPoint, 2f) / m_arenaFactorData.LOSE_ARENA_POINT_FACTOR * Mathf.Pow(selfLadderPoint / targetLadderPoint, 2f);
        }
    }

    //아레나 포인트 초기화
    public float CalcInitializedLadderPoint(float ladderPoint)
    {
        // Negative points reset to 0. Others move a third of the way toward 2400, so 600 becomes
        // 1000.
        if (0f > ladderPoint)
            return 0f;
        else
            return (ladderPoint + 2400f) / 3f;
    }
}
