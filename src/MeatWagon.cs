/*
 * Pools GameObjects by prefab name so they can be reused instead of destroyed. Newly loaded
 * objects enter through AddNewActive, which records them in the all-loaded map and the active map
 * and parents them under ActiveContainer. SetHaObjectUnUsed moves an active object carrying an
 * HaObject onto the per-prefab stack under the inactive MeatContainer. GetMeat later pops it and
 * registers it as active again. Init must create both containers before objects are registered,
 * and the clear methods destroy stored objects while removing them from every map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//사용사유 : 어지간 하면 파괴보다는 재사용할 수 있도록 하기 위함.

//재활용 할때 그리고 생성 할 때 매번 Active를 제어하지 말자.
//주 발생지가 Scene 이기 때문에 최초로 Scene 에서 생성되는 경우가 존재하는 경우와
//LoadManager 에서 생성되지만 특정 Scene 에서만 사용되는 경우도 있기에 예외처리가 이루어진 코드로 작성.
public class MeatWagon : BaseManager<MeatWagon>
{
    /// <summary>
    /// Created inactive, so objects parented here are hidden without changing their own active
    /// flag.
    /// </summary>
    private Transform m_MeatContainer;

    /// <summary>
    /// Parent for objects in use; _RegisterActive moves objects here and activates them.
    /// </summary>
    private Transform m_ActiveContainer;

    //재활용 창고.
    private Dictionary<string/*prefabName*/, Stack<GameObject>> m_HaMeatStorage = new Dictionary<string, Stack<GameObject>>();

    //마지막 Scene 종료시 남아 있어서는 안될 오브젝트 (예로 Pool 에서 회수 되지 않고 남아있는 오브젝트)
    private Dictionary<GameObject/*HaObject*/, string/*prefabName*/> m_ActiveHaObject = new Dictionary<GameObject, string>();

    //한번이라도 생성되었으며, 이동 가능여부를 참조하는 용
    private Dictionary<GameObject/*HaObject*/, string/*prefabName*/> m_TotalLoadedHaObject = new Dictionary<GameObject, string>();


    #region PRIVATE_MEMBER
    //-----------------------------------------------------------------------------------
    //  PRIVATE_MEMBER
    //-----------------------------------------------------------------------------------
    private Dictionary<string, Stack<GameObject>> MeatStorage
    {
        // Recreates the storage dictionary if it was nulled, so the pool methods that go through
        // this property need no null checks.
        get
        {
            if (this.m_HaMeatStorage == null)
            {
                this.m_HaMeatStorage = new Dictionary<string/*prefabName*/, Stack<GameObject>>();
            }

            return this.m_HaMeatStorage;
        }
    }
    #endregion


    /// <summary>
    /// Each container is created only when its field is null, so calling Init again does not add
    /// duplicate children.
    /// </summary>
    public override void Init()
    {
        base.Init();

        if (m_MeatContainer == null)
        {
            GameObject containerGO = new GameObject();
            NGUITools.AddChild(this.gameObject, containerGO);
            this.m_MeatContainer = containerGO.transform;
            containerGO.name = "MeatContainer";

            containerGO.SetActive(false);
        }
        if (this.m_ActiveContainer == null)
        {
            GameObject containerGO = new GameObject();
            NGUITools.AddChild(this.gameObject, containerGO);
            this.m_ActiveContainer = containerGO.transform;
            containerGO.name = "ActiveContainer";

            containerGO.SetActive(true);
        }
    }


    /// <summary>
    /// Drops the object from both tracking maps before destroying it, so neither map keeps a key
    /// for a destroyed object.
    /// </summary>
    void _DestroyMeat(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        if (this.m_TotalLoadedHaObject != null &&
            this.m_TotalLoadedHaObject.ContainsKey(target) == true)
        {
            this.m_TotalLoadedHaObject.Remove(target);
        }
        if (this.m_ActiveHaObject != null &&
            this.m_ActiveHaObject.ContainsKey(target) == true)
        {
            this.m_ActiveHaObject.Remove(target);
        }

        GameObject.Destroy(target);
    }

    /// <summary>
    /// Returns false for null or already-recorded objects, so the first prefab name registered for
    /// an object is kept.
    /// </summary>
    bool _RegisterLoaded(GameObject target, string prefabName)
    {
        if (this.m_TotalLoadedHaObject == null)
        {
            this.m_TotalLoadedHaObject = new Dictionary<GameObject, string>();
        }

        if (target == null)
        {
            return false;
        }
        if (this.m_TotalLoadedHaObject.ContainsKey(target) == true)
        {
            return false;
        }
        else
        {
            this.m_TotalLoadedHaObject.Add(target, prefabName);
        }
        return true;
    }

    /// <summary>
    /// Registration and reparenting happen together: a successful call moves the object under
    /// ActiveContainer and activates it, while a duplicate leaves it where it is.
    /// </summary>
    bool _RegisterActive(GameObject target, string prefabName)
    {
        if (this.m_ActiveHaObject == null)
        {
            this.m_ActiveHaObject = new Dictionary<GameObject, string>();
        }

        if (target == null)
        {
            return false;
        }

        if (this.m_ActiveHaObject.ContainsKey(target) == true)
        {
            return false;
        }
        else
        {
            this.m_ActiveHaObject.Add(target, prefabName);
            if (target != null)
            {
                target.transform.SetParent(this.m_ActiveContainer);
                target.SetActive(true);
            }
        }
        return true;
    }

    /// <summary>
    /// Only objects in the active map can be stored, and the prefab name comes from that map. For
    /// example, an object added as "Enemy" returns to the "Enemy" stack whatever its current name.
    /// </summary>
    bool _RegisterMeat(GameObject target)
    {
        if (target == null)
        {
            return false;
        }
        if (this.m_ActiveHaObject.ContainsKey(target) == false)
        {
            return false;
        }

        string prefabName = this.m_ActiveHaObject[target];

        Stack<GameObject> containStack = null;
        if (this.MeatStorage.ContainsKey(prefabName) == false ||
            this.MeatStorage[prefabName] == null)
        {
            containStack = new Stack<GameObject>();
            this.MeatStorage[prefabName] = containStack;
        }
        else
        {
            containStack = this.MeatStorage[prefabName];
        }
        containStack.Push(target);

        this.m_ActiveHaObject.Remove(target);

        if (target != null)
        {
            target.transform.SetParent(this.m_MeatContainer);
        }
        GameObject.DontDestroyOnLoad(target);
        return true;
    }

    /// <summary>
    /// Returns null when no stack exists for the name or the stack is empty. If the popped entry
    /// was destroyed elsewhere, it is discarded and null is returned without trying the next entry.
    /// For example, with two stored objects, one is popped and moved back to ActiveContainer,
    /// leaving one stored.
    /// </summary>
    public GameObject GetMeat(string prefabName)
    {
        if (this.MeatStorage.ContainsKey(prefabName) == false)
        {
            return null;
        }
        Stack<GameObject> containStack = this.MeatStorage[prefabName];
        if (containStack == null ||
            containStack.Count <= 0)
        {
            return null;
        }
        GameObject returnValue = containStack.Pop();
        if (returnValue == null)
        {
            return null;
        }

        _RegisterActive(returnValue, prefabName);
        return returnValue;
    }


    //해당 Scene에서 LoadManager를 통해 불러지는 오브젝트는
    //일단 active 체크 대상은 빼도록 Scene 종료시 예외처리는 없도록 함.
    public void SetHaObjectUnUsed(GameObject gObj)
    {
        if (gObj == null)
        {
            return;
        }
        // Objects without HaObject are left untouched and stay in the active map.
        HaObject haObj = gObj.GetComponent<HaObject>();
        if (haObj == null)
        {
            //일반 오브젝트는 재활용 신경쓸 필요가 없다고 본다.
            return;
        }

        // The HaObject is prepared before it is moved into storage, while it is still registered
        // as active.
        haObj.PrepareToBeStored();

        _RegisterMeat(gObj);
    }

    public void SetAllActive_To_UnUsed()
    {
        // Keys are copied into a pooled list first, because SetHaObjectUnUsed removes entries from
        // m_ActiveHaObject, and changing a Dictionary during its own foreach throws
        // InvalidOperationException.
        using (ContainerObject<List<GameObject>> targetContainer = RecycledObjectPool.GetContainer<List<GameObject>>())
        {
            List<GameObject> targetList = targetContainer;

            foreach (var item in this.m_ActiveHaObject)
            {
                targetList.Add(item.Key);
            }
            for (int i = 0; i < targetList.Count; ++i)
            {
                this.SetHaObjectUnUsed(targetList[i]);
            }
        }

    }

    /// <summary>
    /// Records the object in both maps; a second call with the same object changes neither map.
    /// </summary>
    public void AddNewActive(string prefabName, GameObject loadedObject)
    {
        _RegisterLoaded(loadedObject, prefabName);
        _RegisterActive(loadedObject, prefabName);
        GameObject.DontDestroyOnLoad(loadedObject);
    }

    //전체 삭제
    public void ClearSurplusPool()
    {
        // Destroys only stored objects; active objects and their map entries are untouched.
        foreach (var item in this.MeatStorage)
        {
            Stack<GameObject> targetStack = item.Value;

            while (targetStack.Count > 0)
            {
                GameObject targetObj = targetStack.Pop();

                if (targetObj != null)
                {
                    this._DestroyMeat(targetObj);
                }
            }
        }

        this.MeatStorage.Clear();
    }

    //특정 풀 삭제
    public void ClearSelectedPool(string prefabName)
    {
        // Other prefab stacks stay intact; only the named stack is emptied and removed.
        if (this.MeatStorage.ContainsKey(prefabName) == false)
        {
            return;//이미 null이면 지울필요 없음.
        }

        Stack<GameObject> targetStack = this.MeatStorage[prefabName];

        while (targetStack.Count > 0)
        {
            GameObject targetObj = targetStack.Pop();

            if (targetObj != null)
            {
                this._DestroyMeat(targetObj);
            }
        }

        this.MeatStorage.Remove(prefabName);
    }

    /// <summary>
    /// Returns an empty string for objects never registered or already destroyed through this
    /// class.
    /// </summary>
    public string GetLoadedPrefabName(GameObject loadedObj)
    {
        if (this.m_TotalLoadedHaObject != null &&
            this.m_TotalLoadedHaObject.ContainsKey(loadedObj) == true)
        {
            return this.m_TotalLoadedHaObject[loadedObj];
        }

        return string.Empty;
    }

}
