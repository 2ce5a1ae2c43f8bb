/*
 * Destroys its GameObject after m_DeadTime seconds and fades it out on the way. Awake collects
 * every material on this object and its descendants that has a nonzero alpha in "_MainTexColor" or
 * "_Color". From m_FadeOutStart to m_DeadTime, Update scales each material's alpha linearly from
 * its starting value down to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlphaDeadTime : MonoBehaviour
{
    /// <summary>
    /// Pairs a material with the alpha it had when collected, which is the value the fade scales
    /// down from.
    /// </summary>
    private struct stAlphaMaterialInfo
    {
        public float fStartAlpha;
        public Material material;
    }
    [SerializeField]
    private float m_DeadTime;
    [SerializeField]
    private float m_FadeOutStart;
    private bool m_bDestroyRun;
    
    private float m_fElapsedTime;
    
    List<stAlphaMaterialInfo> m_listMaterials = new List<stAlphaMaterialInfo>();

    private int m_nMainTexColorPropertyID;
    private int m_nColorPropertyID;
    void Awake()
    {
        Destroy(gameObject, m_DeadTime);
        m_nMainTexColorPropertyID = HavanaGlobal.GetShaderPropertyID("_MainTexColor");
        m_nColorPropertyID = HavanaGlobal.GetShaderPropertyID("_Color");

        GetAllMaterial(transform);
    }

    void Update()
    {
        // On the first frame, destruction is scheduled again for m_DeadTime from now and the frame
        // returns, so elapsed time starts counting on the next frame.
        if (m_bDestroyRun == false)
        {
            Destroy(gameObject, m_DeadTime);
            m_bDestroyRun = true;
            return;
        }
        
        m_fElapsedTime += Time.deltaTime;
        if (m_fElapsedTime < m_FadeOutStart) return;
        // A fade window of zero or less would divide by zero below, so no fade happens.
        if (m_DeadTime <= m_FadeOutStart) return;

        float fTimeInterval = m_fElapsedTime - m_FadeOutStart;
        float fFadeTime = m_DeadTime - m_FadeOutStart;

        // For example, with a fade start of 1, a dead time of 3 and an elapsed time of 2, the
        // fraction is (2 - 1) / 2 = 0.5, so the alpha is half its start.
        fTimeInterval =(fFadeTime - fTimeInterval) / fFadeTime;

        foreach(stAlphaMaterialInfo info in m_listMaterials)
        {
            float fAlpha = info.fStartAlpha * fTimeInterval;
            SetAlpha(info.material, fAlpha);
        }
    }

    /// <summary>
    /// Walks the hierarchy recursively. Materials with a start alpha of 0 are skipped because
    /// scaling them would change nothing.
    /// </summary>
    public void GetAllMaterial(Transform trans)
    {
        Renderer renderer = trans.GetComponent<Renderer>();
        if(renderer != null)
        {
            foreach(Material mat in renderer.materials)
            {
                float fAlpha = GetCurrentAlpha(mat);
                if (fAlpha == 0) continue;

                stAlphaMaterialInfo info = new stAlphaMaterialInfo();
                info.fStartAlpha = fAlpha;
                info.material = mat;

                m_listMaterials.Add(info);
            }
        }

        foreach(Transform trans_child in trans)
        {
            GetAllMaterial(trans_child);
        }
    }

    /// <summary>
    /// Reads "_MainTexColor" before "_Color", and returns 0 when the material has neither.
    /// </summary>
    public float GetCurrentAlpha(Material mat)
    {
        float fAlpha = 0.0f;

        if (mat.HasProperty(m_nMainTexColorPropertyID))
        {
            fAlpha = mat.GetColor(m_nMainTexColorPropertyID).a;
        }
        else if (mat.HasProperty(m_nColorPropertyID))
        {
            fAlpha = mat.GetColor(m_nColorPropertyID).a;
        }

        return fAlpha;
    }

    /// <summary>
    /// Writes to the same property that GetCurrentAlpha reads and changes only the alpha channel.
    /// </summary>
    public void SetAlpha(Material mat, float fAlpha)
    {
        if (mat == null) return;

        if (mat.HasProperty(m_nMainTexColorPropertyID))
        {
            Color col = mat.GetColor(m_nMainTexColorPropertyID);
            col.a = fAlpha;
            mat.SetColor(m_nMainTexColorPropertyID, col);
        }
        else if (mat.HasProperty(m_nColorPropertyID))
        {
            Color col = mat.GetColor(m_nColorPropertyID);
            col.a = fAlpha;
            mat.SetColor(m_nColorPropertyID, col);
        }
    }

}
