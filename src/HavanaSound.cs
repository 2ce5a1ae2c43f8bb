/*
 * Manages sound for a singleton manager. Dynamic sound group prefabs are loaded from one asset
 * bundle, instantiated once, and reference-counted by group name in m_DicSoundGroup, so each
 * LoadSoundGroup is paired with an UnloadSoundGroup that destroys the object when the count
 * reaches zero. LoadSoundBundle and UnloadSoundBundle keep a separate counter that loads the
 * bundle on the first call and unloads it when the count is 1. Playback goes through MasterAudio
 * static calls: by group name, by a key looked up in a name table, or by group and variation name,
 * which returns a pooled HavanaSoundController.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;


public class HavanaSound : BaseManager<HavanaSound>
{
	private	const string	m_TemplateJSON	 			= "SOUND_TEMPLATE";

	/// <summary>
	/// Despite its name this is a counter: the number of LoadSoundBundle calls not yet matched by
	/// UnloadSoundBundle.
	/// </summary>
	private		int		isBundleLoaded = 0;


	/// <summary>
	/// Maps a key to a group name for PlaySoundByKey and is read through DIC_KEY, which recreates
	/// it if null.
	/// </summary>
	private Dictionary<string, string> m_dic_Key_Name = new Dictionary<string, string>();
	
	private DarkTonic.MasterAudio.MasterAudio MasterAudio
	{
		get { return DarkTonic.MasterAudio.MasterAudio.Instance; }
	}

	public const string	UI_SoundGroupName				= "UI_Sound";

	public const string Social_Motion_SoundGroupName	= "SocialMotion_Sound";

	private	string	strSoundBundleName					= "effect_sound_data";


	/// <summary>
	/// Reference count and instantiated group object for one loaded sound group.
	/// </summary>
	private class SoundGroupCaller
	{
		public int					CallerCount;
		public GameObject	GroupObj;
	}

	private Dictionary<string, SoundGroupCaller> m_DicSoundGroup = new Dictionary<string, SoundGroupCaller>();

	/// <summary>
	/// Only the call made at a count of 0 loads the bundle. For example, two loads followed by two
	/// unloads load it once, and the second unload (made at count 1) unloads it.
	/// </summary>
	public void LoadSoundBundle()
	{
		if(isBundleLoaded == 0)
		{
			AssetBundleManager.LoadAssetBundle(strSoundBundleName, false);
		}
		isBundleLoaded++;
	}

	public void UnloadSoundBundle()
	{
		if(isBundleLoaded == 1)
		{
			AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
		}
		isBundleLoaded--;
	}

	/// <summary>
	/// Coroutine for a batch. Groups already present only get their count raised, and the rest
	/// become prefab names "Pf_DSGroup_" plus the group name, requested together in one async list
	/// load.
	/// </summary>
	public IEnumerator LoadSoundGroup(List<string> listGroupName)
	{
		List<string> listTemp = new List<string>();

		for(int i = 0; i < listGroupName.Count; i++)
		{
			string strTemp = listGroupName[i];
			if(m_DicSoundGroup.ContainsKey(strTemp) == true)
			{
				m_DicSoundGroup[strTemp].CallerCount++;
			}
			else
			{
				string strPrefabName = StringUtils.Append("Pf_DSGroup_", strTemp);
				listTemp.Add(strPrefabName);
			}
		}


		// Nothing new is needed, so the coroutine ends with no bundle request and no unload.
		if(listTemp.Count == 0)
		{
			yield break;
		}
	
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetListAsync(strSoundBundleName, listTemp, typeof(GameObject));
		yield return operation;
		
		for(int i = 0; i < listTemp.Count; i++)
		{
			string strPrefabName = listTemp[i];
			// Strips the prefix to recover the group name; for example, "Pf_DSGroup_Boss" gives
			// "Boss".
			string strGroupName = strPrefabName.Substring("Pf_DSGroup_".Length);
			// Entries are checked and stored by plain group name, as in the single-group overload
			// and UnloadSoundGroup.
			if(m_DicSoundGroup.ContainsKey(strGroupName) == true) // operaion 이후 체크 한번 더
			{
				m_DicSoundGroup[strGroupName].CallerCount++;
			}
			else
			{
				// A missing asset or failed instantiation is skipped without creating an entry, so
				// that group gets no count.
				GameObject goTemp = operation.GetAssetListData<GameObject>(strPrefabName);
				if(null == goTemp)
				{
					continue;
				}
				goTemp = GameObject.Instantiate(goTemp) as GameObject;
				if(null == goTemp)
				{
					continue;
				}
				
				SoundGroupCaller kSoundGroup		= new SoundGroupCaller();
				kSoundGroup.CallerCount				= 1;
				kSoundGroup.GroupObj					= goTemp;
				m_DicSoundGroup[strGroupName]	= kSoundGroup;
			}
		}

		// The bundle is released once the whole batch has been processed.
		AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
	}


	/// <summary>
	/// Single-group version. If the group already exists, only its count is raised and the bundle
	/// is not touched.
	/// </summary>
	public IEnumerator LoadSoundGroup(string groupName)
	{
		if (m_DicSoundGroup.ContainsKey(groupName) == true)
		{
			m_DicSoundGroup[groupName].CallerCount++;

			yield break;
		} // hack -> async 에서 중간에 다른 곳에서 생성하고 들어오면 또 호출될수있음, 또 호출 되지 않도록 수정함

		string prefabName = StringUtils.Append("Pf_DSGroup_", groupName);
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(strSoundBundleName, prefabName, typeof(GameObject));
		// A null operation releases the bundle and ends without adding an entry.
		if (operation == null)
		{
			AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
		
			yield break;
		}
				
		yield return operation;

		// Checked again after the yield because another coroutine may have created the group while
		// this one waited. In that case only the count is raised and the loaded asset is not
		// instantiated.
		if (m_DicSoundGroup.ContainsKey(groupName) == false) // operaion 이후 체크 한번 더
		{
			GameObject goTemp = operation.GetAsset<GameObject>();
			if (null == goTemp)
			{
				AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
				yield break;
			}
			
			goTemp = GameObject.Instantiate(goTemp) as GameObject;
			if (null == goTemp)
			{
				AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
				
				yield break;
			}
			
			SoundGroupCaller kSoundGroup = new SoundGroupCaller();
			kSoundGroup.CallerCount = 1;
			kSoundGroup.GroupObj = goTemp;
			
			m_DicSoundGroup[groupName] = kSoundGroup;
		}
		else
		{
			// 중복으로 들어올 경우 그냥 카운트만 올린다.
			m_DicSoundGroup[groupName].CallerCount++;
		}
		
		AssetBundleManager.UnloadAssetBundle(strSoundBundleName);
	}

	/// <summary>
	/// Returns false for an unknown group. Otherwise it lowers the count and returns true; at zero
	/// or below, it destroys the group object immediately and removes the entry first.
	/// </summary>
	public bool UnloadSoundGroup(string groupName)
	{
		if(null == m_DicSoundGroup)
		{
			return false;
		}

		if (m_DicSoundGroup.ContainsKey(groupName) == false)
		{
			return false;
		}
		
		m_DicSoundGroup[groupName].CallerCount--;
		if (m_DicSoundGroup[groupName].CallerCount <= 0)
		{
			if (m_DicSoundGroup[groupName].GroupObj != null)
			{
				GameObject.DestroyImmediate(m_DicSoundGroup[groupName].GroupObj);	// 즉시 삭제
			}

			m_DicSoundGroup.Remove(groupName);
		}
		
		return true;
	}

	/// <summary>
	/// Destroys every group object regardless of its count and empties the table, so later
	/// UnloadSoundGroup calls for those names return false.
	/// </summary>
	public void CleanDynamicSoundGroups()
	{
		foreach (KeyValuePair<string, SoundGroupCaller> pair in m_DicSoundGroup)
		{
			GameObject.DestroyImmediate(pair.Value.GroupObj);
		}
		
		m_DicSoundGroup.Clear();
	}

	//2014.08.20 SFX 볼륨 셋팅
	public void SoundVolumeSetting()
	{
		// Leaves volumes unchanged when either the MasterAudio instance or the option manager is
		// absent.
		if(null == DarkTonic.MasterAudio.MasterAudio.Instance)
		{
			return;
		}

		if(null == BaseManager<OptionManager>.Instance)
		{
			return;
		}


		// Every group name MasterAudio currently reports gets the same SFX_VOL value.
		for(int i = 0; i < DarkTonic.MasterAudio.MasterAudio.RuntimeSoundGroupNames.Count; ++i)
		{			
			DarkTonic.MasterAudio.MasterAudio.SetGroupVolume(DarkTonic.MasterAudio.MasterAudio.RuntimeSoundGroupNames[i], BaseManager<OptionManager>.Instance.SFX_VOL);
		}
	}

	private Dictionary<string, string> DIC_KEY
	{
		get
		{
			if( null == m_dic_Key_Name)
			{
				m_dic_Key_Name = new Dictionary<string, string>();
			}

			return m_dic_Key_Name;
		}
	}
	

	/// <summary>
	/// An unknown key plays nothing.
	/// </summary>
	public void PlaySoundByKey( string _key)
	{
		string GroupName = string.Empty;
		if( DIC_KEY.TryGetValue( _key, out GroupName))
		{
			PlaySoundByName( GroupName);
		}
	}
	
	/// <summary>
	/// Plays only when GrabGroup finds the group, as a fire-and-forget sound with volume 1f and
	/// delay 0f.
	/// </summary>
	public void PlaySoundByName(string _name)
	{
		if(DarkTonic.MasterAudio.MasterAudio.GrabGroup(_name, true) != null)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(_name
			                                                     // 아래 부분은 Option 값으로 설정 되어있다.
			                                                     , 1f
			                                                     , null
			                                                     , 0f
			                                                     , null
			                                                     , null);
		}
	}

	public void PlaySoundBySpawningPrefab(GameObject _prefab)
	{

	}
	
	/// <summary>
	/// Returns null for an empty name or when MasterAudio gives no result. Otherwise the variation
	/// that played is wrapped in a pooled controller, which the caller can Stop and then Dispose to
	/// return it to the pool.
	/// </summary>
	public static HavanaSoundController PlaySoundEvent(string strGroupName, string strSoundName)
	{
		if (string.IsNullOrEmpty(strGroupName) == true
		    || string.IsNullOrEmpty(strSoundName) == true)
			return null;

		PlaySoundResult kPlaySoundResult = DarkTonic.MasterAudio.MasterAudio.PlaySound (strGroupName, 1.0f, null, 0.0f, strSoundName);
		if (kPlaySoundResult == null)
			return null;

		return HavanaSoundController.GetNewController (kPlaySoundResult.ActingVariation);
	}
}
