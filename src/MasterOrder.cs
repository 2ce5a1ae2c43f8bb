/*
 * Keeps a set of selected characters, keyed by TreeIndex, and turns a touch into an AI command for
 * all of them. Adding a character to the set appends a silhouette material to its skinned meshes,
 * and removing it strips that material again. TouchEvent raycasts the touch point. Hitting a
 * living non-player object with a character that is not selected queues an attack on it. Hitting
 * anything without a HaObject queues a move to the hit point. Either command clears the selection
 * afterwards. SetSilhouettematerial must be called before targets are added, or no silhouette is
 * applied or removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MasterOrder  
{
    Material            m_SilhouetteMaterial;                                //Orderment implementation material
    /// <summary>
    /// The key is the character's TreeIndex, so two characters with the same TreeIndex can't both
    /// be selected.
    /// </summary>
    private Dictionary<int, GameCharacter>  m_dicOrderTarget =
                        new Dictionary<int, GameCharacter>();               //ArryList of CommandTarget

    public void SetSilhouettematerial(Material mat)                         //Setter of Input Material
    {
        m_SilhouetteMaterial = mat;
    }

    public int OrderTargetCount()                                           //Getter of Request Arymonster size
    {
        return m_dicOrderTarget.Count;
    }

    public void AddOrderTarget(GameCharacter characterData)                 //Add monsterlist of Order
    {
        if (characterData == null)
        {
            return;
        }
        // A duplicate add is ignored, so the silhouette material is never appended twice.
        if (m_dicOrderTarget.ContainsKey(characterData.TreeIndex))
        {
            return;
        }
        m_dicOrderTarget.Add(characterData.TreeIndex, characterData);
        // The silhouette is added only after the character is in the set, matching the removal
        // rule below.
        _SetMaterial(characterData);
    }

    public void RemoveOrderTarget(GameCharacter characterData)              //Remove monsterlist of Order
    {
        if (characterData == null)
        {
            return;
        }

        // Dictionary.Remove returns false for a character that was not selected. The material is
        // then left as it is.
        if (m_dicOrderTarget.Remove(characterData.TreeIndex))
        {
            _DisableMaterial(characterData);
        }
    }

    public void ClearOrderTarget()                                          //Clear currentOrderTarget of monster list
    {
        // Every material is stripped before the dictionary is cleared, because stripping needs the
        // characters it holds.
        Dictionary<int, GameCharacter>.Enumerator em = m_dicOrderTarget.GetEnumerator();
        while (em.MoveNext())
        {
            _DisableMaterial(em.Current.Value);
        }
        m_dicOrderTarget.Clear();
    }

    public bool IsOrderTarget(GameCharacter characterData)             //Check Monster Have
    {
        if (characterData == null)
        {
            return false;
        }
        return m_dicOrderTarget.ContainsKey(characterData.TreeIndex);
    }

    //Setting OrderMove
    public void Order_Move(Vector3 position, bool bClearOrderTarget = false)
    {
        Dictionary<int, GameCharacter>.Enumerator em = m_dicOrderTarget.GetEnumerator();

        while (em.MoveNext())
        {
            GameCharacter orderMonster = em.Current.Value;
            if (orderMonster == null)
            {
                continue;
            }
            BaseAI baseAI = orderMonster.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;

            if (baseAI == null)
            {
                continue;
            }

            // Any queued AI steps are dropped first, so the move replaces whatever the character
            // was about to do.
            baseAI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
            stGetCustomData cd;
            // A new struct is built for each character. Temp_Object1 holds the destination.
            cd = new stGetCustomData();
            cd.Temp_Object1 = position; 
            cd.Temp_Bool1 = false;
            cd.Temp_Object2 = null;
            cd.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK; // joystick move로 변경
            cd.Temp_Bool2 = true;
            baseAI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, cd);

        }
        if (bClearOrderTarget)
        {
            ClearOrderTarget();
        }
    }
    
    public void Order_Attack(GameCharacter enemyCharacter, bool bClearOrderTarget = false)
    {
        // One struct is filled once per loop pass with the same target, attack index 0 and false
        // flag, then queued for each character.
        Dictionary<int, GameCharacter>.Enumerator em = m_dicOrderTarget.GetEnumerator();
        stGetCustomData cd;
        cd = new stGetCustomData();
        while (em.MoveNext())
        {
            GameCharacter orderMonster = em.Current.Value;
            if (orderMonster == null)
            {
                continue;
            }

            BaseAI baseAI = orderMonster.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;

            if (baseAI == null)
            {
                continue;
            }

            baseAI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

            cd.Temp_Object1 = enemyCharacter;
            cd.Temp_Int1    = 0;
            cd.Temp_Bool1   = false;

            baseAI.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, cd);
        }

        // The selection is cleared only after every character has its order queued, because
        // clearing during the loop would change the dictionary being enumerated.
        if (bClearOrderTarget)
        {
            ClearOrderTarget();
        }
    }

    //Touch order : Order_Attack or Order_Move
    public void TouchEvent()
    {
        // With no current NGUI touch there is no screen point, so nothing happens.
        if (UICamera.currentTouch == null)
        {
            return;
        }
        Vector2 screenPoint = UICamera.currentTouch.pos;
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);

        // Builds a bit mask with one bit per layer index, so the ray only hits the Terrain and
        // Character layers.
        int nLayer = 0x0;
        nLayer |= 1 << LayerMask.NameToLayer("Terrain");
        nLayer |= 1 << LayerMask.NameToLayer("Character");
        RaycastHit hit;
        // The ray is limited to 100 world units.
        bool bCollider = Physics.Raycast(ray, out hit, 100, nLayer);

        if (!bCollider)
        {
            return;
        }
        // Objects without a HaObject, such as terrain, fall to the move branch.
        HaObject touchObject = hit.collider.gameObject.GetComponent<HaObject>();
        if (touchObject != null)
        {
            //To check character is LIVE state
            if (touchObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                return;
            }

            //To Check TeamType is Player
            eHavanaTeamType? eTeamType = touchObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?;
            // Player-team objects are ignored, so friends can't be attacked.
            if (eTeamType != null && eTeamType == eHavanaTeamType.E_TEAM_PLAYER)
            {
                return;
            }

            //Cast to Getting Component
            GameCharacter monsterCharacter = touchObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

            //To Check Monster is OrderList
            if (IsOrderTarget(monsterCharacter))
            {
                // A selected character can't be ordered to attack, because it is giving the order.
                return;
            }

            // The true flag clears the selection once the attack is queued.
            Order_Attack(monsterCharacter, true);
        }
        else
        {
            // The move goes to the exact world point the ray hit.
            Order_Move(hit.point, true);
        }
    }

    //Add SilhouetteMaterial
    private void _SetMaterial(GameCharacter characterData)
    {
        if (m_SilhouetteMaterial == null)
        {
            return;
        }
        if (characterData == null || characterData.SelfObject == null)
        {
            return;
        }
        // Inactive children are included, so hidden mesh parts also get the silhouette.
        SkinnedMeshRenderer[] skinnedMeshes = characterData.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (skinnedMeshes == null || skinnedMeshes.Length == 0)
        {
            return;
        }
        for (int i = 0; i < skinnedMeshes.Length; i++)
        {
            // The copied array is grown by one and the silhouette is put in the new last slot,
            // then assigned back. For example, 2 materials become 3.
            Material[] materialArray = skinnedMeshes[i].materials;
            Array.Resize(ref materialArray, materialArray.Length + 1);
            materialArray[materialArray.Length - 1] = m_SilhouetteMaterial;

            skinnedMeshes[i].materials = materialArray;
        }
    }

    //UnChecking SilhouetteMaterial
    private void _DisableMaterial(GameCharacter characterData)
    {
        if (m_SilhouetteMaterial == null)
        {
            return;
        }

        if (characterData == null || characterData.SelfObject == null)
        {
            return;
        }
        Renderer[] skinnedMeshes = characterData.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (skinnedMeshes == null || skinnedMeshes.Length == 0)
        {
            return;
        }
        for (int i = 0; i < skinnedMeshes.Length; i++)
        {
            bool bFindMaterial = false;

            //Checking SkinMesh of Material
            Material[] materialArray = skinnedMeshes[i].materials;
            for (int j = 0; j < materialArray.Length; j++)
            {
                // A name match is used because an instanced material's name differs from the
                // source material's name but still contains it.
                if (materialArray[j].name.Contains(m_SilhouetteMaterial.name))
                {
                    materialArray[j] = null;
                    bFindMaterial = true;
                    break;
                }
            }
            // For a renderer set up by _SetMaterial, e.g. body, hair and silhouette, the last slot
            // matches and is nulled, and the resize to 2 drops it. Renderers with no match are
            // left unchanged.
            if (bFindMaterial)
            {
                //revise Resize of Material
                Array.Resize(ref materialArray, materialArray.Length - 1);
                skinnedMeshes[i].materials = materialArray;
            }
        }
    }
}
