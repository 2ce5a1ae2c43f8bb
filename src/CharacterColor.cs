/*
 * Sends an albedo color set in the inspector to the CharacterManager while this component is
 * enabled, and restores the manager's default color when it is disabled. Update compares the
 * serialized color with the last color it applied, so a color changed at runtime is sent again
 * only when the value actually differs. Apply is a separate path that writes the color directly
 * into the shared materials of the skinned meshes under every HaObject in the scene.
 */
using UnityEngine;

public class CharacterColor : MonoBehaviour {
    [SerializeField]
    private Color m_AlbedoColor = Color.white;

    private Color m_ApplyAlbedoColor = Color.black;

    void OnEnable()
    {
        CharacterManager.Instance.UseColor = true;
        CharacterManager.Instance.AlbedoColor = m_AlbedoColor;
        m_ApplyAlbedoColor = m_AlbedoColor;
        CharacterManager.Instance.ApplyColor();
    }

    void OnDisable()
    {
        // The reset is skipped when no manager instance exists.
        if (CharacterManager.Instance != null)
        {
            CharacterManager.Instance.UseColor = false;
            CharacterManager.Instance.ApplyDefaultColor();
        }
    }

    void Update()
    {
        if(m_AlbedoColor != m_ApplyAlbedoColor)
        {
            CharacterManager.Instance.AlbedoColor = m_AlbedoColor;
            m_ApplyAlbedoColor = m_AlbedoColor;
            CharacterManager.Instance.ApplyColor(); 
        }
    }
    public void Apply()
    {
        var haobjs = GameObject.FindObjectsOfType<HaObject>();
        foreach (var haobj in haobjs)
        {
            if (haobj == null)
                continue;

           SkinnedMeshRenderer[] smrs = haobj.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (smrs != null)
            {
                int nPropertyID = HavanaGlobal.GetShaderPropertyID("_DiffuseScatteringColor");
                for (int i = 0; i < smrs.Length; i++)
                {
                    // Because these are sharedMaterials, the color is written to the material
                    // assets themselves, so every renderer using the same material changes too.
                    Material[] mats = smrs[i].sharedMaterials;
                    if (mats != null)
                    {
                        foreach (Material mat in mats)
                        {
                            if (mat.HasProperty(nPropertyID))
                            {
                                mat.SetColor(nPropertyID, m_AlbedoColor);
                            }
                        }
                    }
                }
            }
        }
    }
}
