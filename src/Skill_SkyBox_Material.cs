/*
 * Holds an Inspector-assigned list of skybox materials for skills; exposed directly, never null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill_SkyBox_Material : MonoBehaviour
{
    [SerializeField ]
    private List<Material> m_listSkill_SkyBox_Material = new List<Material>();

    public List<Material> listSkyBoxMaterial { get { return m_listSkill_SkyBox_Material; } }

}
