/*
 * Restarts scale tweens from their start on demand and rewinds every assigned tween when the
 * object is disabled.
 */
using UnityEngine;

public class UI_Tween_Continue_Play_Handler : CacheObject {

    [SerializeField] private TweenScale[] arrTween_Scale;

    void Awake() {

    }

    void OnDisable()
    {
        if (arrTween_Scale != null)
        {
            for (int i = 0; i < arrTween_Scale.Length; i++)
            {
                arrTween_Scale[i].ResetToBeginning();
            }
        }
    }

    public void Play()
    {
        // Only the first tween is played here; the rest are only rewound in OnDisable.
        if(arrTween_Scale != null && arrTween_Scale.Length > 0 && arrTween_Scale[0] != null)
        {
            arrTween_Scale[0].ResetToBeginning();
            arrTween_Scale[0].PlayForward();
        }
    }

    public void PlayScaleTween(TweenScale tweenscale)
    {
        tweenscale.ResetToBeginning();
        tweenscale.PlayForward();
    }

}
