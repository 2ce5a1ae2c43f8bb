/*
 * Picks the next move for an auto-controlled main character. It heads for a valid target first,
 * otherwise the nearest enemy within search range, otherwise a point on a path. Each choice queues
 * a move state whose payload holds only a destination position; the other fields are false or
 * null. Nothing is queued when auto mode is off.
 */
using UnityEngine;

public class Chad_AI : MainCharacterAI
{
    public Chad_AI()
    {
    }

    protected override void IdleStart()
    {
        // All choices are made only in auto mode; otherwise this override queues nothing.
        if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
        {
            {
                BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
                float fEnemyRange = 0.0f;
                if (fSearchRange != null) fEnemyRange = (float)fSearchRange;

                if (targetObject != null)
                {
                    // A false result from CheckInvalidTarget resets the parent's target to null
                    // through SET_TARGET, so that target is not chased.
                    if (CheckInvalidTarget(targetObject) == false)
                    {
                        {
                            stGetCustomData data = new stGetCustomData();
                            data.Temp_Object1 = null;
                            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);
                            targetObject = null;
                        }
                    }
                }

                if (targetObject)
                {
                    stGetCustomData data = new stGetCustomData();
                    // The payload holds a boxed copy of the target's position at this moment, not
                    // the target object itself.
                    data.Temp_Object1 = targetObject.SelfTransform.position;
                    data.Temp_Bool1 = false;
                    data.Temp_Object2 = null;
                    data.Temp_Object3 = null;
                    data.Temp_Bool2 = false;

                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, data);
                    return;
                }

                // The search radius is the parent's search range, or 0 when the parent has none.
                GameCharacter nearEnemy = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fEnemyRange);
                if (nearEnemy != null)
                {
                    {
                        stGetCustomData data = new stGetCustomData();
                        data.Temp_Object1 = nearEnemy.SelfTransform.position;
                        data.Temp_Bool1 = false;
                        data.Temp_Object2 = null;
                        data.Temp_Object3 = null;
                        data.Temp_Bool2 = false;

                        AddNextAI(eAIStatus.E_AI_STATUS_MOVE, data);
                        return;
                    }
                }
                else
                {

                    // m_nLastAutoPoint stores the nearest path index. A value of -1 means there is
                    // no path point, and nothing is queued.
                    m_nLastAutoPoint = BaseManager<PathManager>.Instance.GetNearPathInfo(m_baseObject);
                    if (m_nLastAutoPoint != -1)
                    {
                        Vector3 pos = BaseManager<PathManager>.Instance.GetPosition(m_nLastAutoPoint);
                        stGetCustomData dt = new stGetCustomData();

                        // If RangeCheck with radius 0.1 returns false, the character moves to that
                        // point. Otherwise m_nLastAutoPoint advances and the next point is used,
                        // and nothing is queued if that point also passes RangeCheck.
                        if (RangeCheck(pos, SelfTransform.position, 0.1f) == false)
                        {
                            dt.Temp_Object1 = pos;
                            dt.Temp_Bool1 = false;
                            dt.Temp_Object2 = null;
                            dt.Temp_Object3 = null;
                            dt.Temp_Bool2 = false;

                            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, dt);
                        }
                        else
                        {
                            pos = BaseManager<PathManager>.Instance.GetPosition(++m_nLastAutoPoint);
                            if (RangeCheck(pos, SelfTransform.position, 0.1f) == false)
                            {
                                dt.Temp_Object1 = pos;
                                dt.Temp_Bool1 = false;
                                dt.Temp_Object2 = null;
                                dt.Temp_Object3 = null;
                                dt.Temp_Bool2 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, dt);
                            }
                        }
                    }

                    return;
                }


            }
        }

    }
}
