/*
 * Instantiates m_GameObjectPrefab as a child of this object, after first destroying any children
 * named as its clone, and ends the step at once. At end it can destroy the objects saved in the
 * movie's listCreated, either immediately or after m_fDelayTime seconds, and it can add the new
 * object to that list. The list belongs to the Movie, so separate steps share it.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CREATE_PREFAB")]
public class MovieAction_CREATE_PREFAB : MovieAction_Base
{
	public GameObject m_GameObjectPrefab;

	[Tooltip("체크시 만든 프리펩 저장")]
	public bool m_bSavedPrefab;

	[Tooltip("체크시 만들어놨던 프리펩 삭제")]
	public bool m_bDeletedPrevPrefab;

	[Tooltip("0이 아니면 시간만큼 대기 후 만들어놨던 프리펩 삭제(BDeletedprefPrefab 체크되있어야함.) *이때 물려논 m_GameObjectPrefab은 지워지지 않는다")]
	public float m_fDelayTime;

	private GameObject createdObject;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayCreatePrefab();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		// Immediate deletion runs before the new object is saved, so the new object is never
		// destroyed here.
		if (this.m_fDelayTime == 0f && this.m_bDeletedPrevPrefab && this.m_CurMovie.listCreated != null)
		{
			for (int i = 0; i < this.m_CurMovie.listCreated.Count; i++)
			{
				if (!(this.m_CurMovie.listCreated[i] == null))
				{
					UnityEngine.Object.Destroy(this.m_CurMovie.listCreated[i]);
				}
			}
			this.m_CurMovie.listCreated.Clear();
		}
		if (this.m_bSavedPrefab && this.m_CurMovie.listCreated != null)
		{
			this.m_CurMovie.listCreated.Add(this.createdObject);
		}
		// A nonzero delay defers the deletion to DeleteDelayTime, which skips the new object.
		if (this.m_fDelayTime != 0f)
		{
			base.StartCoroutine(this.DeleteDelayTime(this.createdObject));
		}
		base.EndMovieAction();
	}

	private IEnumerator DeleteDelayTime(GameObject _ExceptionObject)
	{
		if (this.m_bDeletedPrevPrefab)
		{
			// With m_fDelayTime 2, the earlier objects are destroyed 2 s after the step ends.
			// Their entries stay in the list and later compare equal to null.
			yield return new WaitForSeconds(this.m_fDelayTime);
			if (this.m_CurMovie.listCreated != null)
			{
				for (int i = 0; i < this.m_CurMovie.listCreated.Count; i++)
				{
					if (this.m_CurMovie.listCreated[i] == null)
					{
						continue;
					}
					if (this.m_CurMovie.listCreated[i] == this.createdObject)
					{
						continue;
					}
					UnityEngine.Object.Destroy(this.m_CurMovie.listCreated[i]);
				}
			}
		}
		yield break;
	}

	[ContextMenu("Play CreatePrefab")]
	public void PlayCreatePrefab()
	{
		if (this.m_GameObjectPrefab == null)
		{
			return;
		}
		// Clones are named as the prefab name plus "(Clone)", e.g. "Box" becomes "Box(Clone)".
		// Removing them first stops repeated runs from stacking copies.
		this.DestroyChildSameName(base.transform, StringUtils.Append(new string[]
		{
			this.m_GameObjectPrefab.name,
			"(Clone)"
		}));
		this.createdObject = NGUITools.AddChild(base.gameObject, this.m_GameObjectPrefab);
		this.EndMovieAction();
	}

	public void DestroyChildSameName(Transform t, string name)
	{
		// In play mode Destroy is deferred, so each match is first detached to remove it from the
		// hierarchy at once. In edit mode DestroyImmediate is needed.
		bool isPlaying = Application.isPlaying;
		Transform[] componentsInChildren = t.GetComponentsInChildren<Transform>();
		int i = 0;
		while (i < componentsInChildren.Length)
		{
			if (isPlaying)
			{
				if (componentsInChildren[i].name.Equals(name))
				{
					componentsInChildren[i].parent = null;
					UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
				}
			}
			else if (componentsInChildren[i].name.Equals(name))
			{
				UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
			}
			i++;
		}
	}

	private void OnDestroy()
	{
		// Destroying this component also destroys the object it created.
		if (this.createdObject != null)
		{
			UnityEngine.Object.Destroy(this.createdObject);
		}
		this.createdObject = null;
	}
}
