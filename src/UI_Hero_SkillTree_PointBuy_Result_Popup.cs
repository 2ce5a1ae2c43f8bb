using UnityEngine;

/// <summary>
/// Holds no behaviour; the Unity methods are empty.
/// </summary>
public class UI_Hero_SkillTree_PointBuy_Result_Popup : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
}
