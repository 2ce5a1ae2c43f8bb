using UnityEngine;

//Pending List에 추가되는 정보는 여기에 선언된 struct를 이용함.
public struct stPendingSkill
{
    public SkillInstance skillInstance;
    public BaseAI OwnerAI;
    public int BubbleCost;
}
