/*
 * Adds and removes an extra overlay material on every skinned mesh under an object to show a
 * state. Apply picks the material for a state from the inspector list, appends it to each
 * renderer's material array and returns it. Restore takes that material and removes from each
 * renderer the first material whose name contains its name. Apply returns null whenever nothing
 * was added, and Restore ignores null, so Apply's result can go straight to Restore.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterStateMaterialData
{
    [SerializeField]
    public int nState;
    [SerializeField]
    public Material StateMaterial;
}

public class CharacterStateSetting : MonoBehaviour {
    [SerializeField]
    public List<CharacterStateMaterialData> m_ListStateMaterial = new List<CharacterStateMaterialData>();
   
    public Material Apply(GameObject objectData, int objectState)
    {
        if (objectData == null)
        {
            return null;
        }
        Material newMaterial = null;
        // The loop does not break, so if several entries share a state, the last one wins.
        for( int n = 0; n < m_ListStateMaterial.Count; n++ )
        {
            if( m_ListStateMaterial[n].nState == objectState )
            {
                newMaterial = m_ListStateMaterial[n].StateMaterial;
            }
        }

        if (newMaterial == null)
        {
            return null;
        }

        // Passing true includes inactive children.
        SkinnedMeshRenderer[] skinnedMeshs = objectData.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (skinnedMeshs == null || skinnedMeshs.Length == 0)
        {
            return null;
        }
           
        for (int i = 0; i < skinnedMeshs.Length; i++)
        { 
            // Renderer.materials returns a copy of the array, so the change only takes effect when
            // the array is assigned back.
            Material[] materials = skinnedMeshs[i].materials;
            // Grows the array by one and puts the state material last; for example, [body, eye]
            // becomes [body, eye, state].
            System.Array.Resize(ref materials, materials.Length + 1);
            materials[materials.Length - 1] = newMaterial;
            skinnedMeshs[i].materials = materials; 
        }
        return newMaterial;
    }

    public void Restore(GameObject objectData, Material applyMaterial)
    {
        if( applyMaterial == null )
        {
            return;
        }

        Renderer[] skinnedMeshs = objectData.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (skinnedMeshs == null || skinnedMeshs.Length == 0)
        {
            return;
        }
            
        for (int i = 0; i < skinnedMeshs.Length; i++)
        {
            bool bCheckMaterials    = false;
            Material[] materials = skinnedMeshs[i].materials;
            for( int j = 0; j < materials.Length; j++ )
            {
                // Matching is by name containment because the instanced materials get a suffix on
                // their names, so a reference comparison would miss them.
                if (materials[j].name.Contains(applyMaterial.name))
                {
                    // Shifts later entries left over the match, and the resize then drops the
                    // duplicated last slot: [body, state, eye] becomes [body, eye, eye], then
                    // [body, eye].
                    for (int k = j; k < materials.Length - 1; k++)
                    {
                        materials[k] = materials[k + 1];
                    }
                    bCheckMaterials = true;
                    // Only the first match on each renderer is removed, which undoes one Apply.
                    break;
                }
            }

            if( bCheckMaterials )
            {
                System.Array.Resize(ref materials, materials.Length - 1);
                skinnedMeshs[i].materials = materials;
            }              
        }
    }    
}
