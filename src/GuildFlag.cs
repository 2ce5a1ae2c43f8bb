using System;
using UnityEngine;


/// <summary>
/// Shows the sprite named by SelectSprite on the flag mesh by pointing the second material at that
/// sprite's region of the atlas texture.
/// </summary>
public class GuildFlag : CacheObject
{
    [SerializeField]
    private UIAtlas m_SymbolAtlas;      // 깃발에 붙일 심볼 문양이 저정된 Atlas
    [SerializeField]
    private SkinnedMeshRenderer m_FlagMeshRenderer;     // 길드 깃발 3D MeshRenderer
    private Texture cachedMainTex;
    private string curSprite = string.Empty;
    private int cachedMainTexID = -1;

    public string SelectSprite = string.Empty;

    #region UnityMessage
    private void Awake() { }
    #endregion
    /// <summary>
    /// 깃발 심볼 문양 변경
    /// </summary>
    private void _ChangeFlagSymbol()
    {
        if (m_SymbolAtlas == null || m_FlagMeshRenderer == null) return;

        // 깃발 Material간의 충분 체크
        if (m_FlagMeshRenderer.materials.Length < 2) return;

        // 심볼 문양 Sprite 정보
        UISpriteData spriteInfo = m_SymbolAtlas.GetSprite(SelectSprite);
        if (spriteInfo == null) return;


        // 두번째 Mesh의 두번째 Material에 변경
        if (m_FlagMeshRenderer.materials[1] == null) return;
        // curSprite is set before the texture checks, so a name that reaches here is not retried
        // each frame even if the atlas texture is missing.
        curSprite = SelectSprite;
        m_FlagMeshRenderer.materials[1].CopyPropertiesFromMaterial(m_SymbolAtlas.spriteMaterial);

        // The main texture is cached once; if the atlas material changes texture later, the UV
        // maths below keeps using the first one.
        if (cachedMainTex == null)
            cachedMainTex = m_FlagMeshRenderer.materials[1].GetTexture("_MainTex");

        if (cachedMainTexID == -1)
            cachedMainTexID = Shader.PropertyToID("_MainTex");

        // 아틀라스의 각 문양 영역을 offset을 통해 변경
        if (cachedMainTex != null)
        {
            // Atlas가 있다면 해당 텍스쳐에 UV 좌표를 Setting
            float x = (float)(spriteInfo.x) / (float)cachedMainTex.width;
            // Sprite y counts from the top while UV offset counts from the bottom, so the sprite's
            // bottom edge is flipped: texture height 1024, y 100, height 200 gives (1024-300)/1024
            // ≈ 0.707.
            float y = (float)(cachedMainTex.height - (spriteInfo.y + spriteInfo.height)) / (float)cachedMainTex.height;

            m_FlagMeshRenderer.materials[1].SetTextureOffset(cachedMainTexID, new Vector2(x, y));

            // Scale is the sprite's share of the texture, e.g. 256 wide on 1024 gives 0.25.
            float sv = (float)(spriteInfo.width) / (float)cachedMainTex.width;
            float sh = (float)(spriteInfo.height) / (float)cachedMainTex.height;

            m_FlagMeshRenderer.materials[1].SetTextureScale(cachedMainTexID, new Vector2(sv, sh));
        }
    }

    private void Update()
    {
        // Polling each frame means setting SelectSprite is enough to change the flag; an unknown
        // sprite name is looked up again every frame.
        if (!curSprite.Equals(SelectSprite))
            _ChangeFlagSymbol();
    }
}
