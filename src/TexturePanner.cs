/*
 * Pans the renderer's main texture each frame by setting its offset to elapsed game time times the
 * negated x and y speeds.
 */
using UnityEngine;

class TexturePanner : CacheObject
{
    Renderer rend;
    [SerializeField]
    float x_Speed = 0.25f;
    [SerializeField]
    float y_Speed = 0.25f;

    Vector3 tempData = Vector3.zero;

    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float offsetX = Time.time * -x_Speed;
        float offsetY = Time.time * -y_Speed;

        tempData.x = offsetX;
        tempData.y = offsetY;
        rend.material.mainTextureOffset = (Vector2)tempData;
    }
}
