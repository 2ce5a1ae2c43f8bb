/*
 * Shows the OK button and makes its sprite fully opaque. When no sprite is assigned, it takes the
 * button's own sprite. That sprite name then becomes the button's normal sprite.
 */
using UnityEngine;

public class ForceActiveOn : MonoBehaviour
{
	[SerializeField]
	private GameObject m_OKButton;

	[SerializeField]
	private UISprite m_sprite;
	
	public void ForceActiveOKButton()
	{
		if (m_OKButton != null)
		{
			m_OKButton.SetActive (true);
			if (m_sprite == null) 
			{
				m_sprite = m_OKButton.GetComponent<UISprite> ();
			}

			if (m_sprite != null) 
			{
				Color color = m_sprite.color;
				color.a = 1f;
				m_sprite.color = color;
				UIButton button = m_OKButton.GetComponent<UIButton>();
				if (button != null)
				{
					button.normalSprite = m_sprite.spriteName;
				}
			}
		}
	}
}
