using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ui 게이트 키퍼
/// 다억개의 ui와 버튼들때문에 어느것을 잠궈줄지도 확실하지 않을때 해당 모든 컨텍스트상의 버튼 입력을 막아줍니다.
/// </summary>
public static class UIGateKeeper
{
	#region Property
    static private string UI_LOADING_KEY = "UI_LOADING_KEY";

    /// <summary>
    /// Per-target NGUI camera locks. Each entry keeps the receiver masks it overwrote so that Open
    /// can put them back.
    /// </summary>
    static private Dictionary<object, SpecificCloseData> m_dic_SpecificCloser = new Dictionary<object, SpecificCloseData>();
	static private Dictionary<object, SpecificCloseData> SPECIFIC_CLOSED
	{
		get
		{
			if (m_dic_SpecificCloser == null)
				m_dic_SpecificCloser = new Dictionary<object, SpecificCloseData>();

			return m_dic_SpecificCloser;
		}
	}

	//<!-- SpecificCloser
	private class SpecificCloseData
	{
		public bool IsDefinedType;

		public MonoBehaviour CachedMono;
		public GameObject CachedObject;

		public List<UICamera> CachedCamera;
		public List<LayerMask> CachedReceiverMask;

		/// <summary>
		/// A null target leaves IsDefinedType false and the lists null. Callers must reject such an
		/// entry before they call Open or Close.
		/// </summary>
		public SpecificCloseData(MonoBehaviour monoScript)
		{
			if (monoScript == null)
				return;

			IsDefinedType = true;

			CachedMono = monoScript;
			CachedCamera = new List<UICamera>();
			CachedReceiverMask = new List<LayerMask>();
		}
		public SpecificCloseData(GameObject gameObject)
		{
			if (gameObject == null)
				return;

			IsDefinedType = true;

			CachedObject = gameObject;
			CachedCamera = new List<UICamera>();
			CachedReceiverMask = new List<LayerMask>();
		}

		/// <summary>
		/// Masks are restored by index, so CachedCamera and CachedReceiverMask must stay the same
		/// length and in the same order.
		/// </summary>
		public void Open()
		{
			for (int i = 0; i < CachedCamera.Count; i++)
				CachedCamera[i].eventReceiverMask = CachedReceiverMask[i];
		}

		public void Close()
		{
			UICamera[] cameras = null;

			if (!IsDefinedType)
				return;

			if (CachedMono != null)
				cameras = CachedMono.GetComponentsInChildren<UICamera>();
			else if (CachedObject != null)
				cameras = CachedObject.GetComponentsInChildren<UICamera>();

			if (cameras == null)
				return;

			for (int i = 0; i < cameras.Length; i++)
			{
				// The original mask is saved before it is cleared to 0. A mask of 0 stops the
				// camera from taking any events.
				CachedCamera.Add(cameras[i]);
				CachedReceiverMask.Add(cameras[i].eventReceiverMask);

				cameras[i].eventReceiverMask = 0;
			}
		}
	}
	//-->

	//<!-- FixedCloser
	static public bool CloseUICamera(MonoBehaviour monoScript)
	{
		// A target that is already closed is not closed again. A second close would save the
		// cleared masks and lose the originals.
		if (!SPECIFIC_CLOSED.ContainsKey(monoScript))
		{
			SpecificCloseData monoClose = new SpecificCloseData(monoScript);
			if (!monoClose.IsDefinedType)
				return false;

			SPECIFIC_CLOSED.Add(monoScript, monoClose);
			monoClose.Close();

			return true;
		}

		return false;
	}
	static public bool CloseUICamera(GameObject gameObj)
	{
		if (!SPECIFIC_CLOSED.ContainsKey(gameObj))
		{
			SpecificCloseData monoClose = new SpecificCloseData(gameObj);
			if (!monoClose.IsDefinedType)
				return false;

			SPECIFIC_CLOSED.Add(gameObj, monoClose);
		    monoClose.Close();

			return true;
		}

		return false;
	}

