/*
 * Lets a board carry extra prefab instances as children. Each PREFAB_OBJECT request instantiates
 * the passed GameObject under SelfObject and records the copy. Init destroys every recorded copy
 * and empties the list, so the board then holds no added prefabs.
 */
using UnityEngine;
using System.Collections.Generic;


public class CustomTextBoard : BaseBoard
{
    private List<GameObject> m_listAddPrefabObject = new List<GameObject>();

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_CUSTOM_TEXT;
    }

    public override void Init()
    {
        base.Init();

        for(int i=0; i<m_listAddPrefabObject.Count; ++i)
        {
            GameObject PrefabObject = m_listAddPrefabObject[i];
            // Unity objects that were destroyed elsewhere compare equal to null, so such entries
            // are skipped.
            if (PrefabObject != null)
            {
                NGUITools.Destroy(PrefabObject);
            }
        }

        m_listAddPrefabObject.Clear();
    }

    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        base.SetData(boardDataType, stSetData);

        switch (boardDataType)
        {
            
            // This request does nothing beyond the base SetData call.
            case eBoardDataType.E_BOARD_DATA_SET_CUSTOM_PREFAB_NAME:
                {
                    break;
                }
            
            case eBoardDataType.E_BOARD_DATA_SET_CUSTOM_PREFAB_OBJECT:
                {
                    // Temp_Object1 must hold a GameObject. Null or any other type is ignored and
                    // nothing is added.
                    GameObject PrefabObject = stSetData.Temp_Object1 as GameObject;
                    if (PrefabObject != null)
                    {
                        GameObject AddPrefab = NGUITools.AddChild(SelfObject, PrefabObject);
                        if (AddPrefab != null)
                        {
                            m_listAddPrefabObject.Add(AddPrefab);
                        }
                    }
                    break;
                }
        }
    }
}
