/*
 * Converts a team PVP match into a rating change and an honor-point award, both driven by the gap
 * of enemy score minus own score. Init keeps no table, so both methods work from their arguments
 * alone.
 */
using SimpleJSON;
using UnityEngine;

public class ScoreFormula : BaseFormula
{
    public ScoreFormula()
    {
    }
    public override void Init(JSONDataStruct dataTable)
    {
    }
    public int CalcCorpsPVP_Score(int nSelfScore, int nEnemyScore, bool bWin)
    {
        int score = 0;

        if (bWin == true)
        {
            // A win against a stronger enemy earns more: own 1000 against 1050 is a gap of 50,
            // which falls in the over-40 band and yields 12, while beating a team 50 points weaker
            // yields 1.
            int improve = nEnemyScore - nSelfScore;

            if (improve > 100)
            {
                score = 30;
            }
            else if (improve > 80)
            {
                score = 20;
            }
            else if (improve > 60)
            {
                score = 15;
            }
            else if (improve > 40)
            {
                score = 12;
            }
            else if (improve > 20)
            {
                score = 10;
            }
            else if (improve > 0)
            {
                score = 5;
            }
            else if (improve > -10)
            {
                score = 3;
            }
            else if (improve > -30)
            {
                score = 2;
            }
            else
            {
                score = 1;
            }
        }
        else
        {
            // Losses cost less against stronger enemies: a gap of 50 costs 4, a gap over 100 costs
            // nothing, and losing to a team 50 points weaker costs 29.
            int improve = nEnemyScore - nSelfScore;

            if (improve > 100)
            {
                score = 0;
            }
            else if (improve > 80)
            {
                score = -1;
            }
            else if (improve > 60)
            {
                score = -2;
            }
            else if (improve > 40)
            {
                score = -4;
            }
            else if (improve > 20)
            {
                score = -9;
            }
            else if (improve > 0)
            {
                score = -11;
            }
            else if (improve > -10)
            {
                score = -14;
            }
            else if (improve > -30)
            {
                score = -19;
            }
            else
            {
                score = -29;
            }
        }

        return score;
    }
    public int CalcCorpsPVP_HonorPoint(int nSelfScore, int nEnemyScore, bool bWin)
    {
        int score = 0;

        if (bWin == true)
        {
            int improve = nEnemyScore - nSelfScore;

            // Unity's integer Random.Range excludes its maximum, so a win awards 25 to 29, 10 to
            // 14 or 3 to 6 points depending on the gap, and a loss awards 1 or 2.
            if (improve > 30)
            {
                score = Random.Range(25, 30);
            }
            else if (improve > 10)
            {
                score = Random.Range(10, 15);
            }
            else
            {
                score = Random.Range(3, 7);
            }
        }
        else
        {
            score = Random.Range(1, 3);
        }

        return score;
    }
}
