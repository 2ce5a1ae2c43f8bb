/*
 * Resets the world map's mini icons. Init destroys every WorldMap_MiniIcon_Item_EventHandler found
 * in the scene. It then creates one icon from the prefab for each of the left and right anchors
 * that is assigned, and sets the move flag.
 */
using UnityEngine;

public class WorldMap_MiniIcon_EventHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Pf_MiniIcon = null;// 이펙트 오브젝트

    [SerializeField]
    private Transform m_StartPos = null;  // 줌 아웃 중앙 좌표
    [SerializeField]
    private Transform m_LeftPos = null;   // 진행 레벨 좌측 좌표
    [SerializeField]
    private Transform m_RightPos = null;  // 진행 레벨 우측 좌표

    /// <summary>
    /// Set to true at the end of Init.
    /// </summary>
    private bool m_bmove;
    private float m_fElapsedtime;

    public void Init(int nCurrentEp)
    {
        GameObject LeftObj = null;
        GameObject RightObj = null;


        // Only active objects are returned by FindObjectsOfType, so inactive icons are not
        // destroyed here.
        WorldMap_MiniIcon_Item_EventHandler[] data = FindObjectsOfType<WorldMap_MiniIcon_Item_EventHandler>();

        if (data != null)
        {
            for (int i = 0; i < data.Length; ++i)
            {
                Destroy(data[i].SelfObject);
            }
        }

        // 생성
        if (m_LeftPos != null)
        {
            LeftObj = Instantiate(m_Pf_MiniIcon, Vector3.zero, Quaternion.identity);
            // Passing false keeps the local position at zero, so the icon sits at m_StartPos's
            // origin.
            LeftObj.transform.SetParent(m_StartPos, false);
        }

        if (m_RightPos != null)
        {
            RightObj = Instantiate(m_Pf_MiniIcon, Vector3.zero, Quaternion.identity);
            RightObj.transform.SetParent(m_StartPos, false);
        }

        m_bmove = true;
    }

    void Update()
    {

    }
}
