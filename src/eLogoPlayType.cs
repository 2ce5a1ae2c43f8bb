using UnityEngine;

/// <summary>
/// How the opening logo plays.
/// </summary>
public enum eLogoPlayType
{
    SPRITE_AND_AUDIO,   // 이미지 및 사운드 사용
    HANDHELD_MOVIE,     // PlayerHandheldMovie를 이용한 동영상 재생
}
