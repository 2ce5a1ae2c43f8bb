/*
 * Tracks a set of selected characters and issues a single move order to all of them. Selecting a
 * character adds it to a dictionary keyed by TreeIndex and appends the bound highlight material to
 * every skinned mesh under it; unselecting or clearing strips that material again. TouchEvent
 * raycasts the current touch onto the Terrain layer and passes the hit point to Order_Move, which
 * queues a move on each selected character's AI and then clears the selection. SetBoundmaterial
 * must be called before selecting, or characters are recorded with no visual change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterOrder
{
    /// <summary>
    /// Highlight material appended on select. Removal finds it by name, so its name must stay
    /// distinctive. When it is null, both select and unselect leave the materials alone.
    /// </summary>
    Material m_boundMaterial;

    GameCharacter SelectedCharacter;
    /// <summary>
    /// Keyed by TreeIndex, so two characters sharing an index count as one selection, and the first
    /// one added wins.
    /// </summary>
    Dictionary<int, GameCharacter> m_dicOrderTarget = new Dictionary<int, GameCharacter>();


    public CharacterOrder()
    {

    }

    public void SetBoundmaterial(Material mat)
    {
        m_boundMaterial = mat;
    }

    public int OrderTargetCount()
    {
        return m_dicOrderTarget.Count;
    }

    /// <summary>
    /// Adds the character and highlights it. A null character or one already selected is ignored,
    /// so the material is appended at most once per selection.
    /// </summary>
    public void SelecteCharacter(GameCharacter characterData)
    {
        if (characterData == null)
            return;

        if (m_dicOrderTarget.ContainsKey(characterData.TreeIndex))
            return;

        m_dicOrderTarget.Add(characterData.TreeIndex, characterData);
        _SetMaterial(characterData);
    }
    public void UnSelecteCharacter(GameCharacter characterData)
    {
        if (characterData == null)
            return;

        // Remove returns false for a character that was not selected, so only selected characters
        // have the highlight stripped.
        if (m_dicOrderTarget.Remove(characterData.TreeIndex))
            _DisableMaterial(characterData);        
    }

    /// <summary>
    /// Strips the highlight from every selected character before emptying the dictionary, so none
    /// keeps the extra material.
    /// </summary>
    public void ClearSelectCharacter()
    {
        Dictionary<int, GameCharacter>.Enumerator it = m_dicOrderTarget.GetEnumerator();
        while (it.MoveNext())
        {
            _DisableMaterial(it.Current.Value);
        }

        m_dicOrderTarget.Clear();
    }    

    public bool IsOrderTarget(GameCharacter characterData)
    {
        if (characterData == null)
            return false;

        return m_dicOrderTarget.ContainsKey(characterData.TreeIndex);
    }

    /// <summary>
    /// Every selected character is deselected at the end, including any skipped for being null or
    /// having no AI custom data.
    /// </summary>
    public void Order_Move(Vector3 position)
    {
        Dictionary<int, GameCharacter>.Enumerator it = m_dicOrderTarget.GetEnumerator();

        while(it.MoveNext())
        {
            GameCharacter pCharacter = it.Current.Value;

            if(pCharacter == null)
                continue;

            // The AI comes from the custom data of the character's Parent, not from the character
            // itself.
            BaseAI _AI = pCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
            if(_AI == null)
                continue;
            
            if(PathDrawManager.Instance != null)
                PathDrawManager.Instance.ChangePosition(pCharacter, position);

            // Drops any queued AI steps first, so the move becomes the next action instead of
            // waiting behind older orders.
            _AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

            // Uses the same move payload that MainCharacterController.MoveTo builds: the
            // destination in Temp_Object1 and the joystick auto type in Temp_Object3.
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = position;
            data.Temp_Bool1 = false;
            data.Temp_Object2 = null;
            data.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK;
            data.Temp_Bool2 = true;
            _AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, data);
        }

        ClearSelectCharacter();
    }


    /// <summary>
    /// Does nothing without a current UICamera touch, or when the ray misses terrain. In either
    /// case the selection is kept.
    /// </summary>
    public void TouchEvent()
    {
        if (UICamera.currentTouch == null)
            return;

        Vector2 tPos = UICamera.currentTouch.pos;

        Ray _ray = Camera.main.ScreenPointToRay(tPos);


        int layerMask = 0;
        // Only the Terrain layer is hit, so units or props in front of the ground do not block the
        // ray.
        layerMask |= 1 << LayerMask.NameToLayer("Terrain");

        RaycastHit info;
        // Hits farther than 100 units from the camera count as misses.
        bool hit = Physics.Raycast(_ray, out info, 100f, layerMask);
        if (hit == false)
            return;

        Order_Move(info.point);
    }

    void _SetMaterial(GameCharacter characterData)
    {
        if (m_boundMaterial == null)
            return;

        if (characterData == null || characterData.SelfObject == null)
            return;

        // Passing true includes inactive children, so hidden meshes are highlighted too.
        SkinnedMeshRenderer[] pSkinMeshes = characterData.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (pSkinMeshes == null || pSkinMeshes.Length == 0)
            return;

        for (int i = 0; i < pSkinMeshes.Length; ++i)
        {
            // The array is copied, grown and assigned back, because editing the returned array
            // alone does not change the renderer.
            Material[] mats = pSkinMeshes[i].materials;
            // Grows the array by one slot and puts the highlight last. For example, 2 materials
            // become 3, with the bound material at index 2.
            System.Array.Resize(ref mats, mats.Length + 1);

            //추가
            mats[mats.Length - 1] = m_boundMaterial;
            pSkinMeshes[i].materials = mats;

        }
    }

    /// <summary>
    /// Undoes _SetMaterial on each skinned mesh that has a slot whose name contains the bound
    /// material's name.
    /// </summary>
    void _DisableMaterial(GameCharacter characterData)
    {
        if (m_boundMaterial == null)
            return;

        if (characterData == null || characterData.SelfObject == null)
            return;

        Renderer[] pSkinMeshes = characterData.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (pSkinMeshes == null || pSkinMeshes.Length == 0)
            return;

        for (int i = 0; i < pSkinMeshes.Length; ++i)
        {
            bool bFind = false;
            // 해당 메테리얼리얼 찾기위해 이름 비교함
            Material[] mats = pSkinMeshes[i].materials;
            for (int j = 0; j < mats.Length; ++j)
            {
                // Contains rather than equality, so a copied material whose name carries a suffix
                // still matches. Only the first match per renderer is handled.
                if (mats[j].name.Contains(m_boundMaterial.name))
                {
                    // 찾고 변경함
                    mats[j] = null;
                    bFind = true;
                    break;
                }
            }

            if (bFind)
            {
                // Shortens the array by one and assigns it back. For example, [A, B, Bound] with
                // Bound nulled at index 2 becomes [A, B].
                System.Array.Resize(ref mats, mats.Length - 1);
                pSkinMeshes[i].materials = mats;
            }
        }
    }
}
