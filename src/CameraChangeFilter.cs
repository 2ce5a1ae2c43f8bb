/*
 * Camera action whose start, per-frame update, Start and Update bodies are all empty.
 */
using UnityEngine;

public class CameraChangeFilter : CameraAction
{


	public CameraChangeFilter()
		: base()
	{
	}

	/// 카메라 액션 시작시 호출

	protected override void Action()
	{
	}

	public override void UpdateAction()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
