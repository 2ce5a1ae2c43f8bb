using UnityEngine;

/// <summary>
/// A decal laid on the ground for a character (a summon circle or a trap's range), made by a
/// CharacterDecalGroup. Alpha tints its renderers through "_TintColor"; the decal shows its
/// renderers only while enabled. Each blend slot keeps the coroutine that drives one of its fades
/// (0: its lifetime, 1: a fade), so that it can be followed or stopped.
/// </summary>
public class CharacterDecal : MonoBehaviour
{
	public class Blend
	{
		public Coroutine RegHandle;
	}

	public Blend[] blends = new Blend[] { new Blend(), new Blend() };

	private Renderer[] m_Renderers = null;
	private MaterialPropertyBlock m_PropertyBlock = null;
	private float m_fAlpha = 1f;

	public float Alpha
	{
		get { return m_fAlpha; }
		set
		{
			m_fAlpha = Mathf.Clamp01(value);

			int nTintColorID = HavanaGlobal.GetShaderPropertyID("_TintColor");
			Color color = Color.white;
			color.a = m_fAlpha;

			if (m_PropertyBlock == null)
				m_PropertyBlock = new MaterialPropertyBlock();
			m_PropertyBlock.SetColor(nTintColorID, color);

			Renderer[] renderers = GetRenderers();
			for (int i = 0; i < renderers.Length; ++i)
			{
				if (renderers[i] != null)
					renderers[i].SetPropertyBlock(m_PropertyBlock);
			}
		}
	}

	Renderer[] GetRenderers()
	{
		if (m_Renderers == null)
			m_Renderers = GetComponentsInChildren<Renderer>(true);
		return m_Renderers;
	}

	void OnEnable()
	{
		ShowRenderers(true);
	}

	void OnDisable()
	{
		ShowRenderers(false);
	}

	void ShowRenderers(bool bShow)
	{
		Renderer[] renderers = GetRenderers();
		for (int i = 0; i < renderers.Length; ++i)
		{
			if (renderers[i] != null)
				renderers[i].enabled = bShow;
		}
	}
}
