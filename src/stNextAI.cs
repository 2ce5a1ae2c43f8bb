/*
 * Pairs the next eAIStatus with a stGetCustomData value.
 */
using UnityEngine;

public struct stNextAI
{
    public eAIStatus nextStatus;
    public stGetCustomData stSetAiData;
}
