/*
 * Declares the abstract movement contract that subclasses implement: speed, warping versus moving
 * to a point, stopping, state queries, radius, move-point lookup, remaining distance and
 * navigation area masks.
 */
using UnityEngine;

public abstract class BaseMove : BaseObject
{
    private BaseObject m_TargetObject;

    #region//개별 루틴
    public abstract eMovingType MovingType();

    public abstract float GetSpeed();
    public abstract void SetSpeed(float fSpeed);

    public abstract void Warp(Vector3 position);
    public abstract void MoveTo(Vector3 position);

    public abstract void Stop();

    public abstract bool IsON();
    public abstract bool IsMoving();

    public abstract float GetRadius();

    /// <summary>
    /// Takes a requested position and returns the point to move to; how it is derived is left to
    /// each subclass.
    /// </summary>
    public abstract Vector3 GetMovePoint(Vector3 movePosition);
    public abstract void MoveActive(bool bMove);
    public abstract float GetRemainingDistance();

    public abstract void SetAreaMask(int mask);
    public abstract void SetIgnoreAreaMask(int mask);
    public abstract int GetAreaMask();
    #endregion
}
