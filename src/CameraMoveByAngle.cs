/*
 * Camera action whose start and per-frame update bodies are both empty.
 */
using UnityEngine;

public class CameraMoveByAngle : CameraAction
{
    public CameraMoveByAngle()
        : base()
    {
    }

    /// 카메라 액션 시작시 호출

    protected override void Action()
    {
    }

    public override void UpdateAction()
    {
    }
}
