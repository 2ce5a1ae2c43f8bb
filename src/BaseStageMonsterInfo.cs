/*
 * Serves as a base for stage info popups that hold a stage template. Assigning STAGE_TEMPLATE
 * stores it and calls the virtual Refresh, so subclasses redraw from the new template. The class
 * also provides a coroutine that loads a texture from an episode's asset bundle into a UITexture.
 * A helper fills a scroll grid with monster items built from a list of monster IDs and a matching
 * list of levels, passing the current template to each item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-------------------------------------------------------------------------------------------------
//! @remarks	이벤트 팝업 + 월드맵 팝업 
//-------------------------------------------------------------------------------------------------
public class BaseStageMonsterInfo : CacheObject 
{
    //--------------------------------------------------------------------------
    protected StageBaseTemplateData m_StageTemplate = null;

    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get
        {
            return m_StageTemplate;
        }
        set
        {
            m_StageTemplate = value;
            // Refresh runs after the field is stored, so overrides read the new template.
            // Assigning the same template again still triggers a refresh.
            Refresh();
        }
    }

    protected virtual void Refresh()
    {
    }


    /// <summary>
    /// Runs as a coroutine and must be started with StartCoroutine. It polls the load once per end
    /// of frame until done, assigns the texture only when one was found, and unloads the bundle
    /// whether or not a texture came back.
    /// </summary>
    protected IEnumerator LoadTexture(string _imagename, string episodeName, UITexture uiTexture)
    {
        if (uiTexture == null)
            yield break;

        string assetbundleName = BaseManager<StageTemplateManager>.Instance.GetEpisodeAssetBundleName(episodeName);

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(assetbundleName, _imagename, typeof(Texture));
        // When no load operation is returned, the coroutine waits one frame and ends without
        // touching the texture.
        if (operation == null)
        {
            yield return null;
        }
        else
        {
            while (!operation.IsDone())                                                        // 로딩이 끝날때까지 대기
                yield return new WaitForEndOfFrame();

            Texture texture = operation.GetAsset<Texture>();
            if (texture != null)
            {
                uiTexture.mainTexture = texture;
            }
            AssetBundleManager.UnloadAssetBundle(assetbundleName);
        }
        yield return null;
    }

    /// <summary>
    /// 몬스터 그리드 아이템 생성
    /// </summary>
    /// <param name="listID"></param>
    protected void _AddMonsterGridItem(List<int> listID, List<int> listLv, ScrollGridView grid, GameObject mosterGridItem, float scale = 1.0f)
    {
        if (listID == null || grid == null || mosterGridItem == null)
            return;

        for (int i = 0; i < listID.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, mosterGridItem);
            if (obj == null)
                continue;

            obj.transform.localScale = Vector3.one * scale;

            // Items whose prefab lacks this handler are still added to the grid as plain objects,
            // without data.
            WorldMap_StageInfo_MonsterGridItem_EventHandler gridItem = obj.GetComponent<WorldMap_StageInfo_MonsterGridItem_EventHandler>();
            if (gridItem == null)
            {
                grid.PushBack(obj);
                continue;
            }

            // Levels pair with IDs by index, and missing levels fall back to 0. For example, with
            // 3 IDs and 2 levels, the third item is refreshed with level 0.
            if (listLv.Count >= (i + 1))
                gridItem.Refresh(listID[i], m_StageTemplate, listLv[i]);
            else
                gridItem.Refresh(listID[i], m_StageTemplate, 0);

            grid.PushBack(gridItem);
        }
    }
    //--------------------------------------------------------------------------
}