	static public bool OpenUICamera(MonoBehaviour monoScript)
	{
		SpecificCloseData findedMonoClose = null;
		if (!SPECIFIC_CLOSED.TryGetValue(monoScript, out findedMonoClose))
			return false;

		findedMonoClose.Open();

		SPECIFIC_CLOSED.Remove(monoScript);
		return true;
	}
	static public bool OpenUICamera(GameObject gameObj)
	{
		SpecificCloseData findedMonoClose = null;
		if (!SPECIFIC_CLOSED.TryGetValue(gameObj, out findedMonoClose))
			return false;

		findedMonoClose.Open();

		SPECIFIC_CLOSED.Remove(gameObj);
		return true;
	}
	//-->
	static public List<object>	LIST_CLOSER = new List<object>();

	static public bool	IsClosed
	{
		get
        {
			if (LIST_CLOSER == null || LIST_CLOSER.Count <= 0)
				return false;

			return true;
        }
	}

	/// <summary>
	/// Drops every closer at once, including the ones registered by other callers.
	/// </summary>
	static public void	ForceOpen()
	{
		LIST_CLOSER.Clear();
		// 실제 입력을 열어준다
		UIManager.LockInput(false);
	}
	#endregion
	#region Open/Close
	// 게이트를 닫아 해당 열기 전까지 버튼 이벤트를 받지못하게 처리한다.
	// 여러 명의 타겟이 잠글 수 있으니, 각각 인자를 넘길 필요가 있다.
	static public	bool	Close(object target)
	{	
		if( LIST_CLOSER.Contains(target) == false ){
			LIST_CLOSER.Add(target);
			// LockInput(true) runs only when the target is new, so a duplicate Close adds no extra
			// lock.
			UIManager.LockInput(true);
			return true;
		}
		return false;
	}
    /// <summary>
    /// 카메라만 꺼버리고 싶은 경우 이것을 사용하자.
    /// NGUI는 자동으로 input 체크를 할 필요가 없다는 장점이 있다.
    /// </summary>
    static public	void	UICameraClose()
    {
        UIManager.LockUICamera(true);
    }
    /// <summary>
    /// 카메라만 키고싶은 경우 이것을 사용하자.
    /// NGUI는 자동으로 input 체크를 할 필요가 없다는 장점이 있다.
    /// </summary>
    static public	void	UICameraOpen()
	{
        UIManager.LockUICamera(false);
    }

    // 다 보냈으니 다시 처리할수 있도록 게이트의 문을 열어준다.
	// 여러 명의 타겟이 잠글 수 있으니, 각각 인자를 넘길 필요가 있다.
	static public	bool	Open(object target)
	{	
		if( LIST_CLOSER.Contains(target) == true ){
			LIST_CLOSER.Remove(target);
			// Input is unlocked only when the last closer is removed. Example: if A and B are
			// closed and A opens, input stays locked.
			if( LIST_CLOSER.Count == 0 )
				UIManager.LockInput(false);
			return true;
		}
		return false;
	}
	
	static public bool SuperClose()
	{
		// The UIManager instance acts as a shared closer key. SuperClose is undone only by
		// SuperOpen or a full clear.
		return Close(BaseManager<UIManager>.Instance);
	}
	
	static public bool SuperOpen()
	{
		return Open(BaseManager<UIManager>.Instance);
	}

	static public	void	Clear()
	{
		LIST_CLOSER.Clear();
		UIManager.LockInput(false);
	}

    /// <summary>
    /// 로딩ui의 클릭을 잠궈주는 함수입니다. loading은 기본키를 사용합니다.
    /// </summary>
    /// <param name="loadingUI"></param>
    /// <returns></returns>
    static public bool UI_LoadingClose(eUIName loadingUI)
    {
        // The enum value is boxed and used as the key. List.Contains compares with Equals, so the
        // same eUIName opens it again.
        return Close(loadingUI);
    }

    /// <summary>
    /// 로딩ui의 클릭을 잠금해제 해주는 함수입니다. loading은 기본키를 사용합니다.
    /// </summary>
    /// <param name="loadingUI"></param>
    /// <returns></returns>
    static public bool UI_LoadingOpen(eUIName loadingUI)
    {
        return Open(loadingUI);
    }
	#endregion

}
