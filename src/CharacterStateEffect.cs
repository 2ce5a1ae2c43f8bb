/*
 * Spawns and removes effect objects for character states. Each CharacterStateEffectData is set in
 * the inspector and holds parallel lists read by the same position: a mode, a reference bone, an
 * effect prefab and a world-space flag. Apply spawns the mode-0 entries for a state and returns
 * the clones so Restore can destroy them later. ApplyDot maps dot indices 11 to 13 onto states 100
 * to 102 and spawns the nonzero-mode entries without returning them. SetEffect does the shared
 * instancing: it places each clone relative to the target's bone and parents it unless world space
 * is requested.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterStateEffectData{
    /// <summary>
    /// This is the state number the entry set answers to. GetEffectData returns the first entry
    /// whose value matches.
    /// </summary>
    [SerializeField]
    public int m_nIndex;
    /// <summary>
    /// Apply spawns entries with mode 0, and ApplyDot spawns the others. This list and the two
    /// lists below must be at least as long as ListBoneTransfrom, since every loop reads them at
    /// the same position.
    /// </summary>
    [SerializeField]
    public List<int> ListMode = new List<int>();
    /// <summary>
    /// Only the bone's name is used. The matching bone is looked up on the target each time an
    /// effect is applied.
    /// </summary>
    [SerializeField]
    public List<Transform> ListBoneTransfrom = new List<Transform>();
    [SerializeField]
    public List<GameObject> ListStateEffect = new List<GameObject>();
    [SerializeField]
    public List<bool> ListWorld = new List<bool>();


    public CharacterStateEffectData(int nIndex){
        m_nIndex = nIndex;
    }
}

[System.Serializable]
public class CharacterStateEffect : MonoBehaviour {

    [SerializeField]
    public List<CharacterStateEffectData>    m_listCharacterStateData     = new List<CharacterStateEffectData>();

    /// ------------------
    /// <summary>
    /// SateEffectData
    /// </summary>
    /// <param name="state"></param> 
    public CharacterStateEffectData GetEffectData( int state )
    {
        // This is a linear scan, so if indices repeat, the first match wins.
        for( int n = 0; n < m_listCharacterStateData.Count; n++ )
        {
            if( m_listCharacterStateData[n].m_nIndex == state )
            {
                return m_listCharacterStateData[n];
            }
        }
        return null;
    }
    /// <summary>
    /// 효과 적용.
    /// </summary>
    /// <param name="targetHaObject"></param>
    /// <param name="state"></param>
    /// <returns></returns>
    public List<GameObject> Apply( HaObject targetHaObject, int state)
    {
        List<GameObject>    listStateEffect = new List<GameObject>();
        CharacterStateEffectData    data    = GetEffectData(state);
        // An unknown state gives an empty list rather than null, so the result can always be
        // passed to Restore.
        if( data == null )
        {
            return listStateEffect;
        }

        for( int n = 0; n < data.ListBoneTransfrom.Count; n++ )
        {
            if( data.ListMode[n] != 0 )
            {
                continue;//Dot에서 처리.
            }

            Transform   boneTransform   = data.ListBoneTransfrom[n];
            if( boneTransform == null )
            {
                continue;
            }

            GameObject  originalEffect  = data.ListStateEffect[n];
            bool bWorld     = data.ListWorld[n];            //월드 좌표계.
            // The stored transform only supplies a name. The effect attaches to the target's own
            // bone of that name, and entries the target has no bone for are skipped.
            boneTransform = targetHaObject.GetBone(boneTransform.name);
            
            if(boneTransform == null)
            {
                continue;
            }
            if( originalEffect != null )
            {
                GameObject spawnEffect = SetEffect(targetHaObject, originalEffect, boneTransform, bWorld);
                listStateEffect.Add(spawnEffect);
            }                          
        }
        return listStateEffect;
    }

    public void ApplyDot(HaObject targetHaObject, int nDotIndex)
    {
        int nStateEffectType = 0;
        // Dot 11 maps to state 100, 12 to 101 and 13 to 102. Any other index keeps 0 and looks up
        // state 0.
        switch (nDotIndex)
        {
            case 11: nStateEffectType = 100; break;
            case 12: nStateEffectType = 101; break;
            case 13: nStateEffectType = 102; break;
        }
        CharacterStateEffectData etcData = GetEffectData(nStateEffectType);        
        if (etcData == null) { 
            return; 
        }
        for (int n = 0; n < etcData.ListBoneTransfrom.Count; n++)
        {
            if (etcData.ListMode[n] == 0) {
                continue;
            }

            Transform boneTransform = etcData.ListBoneTransfrom[n];
            if (boneTransform == null) {
                continue;
            }
            GameObject originalEffect = etcData.ListStateEffect[n]; 
            bool bWorld = etcData.ListWorld[n];            //월드 좌표계.
            // Entries without a stored bone are skipped; spawned clones are not returned, so
            // they cannot be passed to Restore.
            boneTransform = targetHaObject.GetBone(boneTransform.name); 
            // Unlike Apply, a missing target bone is not skipped here. SetEffect then starts from
            // the prefab's own pose.
            if (originalEffect != null)
            {
                SetEffect(targetHaObject, originalEffect, boneTransform, bWorld); 
            }
        }        
    }
    /// <summary>
    /// 효과 원복.
    /// </summary>
    /// <param name="targetHaObject"></param>
    /// <param name="listStateEffect"></param>
    public void Restore(HaObject targetHaObject, List<GameObject> listStateEffect )
    {
        if( listStateEffect == null )
        {
            return;
        }

        for( int n = 0; n < listStateEffect.Count; n++ )
        {
            // Destroy runs later in the frame. The list is cleared so the same objects are not
            // destroyed twice.
            Destroy(listStateEffect[n]);
        }
        // The caller's list is emptied in place, so it can be reused for the next Apply.
        listStateEffect.Clear();
    }
    /// <summary>
    /// 효과 생성및 셋팅.
    /// </summary>
    /// <param name="originalEffect"></param>
    /// <param name="boneTransform"></param>
    /// <param name="bWorld"></param>
    /// <param name="bAdjustScale"></param>
    /// <returns></returns>
    protected GameObject SetEffect(HaObject targetHaObject, GameObject originalEffect, Transform boneTransform, bool bWorld = false, bool bAdjustScale = true)
    {
        Quaternion finalRotation = Quaternion.identity;
        Vector3 finalPosition = Vector3.zero;
        if (boneTransform != null)
        {
            // The rotation is the bone's rotation composed with the prefab's rotation. The
            // prefab's stored position acts as an offset, rotated by that result and added to the
            // bone position.
            finalRotation = boneTransform.rotation * originalEffect.transform.rotation;
            finalPosition = boneTransform.position + (finalRotation * originalEffect.transform.position);
        }
        else
        {
            finalRotation = originalEffect.transform.rotation;
            finalPosition = originalEffect.transform.position;
        }

        GameObject cloneObject = UnityEngine.Object.Instantiate(originalEffect, finalPosition, finalRotation) as GameObject;
        Transform cloneTransform = cloneObject.transform;

        // shake 연결.
        ShakeCamera cloneObjectShakeCamera = cloneObject.GetComponent<ShakeCamera>();
        // Shake only starts when there is a target to own it.
        if (cloneObjectShakeCamera != null && targetHaObject != null){ 
            cloneObjectShakeCamera.Owner = targetHaObject;
            cloneObjectShakeCamera.NormalShaking();
        } 
        // pool연동.
        DeadTime deadTime = cloneObject.GetComponent<DeadTime>();
        if (deadTime != null) {
            deadTime.POOL_DATA = false;
        }
        // 체인 걸기.
        if (bWorld == false) {
            if (boneTransform != null) {
                // Parenting keeps the world pose, and the pose is set again afterwards so the
                // clone sits exactly at the computed spot under the bone.
                cloneTransform.parent = boneTransform;
                cloneTransform.position = finalPosition;
                cloneTransform.rotation = finalRotation;
            }
            else {
                // With no bone, a non-world clone moves to the target's position and takes its
                // local rotation. With no target either, it stays at the prefab's pose.
                if (targetHaObject != null) { 
                    cloneTransform.position = targetHaObject.SelfTransform.position;
                    cloneTransform.rotation = targetHaObject.SelfTransform.localRotation;
                }                
            }
        } 
        return cloneObject;
    } 
}
