/*
 * Stretches, rotates and places a line sprite so that it spans two world points, and shows or
 * hides it on request.
 */
using UnityEngine;

public class Troop_Enhance_HexaSet_LineControl : MonoBehaviour
{
	[SerializeField]
	UISprite m_LineSprite;
	[SerializeField]
	UISprite m_BackSprite;

	/// <summary>
	/// Divides local scale by world scale so world scale becomes 1 on every axis, and returns the
	/// old world x scale inverted; a world x scale of 0.5 returns 2. If any axis is 0, nothing
	/// changes and 1 is returned.
	/// </summary>
	float ToDefaultScale()
	{
		Vector3 vLossyScalr = transform.lossyScale;
		if (vLossyScalr.x == 0 || vLossyScalr.y == 0 || vLossyScalr.z == 0)
			return 1;

		Vector3 vReverseScale = new Vector3(1 / vLossyScalr.x, 1 / vLossyScalr.y, 1 / vLossyScalr.z);
		transform.localScale = new Vector3(transform.localScale.x * vReverseScale.x, transform.localScale.y * vReverseScale.y, transform.localScale.z * vReverseScale.z);

		return vReverseScale.x;
	}

	/// <summary>
	/// 라인 비율 : 
	/// </summary>
	/// <param name="worldStart">Start.</param>
	/// <param name="worldEnd">End.</param>
	public void SetLine(Vector3 worldStart, Vector3 worldEnd, bool enabled = false)
	{
		if (m_LineSprite == null)
			return;

		float removeScale = ToDefaultScale();

		int spriteOriWidth = m_LineSprite.width;
		float lineLength = (worldEnd - worldStart).magnitude * removeScale;
		float scaleRate = lineLength / spriteOriWidth;

		bool isInvert = worldEnd.y - worldStart.y > 0 ? false : true;
		float angle = Vector3.Angle(Vector3.right, worldEnd - worldStart);
		if(isInvert == true)
		{
			angle *= -1;
		}
		transform.localScale = new Vector3(transform.localScale.x * scaleRate / removeScale, transform.localScale.y/removeScale, transform.localScale.z/removeScale);
		transform.Rotate(Vector3.forward, angle);
		transform.position = worldStart;

		m_LineSprite.gameObject.SetActive(enabled);
	}

	public void SetLineActive(bool enabled)
	{
		if (m_LineSprite != null)
			m_LineSprite.gameObject.SetActive(enabled);
	}
}
