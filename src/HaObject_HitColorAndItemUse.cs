/*
 * Gives a character its hit flash, its pull and knockback moves, and its equipment visuals.
 * AddHitColorAnimation queues one flash entry per hit, and HitColorAnimation is meant to be called
 * every frame while entries remain: it adds their curve values together and writes the total to
 * the extra damage material that _RecalcHitMaterial appends to each skinned renderer.
 * RestoreHitColorAnimation sets that total back to zero. Equipping puts entries into
 * m_listEquipItem and loads their parts as inactive objects; _UseListItemInstance then deletes the
 * displaced parts and switches on all the new attachments together.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

public partial class HaObject : BaseObject
{
    /// <summary>
    /// Hides both the character's own object and its board entry.
    /// </summary>
    public void RenderDisableObject()
    {
        BaseObject.VisibleObject(this.SelfObject, false);
        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);
    }

    /// <summary>
    /// Shows only the board entry and leaves the character's own visibility as it is.
    /// </summary>
    public void RenderEnableBoardObject()
    {        
        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, true);
    }

    public void RenderDisableBoardObject()
    {
        BaseManager<BoardManager>.Instance.ShowBoard(this.OBJECT_DATA, false);
    }

    private void OnDrawGizmosSelected()
    {
    }

    /// <summary>
    /// Draws 180 small red spheres, one every 2 degrees, on a horizontal circle of radius fRange
    /// around the transform. This only works in a gizmo drawing context.
    /// </summary>
    private void _RenderRange(Transform transform, float fRange)
    {
        Vector3 position = transform.position;
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        for (int i = 0; i < 360; i += 2)
        {
            Vector3 v = Quaternion.AngleAxis((float)i, Vector3.up) * new Vector3(0f, 0f, fRange);
            Gizmos.DrawSphere(position + v, 0.1f);
        }
    }

    /// <summary>
    /// Waits until the end of the frame before reading the attacker's skill property and use type,
    /// then queues one flash entry that starts at time zero. Each hit adds its own entry, so hits
    /// that overlap stack their intensities in HitColorAnimation.
    /// </summary>
    public IEnumerator AddHitColorAnimation()
    {
        yield return new WaitForEndOfFrame();

        if (DamageMaterial.Instance != null)
        {
            // If DamageMaterial is not present, the entry keeps whatever m_HitTime already held.
            this.m_HitTime = DamageMaterial.Instance.HIT_TIME;
        }

        HaObject.stHitColorAnimationData item;
        item.m_fTime = 0f;
        item.m_fHitTime = this.m_HitTime;
        item.m_fIntensity = 0f;
        item.m_Property = this.m_AttackerSkillProperty;
        item.m_SkillUseType = (int)this.m_AttackerSkillUseType;

        this.m_listHitValue.Add(item);
    }

    /// <summary>
    /// Runs once per frame. It advances each queued flash, sums the intensities and pushes one
    /// combined value to every registered renderer through its property block. The _exp and _color
    /// values come from the last entry in the list. With no entries, the total is 0 and the
    /// defaults are property 0 and use type 1.
    /// </summary>
    public void HitColorAnimation()
    {
        DamageMaterial damageMaterial = DamageMaterial.Instance;
        if (null == damageMaterial)
            return;

        this.m_bHitAnimationPlay = true;
        int property = 0;
        int skillUseType = 1;
        float totalIntensity = 0f;
        this.listDeleteHitValue.Clear();

        for (int i = 0; i < this.m_listHitValue.Count; i++)
        {
            // The entries are structs, so this is a copy. It is written back at index i after it
            // is changed.
            HaObject.stHitColorAnimationData hitValue = this.m_listHitValue[i];
            hitValue.m_fTime += Time.smoothDeltaTime;
            // This is the normalized input to the curve. For example, 0.15 s elapsed with a hit
            // time of 0.3 s gives 0.5, and once the time is past the hit time the input is held at
            // 1.
            float curveValue = hitValue.m_fTime / hitValue.m_fHitTime;

            if (hitValue.m_fTime > hitValue.m_fHitTime)
            {
                curveValue = 1f;
                // Expired entries are only collected here and taken out of the list after the
                // loop, so the indices of this loop do not shift while it runs.
                this.listDeleteHitValue.Add(hitValue);
            }

            hitValue.m_fIntensity = damageMaterial.GetFloat(hitValue.m_Property, "_intensity", hitValue.m_SkillUseType) * damageMaterial.GetCurveValue(curveValue);
            this.m_listHitValue[i] = hitValue;

            totalIntensity += hitValue.m_fIntensity;
            property = hitValue.m_Property;
            skillUseType = hitValue.m_SkillUseType;
        }

        for (int j = 0; j < this.listDeleteHitValue.Count; j++)
        {
            this.m_listHitValue.Remove(this.listDeleteHitValue[j]);
        }

        using (var enumerator = this.m_dicDamageMaterialInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<GameObject, HaObject.stDamageMateriaData> current = enumerator.Current;
                if (current.Value.m_Render == null)
                {
                    continue;
                }

                Renderer renderer = current.Value.m_Render;
                Material[] sharedMaterials = renderer.materials;
                MaterialPropertyBlock materialPropertyBlock = current.Value.m_PropertyBlock;
                int id = HavanaGlobal.GetShaderPropertyID("_intensity");
                // Several overlapping hits can push the sum above the shader's range, so the total
                // is clamped by DamageMaterial before it is applied.
                float value = damageMaterial.ClampMaxValue(id, totalIntensity);

                if (materialPropertyBlock != null && renderer != null)
                {
                    materialPropertyBlock.SetFloat(id, value);
                    id = HavanaGlobal.GetShaderPropertyID("_exp");
                    materialPropertyBlock.SetFloat(id, damageMaterial.GetFloat(property, id, skillUseType));
                    id = HavanaGlobal.GetShaderPropertyID("_color");
                    materialPropertyBlock.SetColor(id, damageMaterial.GetColor(property, skillUseType));
                    renderer.SetPropertyBlock(materialPropertyBlock);
                }
            }
        }
    }

    /// <summary>
    /// Clears any pending flash entries and then registers every skinned renderer under the root
    /// object, so the next flash starts from an empty queue.
    /// </summary>
    private void _GetHitMaterial()
    {
        this.m_listHitValue.Clear();
        this._RecalcHitMaterial(this.SelfObject);
    }

    /// <summary>
    /// Walks the object hierarchy depth first. Each SkinnedMeshRenderer gets the default damage
    /// material appended once, and the renderer's GameObject is the key in m_dicDamageMaterialInfo,
    /// so a second pass skips objects that are already registered. Nothing is registered when
    /// DamageMaterial is absent.
    /// </summary>
    private void _RecalcHitMaterial(GameObject objectData)
    {
        if (null == DamageMaterial.Instance)
            return;

        SkinnedMeshRenderer skinnedRenderer = objectData.GetComponent<SkinnedMeshRenderer>();

        if (skinnedRenderer != null && DamageMaterial.Instance.DEFAULT_MATERIAL != null && !this.m_dicDamageMaterialInfo.ContainsKey(objectData))
        {
            // The materials getter hands back the renderer's own material array. It is grown by
            // one slot so that, for example, two materials become three with the damage material
            // at index 2, and the array is then assigned back.
            Material[] materials = skinnedRenderer.materials;
            Array.Resize<Material>(ref materials, materials.Length + 1);

            materials[materials.Length - 1] = DamageMaterial.Instance.DEFAULT_MATERIAL;

            int shaderPropertyID = HavanaGlobal.GetShaderPropertyID("_intensity");
            skinnedRenderer.materials = materials;

            HaObject.stDamageMateriaData materialData;
            materialData.m_Render = skinnedRenderer;
            materialData.m_PropertyBlock = new MaterialPropertyBlock();
            // Each renderer starts with intensity 0 in its own property block, so the appended
            // damage material shows nothing until a hit is played.
            materialData.m_PropertyBlock.SetFloat(shaderPropertyID, 0f);
            materialData.m_Render.SetPropertyBlock(materialData.m_PropertyBlock);

            this.m_dicDamageMaterialInfo.Add(objectData, materialData);
        }

        foreach (Transform transform in objectData.transform)
        {
            this._RecalcHitMaterial(transform.gameObject);
        }
    }

    /// <summary>
    /// Clears the play flag before the DamageMaterial check, so the flag is reset even when no
    /// damage material exists. It then sets the flash intensity on every registered renderer back
    /// to zero.
    /// </summary>
    private void RestoreHitColorAnimation()
    {
        this.m_bHitAnimationPlay = false;

        DamageMaterial damageMaterial = DamageMaterial.Instance;

        if (null == damageMaterial)
            return;
        
        int shaderPropertyID = HavanaGlobal.GetShaderPropertyID("_intensity");

        using (Dictionary<GameObject, HaObject.stDamageMateriaData>.Enumerator enumerator = this.m_dicDamageMaterialInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<GameObject, HaObject.stDamageMateriaData> current = enumerator.Current;
                MaterialPropertyBlock propertyBlock = current.Value.m_PropertyBlock;
                Renderer renderer = current.Value.m_Render;

                if (propertyBlock != null && renderer != null)
                {
                    propertyBlock.SetFloat(shaderPropertyID, 0f);
                    renderer.SetPropertyBlock(propertyBlock);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the PULL_IMMUNE factor is positive. Otherwise it slerps the position toward
    /// destPosition each frame. The elapsed counter grows five times faster than real time, so the
    /// pull lasts about 0.2 seconds and may stop before reaching the target.
    /// </summary>
    public IEnumerator PullAnimation(Vector3 destPosition)
    {
        float fValue = this.FactorTable.GetValue(eGrowStatusType.PULL_IMMUNE);
        if (fValue > 0f)
        {
            yield break;
        }

        this.m_bPullAnimation = true;
        float fElapsedTime = 0f;
        while (true)
        {
            fElapsedTime += Time.smoothDeltaTime * 5f;
            // This is the fraction of the remaining distance covered in this frame. It is capped
            // below 1 so a long frame cannot jump straight onto the target.
            float slerpValue = Time.smoothDeltaTime * 5f;
            if (slerpValue >= 1f)
            {
                slerpValue = 0.9f;
            }

            this.SelfTransform.position = Vector3.Slerp(this.SelfTransform.position, destPosition, slerpValue);
            if (fElapsedTime > 1f)
            {
                break;
            }

            yield return null;
        }

        this.m_bPullAnimation = false;
        yield break;
    }

    /// <summary>
    /// Pushes the object along dir over 0.1 seconds. Each frame moves fKnockDistance * deltaTime *
    /// 10, so the whole push adds up to fKnockDistance, and the last frame removes its overshoot.
    /// </summary>
    public IEnumerator KnockBackAnimation(Vector3 dir, float fKnockDistance = 0.5f)
    {
        float fValue = this.FactorTable.GetValue(eGrowStatusType.KNOCKBACK_RESISTANCE);
        float fTime = 0.1f;
        float fOriginal = 1f / fTime;
        // KNOCKBACK_RESISTANCE is read as a percentage. For example, a resistance of 50 turns the
        // default 0.5 into 0.25, and 100 or more cancels the push or reverses it.
        fKnockDistance -= fKnockDistance * (fValue * 0.01f);

        while (true)
        {
            fTime -= Time.smoothDeltaTime;
            float fDistance = fKnockDistance * Time.smoothDeltaTime * fOriginal;
            Vector3 moveDir = dir * fDistance;
            this.SelfTransform.position += moveDir;
            if (fTime <= 0f)
            {
                // fTime has gone below zero by the extra time of the last frame. The distance for
                // that extra time is taken back, so the total travel matches fKnockDistance.
                moveDir = dir * fKnockDistance * Mathf.Abs(fTime) * fOriginal;
                this.SelfTransform.position -= moveDir;
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    /// <summary>
    /// Previews an equip item on the character and changes only the local equip list. Unlike
    /// _UseItemInstance, it never calls InstanceData.EquipItem. Items that are not of the equip
    /// type are ignored.
    /// </summary>
    private IEnumerator _ShowPreviewItem(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null)
        {
            yield break;
        }

        BaseItemTemplate template = itemInfo.Template;

        if (template == null)
        {
            yield break;
        }
        
        switch (template.ItemType)
        {
            case eItemTypeData.E_ITEM_TYPE_EQUIP:
                bool bValid = false;

                foreach (ItemClientInfo clientItemInfo in this.m_listEquipItem)
                {
                    if (clientItemInfo == null)
                    {
                        continue;
                    }

                    // Items are matched by reference, so another instance of the same item is not
                    // treated as already equipped.
                    if (clientItemInfo.ItemInstance == itemInfo)
                    {
                        bValid = true;
                        break;
                    }
                }

                if (!bValid)
                {
                    // A normal part replaces whatever is shown in its own sub type. A costume
                    // first removes the parts of each sub type it replaces, but only those that
                    // InstanceData says are in costume view, or all of them when there is no
                    // InstanceData.
                    if (template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
                    {
                        this._DeleteEquipParts(template.ItemSubType);
                    }
                    else
                    {
                        CostumeItemTemplate costumeItemTemplate = template as CostumeItemTemplate;

                        if (costumeItemTemplate != null)
                        {
                            for (int i = 0; i < costumeItemTemplate.LIST_REPLACE_SUB_TYPE.Count; i++)
                            {
                                if (this.InstanceData != null && !this.InstanceData.IsCostumeView(costumeItemTemplate.LIST_REPLACE_SUB_TYPE[i]))
                                {
                                    continue;
                                }

                                this._DetachObjectEquipItem(costumeItemTemplate.LIST_REPLACE_SUB_TYPE[i]);
                            }
                        }

                        this._DeleteEquipParts(template.ItemSubType);
                    }

                    itemInfo.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
                    ItemClientInfo clientInfo = new ItemClientInfo();
                    clientInfo.ItemInstance = itemInfo;
                    this.m_listEquipItem.Add(clientInfo);
                }

                // Runs even when the item was already equipped, so its visuals are always
                // refreshed.
                yield return base.StartCoroutine(this._RefreshEquipItem(itemInfo));
                break;

            case eItemTypeData.E_ITEM_TYPE_USABLE:
                break;

            case eItemTypeData.E_ITEM_TYPE_NORMAL:
                break;

            case eItemTypeData.E_ITEM_TYPE_WEALTH:
                break;
        }
    }

    /// <summary>
    /// Cleared at the end of both batch routines, after their pending parts are checked and
    /// activated.
    /// </summary>
    public bool COMPLETE_LOAD_EQUIP_PARTS { get; set; }

    /// <summary>
    /// Checks every pending default part before activating any of them, so none is shown while the
    /// others are still being checked. It then empties the pending list.
    /// </summary>
    private void _DealyShowDefaultPart()
    {
        for (int i = 0; i < this.m_DefaultPartInfoList.Count; i++)
        {
            this.m_DefaultPartInfoList[i].defaultPartInfo.CheckObject(this.m_DefaultPartInfoList[i].attachList);
        }

        for (int i = 0; i < this.m_DefaultPartInfoList.Count; i++)
        {
            for (int j = 0; j < this.m_DefaultPartInfoList[i].attachList.Count; j++)
            {
                this.m_DefaultPartInfoList[i].attachList[j].SetActive(true);
            }
        }

        this.m_DefaultPartInfoList.Clear();
        this.COMPLETE_LOAD_EQUIP_PARTS = false;
    }

    /// <summary>
    /// Equips the items in list order and waits for each one to finish loading before starting the
    /// next. After that it deletes the objects of the items they displaced, checks the new
    /// attachments and activates them. The attachments stay inactive while they load, so the swap
    /// shows up all at once.
    /// </summary>
    private IEnumerator _UseListItemInstance(List<ItemInstanceInfo> listItemInfo)
    {
        if (listItemInfo == null)
        {
            yield break;
        }

        int i = 0;

        while (i < listItemInfo.Count)
        {
            yield return base.StartCoroutine(this._UseItemInstanceList(listItemInfo[i]));
            i++;
        }

        for (int j = 0; j < this.m_ItemClientInfoList.Count; j++)
        {
            this.m_ItemClientInfoList[j].DeleteObjectAll();
        }

        for (int j = 0; j < this.m_AttachInfoList.Count; j++)
        {
            // m_AttachInfoList is filled by _RefreshEquipItemList, one entry per processed item.
            this.m_AttachInfoList[j].itemClientInfo.CheckObject(this.m_AttachInfoList[j].eItemSubType, this.m_AttachInfoList[j].attachList);
        }

        for (int j = 0; j < this.m_AttachInfoList.Count; j++)
        {
            for (int k = 0; k < this.m_AttachInfoList[j].attachList.Count; k++)
            {
                this.m_AttachInfoList[j].attachList[k].SetActive(true);
            }
        }

        this.m_ItemClientInfoList.Clear();
        this.m_AttachInfoList.Clear();
        this.COMPLETE_LOAD_EQUIP_PARTS = false;
    }

    /// <summary>
    /// Equips one item as part of a batch. The first equipped item with the same sub type is set
    /// back to NONE and moved to m_ItemClientInfoList, and its objects are only deleted later by
    /// _UseListItemInstance. Only an item that is not already equipped is added and registered with
    /// InstanceData.
    /// </summary>
    private IEnumerator _UseItemInstanceList(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null)
        {
            yield break;
        }

        BaseItemTemplate template = itemInfo.Template;

        if (template == null)
        {
            yield break;
        }

        bool bValid = false;

        foreach (ItemClientInfo item in this.m_listEquipItem)
        {
            if (item == null)
            {
                continue;
            }

            if (item.ItemInstance == itemInfo)
            {
                bValid = true;
                break;
            }
        }

        if (!bValid)
        {
            foreach (ItemClientInfo equipItem in this.m_listEquipItem)
            {
                if (equipItem == null)
                {
                    continue;
                }

                if (equipItem.ItemInstance.Template.ItemSubType == template.ItemSubType)
                {
                    equipItem.ItemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;
                    // The loop breaks right after Remove, so the list is not enumerated again
                    // after it has been changed.
                    this.m_listEquipItem.Remove(equipItem);
                    this.m_ItemClientInfoList.Add(equipItem);
                    break;
                }
            }

            itemInfo.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;
            ItemClientInfo clientInfo = new ItemClientInfo();
            clientInfo.ItemInstance = itemInfo;
            this.m_listEquipItem.Add(clientInfo);

            if (this.InstanceData != null)
            {
                List<ItemInstanceInfo> listRemoveItem;
                this.InstanceData.EquipItem(clientInfo.ItemInstance, out listRemoveItem);
            }
        }

        yield return base.StartCoroutine(this._RefreshEquipItemList(itemInfo));
    }

    /// <summary>
    /// Builds the attachment objects for an item that is already in m_listEquipItem. It returns
    /// early if the item is not found or has no prefab info for this character. The prefab name
    /// used is ORIGINAL_PREFAB if set, otherwise the object's own name.
    /// </summary>
    private IEnumerator _RefreshEquipItemList(ItemInstanceInfo instanceInfo)
    {
        if (instanceInfo == null)
            yield break;

        bool bValid = false;
        ItemClientInfo itemInfo = null;

        foreach (ItemClientInfo item in this.m_listEquipItem)
        {
            if (item == null)
                continue;

            if (item.ItemInstance == instanceInfo)
            {
                itemInfo = item;
                bValid = true;
                break;
            }
        }

        if (!bValid)
            yield break;

        string strName = this.GetObjectOriginalName();

        if (!string.IsNullOrEmpty(ORIGINAL_PREFAB))
            strName = ORIGINAL_PREFAB;

        JSONNode node = BaseManager<ItemManager>.Instance.GetPrefabInfoNode(instanceInfo.Template.ItemResourceID, strName);

        if (node == null)
            yield break;

        int itemLevel = instanceInfo.ItemLevel;

        List<GameObject> arrayAttach    = new List<GameObject>();
        List<string> arrayList          = new List<string>();
        List<string> arrayEffectList    = new List<string>();

        // Object entries are shared by all levels, while the effect list and the body material
        // index are read under keys that end in the item level, such as EFFECT_INFO_3.
        JSONDataStruct.GetDataArrayString(node, "OBJECT_INFO", ref arrayList, false);
        JSONDataStruct.GetDataArrayString(node, "EFFECT_INFO_" + itemLevel.ToString(), ref arrayEffectList, false);

        int nMaterialID         = JSONDataStruct.GetDataInt(node, "MATERIAL_INFO_" + itemLevel.ToString());
        string strBundleName    = instanceInfo.Template.AssetBundleName;

        foreach (string strTemp in arrayList)
        {
            // Each object entry has the form bone@asset@(x,y,z)@(x,y,z), which gives the bone to
            // attach to, the asset name, the local position and the local Euler angles. For
            // example, Hand@Blade@(0,0.5,0)@(0,90,0). Entries where the bone or the asset is NULL
            // are skipped.
            string[] strSplit = strTemp.Split(new char[] { '@' });

            if (strSplit == null)
            {
                continue;
            }

            if (string.Compare(strSplit[0], "NULL") == 0)
            {
                continue;
            }
            if (string.Compare(strSplit[1], "NULL") == 0)
            {
                continue;
            }

            Transform boneTransform = BaseObject.GetChildByName(this.SelfTransform, strSplit[0]);
            // This looks for an existing child with the asset name. It is replaced below whenever
            // the asset loads and instantiates.
            Transform attachTransform = BaseObject.GetChildByName(boneTransform, strSplit[1]);
            Vector3 scale = Vector3.zero;
            {
                string bundleName = string.Empty;
                bundleName = strBundleName;

                AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, strSplit[1], typeof(GameObject));

                // The coroutine yields once per frame until the asset bundle load completes, so
                // the items in a batch load one after another.
                while (!operation.IsDone())
                {
                    yield return new WaitForEndOfFrame();
                }

                GameObject prefabObjActual = operation.GetAsset<GameObject>();

                if (prefabObjActual != null)
                {
                    GameObject prefabInstance = UnityEngine.Object.Instantiate(prefabObjActual);

                    if (prefabInstance != null)
                    {
                        AssetBundleManager.UnloadAssetBundle(bundleName);
                        HavanaGlobal.ReAllocShader(prefabInstance);
                        prefabInstance.name = prefabInstance.name.Replace("(Clone)", string.Empty);
                        attachTransform = prefabInstance.transform;
                        scale = attachTransform.localScale;

                        SkinnedMeshRenderer skinnedRenderer = prefabInstance.GetComponentInChildren<SkinnedMeshRenderer>();

                        if (skinnedRenderer != null)
                        {
                            // The bones are looked up by name in this character's m_dicBone so the
                            // part deforms with the character's own skeleton. Every bone name in
                            // the prefab must exist in that dictionary or the lookup throws.
                            if (skinnedRenderer.rootBone != null)
                            {
                                skinnedRenderer.rootBone = this.m_dicBone[skinnedRenderer.rootBone.name];
                            }

                            if (skinnedRenderer.bones != null)
                            {
                                Transform[] boneArray = new Transform[skinnedRenderer.bones.Length];

                                for (int i = 0; i < skinnedRenderer.bones.Length; i++)
                                {
                                    if (skinnedRenderer.bones[i] == null)
                                    {
                                        continue;
                                    }

                                    boneArray[i] = this.m_dicBone[skinnedRenderer.bones[i].name];
                                }

                                skinnedRenderer.bones = boneArray;
                            }
                        }

                        // The part is kept inactive until _UseListItemInstance activates it. The
                        // prefab's own bone root is destroyed, because the renderer now uses the
                        // character's bones.
                        prefabInstance.SetActive(false);
                        Transform childByName = BaseObject.GetChildByName(prefabInstance.transform, HavanaGlobal.BONE_ROOT);

                        if (childByName != null)
                        {
                            UnityEngine.Object.Destroy(childByName.gameObject);
                        }
                    }
                }
            }

            if (attachTransform != null)
            {
                // Setting parent keeps the world transform, so the local position and rotation are
                // set again from the entry. The scale the prefab had before parenting is restored
                // as well.
                attachTransform.parent = boneTransform;
                // Substring drops the surrounding parentheses before splitting on commas.
                // Convert.ToSingle uses the invariant culture's decimal format.
                string[] strPosSplit = strSplit[2].Substring(1, strSplit[2].Length - 2).Split(new char[]
                {
                    ','
                });
                attachTransform.localPosition = new Vector3(Convert.ToSingle(strPosSplit[0], CultureInfo.InvariantCulture), Convert.ToSingle(strPosSplit[1], CultureInfo.InvariantCulture), Convert.ToSingle(strPosSplit[2], CultureInfo.InvariantCulture));
                strPosSplit = strSplit[3].Substring(1, strSplit[3].Length - 2).Split(new char[]
                {
                    ','
                });
                Vector3 euler = new Vector3(Convert.ToSingle(strPosSplit[0], CultureInfo.InvariantCulture), Convert.ToSingle(strPosSplit[1], CultureInfo.InvariantCulture), Convert.ToSingle(strPosSplit[2], CultureInfo.InvariantCulture));
                Quaternion localRotation = new Quaternion();
                localRotation.eulerAngles = euler;
                attachTransform.localRotation = localRotation;
                attachTransform.localScale = scale;
                arrayAttach.Add(attachTransform.gameObject);
            }
        }

        foreach (string strEffect in arrayEffectList)
        {
            string[] strEffectSplit = strEffect.Split(new char[]
            {
                '@'
            });

            if (strEffectSplit == null)
            {
                continue;
            }

            if (string.Compare(strEffectSplit[0], "NULL") == 0)
            {
                continue;
            }

            if (string.Compare(strEffectSplit[1], "NULL") == 0)
            {
                continue;
            }

            Transform boneTransform = BaseObject.GetChildByName(this.SelfTransform, strEffectSplit[0]);
            Transform attachTransform = BaseObject.GetChildByName(boneTransform, strEffectSplit[1]);

            // An effect reuses a child that already has its name under the bone. Otherwise it is
            // loaded by name and instantiated.
            if (attachTransform == null)
            {
                GameObject effectPrefab = DataLoader.Load<GameObject>(strEffectSplit[1]);

                if (effectPrefab != null)
                {
                    GameObject effectObject = UnityEngine.Object.Instantiate(effectPrefab);

                    if (effectObject != null)
                    {
                        effectObject.name = effectObject.name.Replace("(Clone)", string.Empty);
                        attachTransform = effectObject.transform;
                    }
                }
            }

            if (attachTransform != null)
            {
                // The prefab's local offset is saved before parenting and set again afterwards, so
                // it becomes an offset from the bone.
                Vector3 localPosition   = attachTransform.localPosition;
                Quaternion localRotation = attachTransform.localRotation;
                attachTransform.parent  = boneTransform;
                attachTransform.localPosition = localPosition;
                attachTransform.localRotation = localRotation;
                arrayAttach.Add(attachTransform.gameObject);
            }
        }

        // Only the body sub type switches the skin mesh material, and only when the level's index
        // lies inside m_Material.
        if (instanceInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY && this.m_Material != null && this.m_Material.Length > nMaterialID && this.m_SkinMesh != null)
        {
            this.m_SkinMesh.material = this.m_Material[nMaterialID];
        }

        // Queues these inactive attachments, together with their client info and sub type, for the
        // check and activation pass in _UseListItemInstance.
        this.m_AttachInfoList.Add(new HaObject.ArrayAttachInfo(arrayAttach, itemInfo, instanceInfo.Template.ItemSubType));
    }

    /// <summary>
    /// Equips an item outside a batch. Equip items that are already present skip straight to the
    /// refresh, while other item types do nothing. Rune sub types neither delete the parts in their
    /// slot nor register with InstanceData.
    /// </summary>
    private IEnumerator _UseItemInstance(ItemInstanceInfo itemInfo)
    {
        if (itemInfo == null)
        {
            yield break;
        }

        BaseItemTemplate template = itemInfo.Template;

        if (template == null)
        {
            yield break;
        }

        switch (template.ItemType)
        {
            case eItemTypeData.E_ITEM_TYPE_EQUIP:
                bool bValid = false;
                foreach (ItemClientInfo item in this.m_listEquipItem)
                {
                    if (item == null)
                        continue;

                    if (item.ItemInstance == itemInfo)
                    {
                        bValid = true;
                        break;
                    }
                }

                if (!bValid)
                {
                    if (template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
                    {
                        if (!BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(template.ItemSubType))
                        {
                            this._DeleteEquipParts(template.ItemSubType);
                        }
                    }
                    else
                    {
                        CostumeItemTemplate costume = template as CostumeItemTemplate;
                        if (costume != null)
                        {
                            for (int i = 0; i < costume.LIST_REPLACE_SUB_TYPE.Count; i++)
                            {
                                if (this.InstanceData != null && !this.InstanceData.IsCostumeView(costume.LIST_REPLACE_SUB_TYPE[i]))
                                    continue;

                                this._DetachObjectEquipItem(costume.LIST_REPLACE_SUB_TYPE[i]);
                            }
                        }

                        // Before the current costume is removed, each sub type it was covering is
                        // detached and rebuilt. The real part item is used if InstanceData has
                        // one, otherwise the default part, and only sub types in costume view are
                        // rebuilt when InstanceData exists.
                        ItemClientInfo equipParts = this._GetEquipParts(template.ItemSubType);
                        if (equipParts != null)
                        {
                            List<eItemSubTypeData> listTempSubType = new List<eItemSubTypeData>();

                            // The keys are copied first, because the refresh coroutines below may
                            // change DicAttachObject while the loop runs.
                            foreach (KeyValuePair<eItemSubTypeData, List<GameObject>> dicAttachObject in equipParts.DicAttachObject)
                            {
                                listTempSubType.Add(dicAttachObject.Key);
                            }

                            for (int i = 0; i < listTempSubType.Count; i++)
                            {
                                if (this.InstanceData != null && !this.InstanceData.IsCostumeView(listTempSubType[i]))
                                    continue;

                                this._DetachObjectEquipItem(listTempSubType[i]);
                                ItemInstanceInfo partItem = (this.InstanceData != null) ? this.InstanceData.GetPartItem(listTempSubType[i]) : null;

                                if (partItem != null)
                                {
                                    yield return base.StartCoroutine(this._RefreshEquipItem(partItem));
                                }
                                else
                                {
                                    yield return base.StartCoroutine(this._RefreshDefaultPart(listTempSubType[i]));
                                }
                            }
                        }

                        this._DeleteEquipParts(template.ItemSubType);
                    }

                    itemInfo.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_EQUIP;

                    ItemClientInfo clientInfo = new ItemClientInfo();
                    clientInfo.ItemInstance = itemInfo;

                    // A new ItemClientInfo is compared here, so this check only finds a match if
                    // ItemClientInfo defines its own equality.
                    if (!this.m_listEquipItem.Contains(clientInfo))
                    {
                        this.m_listEquipItem.Add(clientInfo);
                    }

                    if (this.InstanceData != null && !BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(template.ItemSubType))
                    {
                        List<ItemInstanceInfo> listRemoveItem;
                        this.InstanceData.EquipItem(clientInfo.ItemInstance, out listRemoveItem);
                    }
                }

                yield return base.StartCoroutine(this._RefreshEquipItem(itemInfo));
                break;

            case eItemTypeData.E_ITEM_TYPE_USABLE:
                break;

            case eItemTypeData.E_ITEM_TYPE_NORMAL:
                break;

            case eItemTypeData.E_ITEM_TYPE_WEALTH:
                break;
        }
    }

    /// <summary>
    /// Fully unequips the first item with the given sub type: it resets the state, deletes its
    /// objects, removes it from the list and calls UnEquipItem. It then stops, so a second item
    /// with the same sub type is left alone.
    /// </summary>
    private void _DetachEquipItemBySubType(eItemSubTypeData subType)
    {
        foreach (ItemClientInfo item in this.m_listEquipItem)
        {
            if (item == null)
                continue;

            if (item.ItemInstance.Template.ItemSubType == subType)
            {
                item.ItemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;
                item.DeleteObjectAll();
                this.m_listEquipItem.Remove(item);

                if (this.InstanceData != null)
                {
                    this.InstanceData.UnEquipItem(item.ItemInstance);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Unequips every item in the list and then clears the list in one step, so no item is removed
    /// while the loop is still enumerating.
    /// </summary>
    private void _ClearEquipItemInstance()
    {
        foreach (ItemClientInfo item in this.m_listEquipItem)
        {
            if (item == null)
                continue;

            item.ItemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;
            item.DeleteObjectAll();

            if (this.InstanceData != null)
            {
                this.InstanceData.UnEquipItem(item.ItemInstance);
            }
        }

        this.m_listEquipItem.Clear();
    }

    /// <summary>
    /// Deletes only the objects of the first item with this sub type and keeps it equipped. Costume
    /// items that come before that match in the list lose just their attachment for this sub type,
    /// and items after the match are not visited.
    /// </summary>
    private void _DetachObjectEquipItem(eItemSubTypeData itemSubType)
    {
        foreach (ItemClientInfo item in this.m_listEquipItem)
        {
            if (item == null)
                continue;

            if (item.ItemInstance.Template.ItemSubType == itemSubType)
            {
                item.DeleteObjectAll();
                break;
            }

            if (item.ItemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
            {
                item.DeleteObject(itemSubType);
            }
        }
    }
}
