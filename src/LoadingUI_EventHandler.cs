/*
 * Controls the loading screen. Showing it resets the progress fill, loads a randomly numbered
 * background material, and turns the loading camera on. Hiding it turns the camera off and resets
 * the fill.
 */
using UnityEngine;
public class LoadingUI_EventHandler : CacheObject
{
	public const string		BundleName = "ui_data";
	public const string		PrefabName = "LoadingUI";
	
	private const string	strTextureName = "Ui_Etc_Loading_Img_";
	
	#region Variables (Unity Control)
	[SerializeField]	GameObject	m_CameraObject;

	[SerializeField]	private UILabel				m_labelDesc;
	[SerializeField]	private UIBasicSprite		m_textureGraph;
	[SerializeField]	private UITexture			m_Texture;
	Material											m_TextureMaterial;
	/// <summary>
	/// Number of background variants. Random.Range with ints excludes the upper bound, so the
	/// default of 8 gives indices 0 to 7.
	/// </summary>
	[SerializeField]	int									m_LoadingTypeNum = 8;
	#endregion Variables (Unity Control)

	public	UIBasicSprite LOADING_GRAPH
	{
		get { return m_textureGraph; }
	}

	public	UILabel LOADING_DESC
	{
		get { return m_labelDesc; }
	}

	public	void	TurnOffCamera()
	{
		if(m_CameraObject != null)
		{
			m_CameraObject.SetActive(false);
		}
	}

	public	void	ShowLoadingUI()
	{
		SetProgressValue(0f);
	
		int		iRandom = Random.Range(0, m_LoadingTypeNum);
		
		// name = 파일 네임 + 난수 값을 리소스 매니저가 로드. LoadMaterial()
		if( m_Texture != null )
		{
			// The texture only gets a new material when it is assigned, and a failed load is
			// passed on unchanged.
			m_Texture.material = LoadMaterial( iRandom );
		}
		
		if(m_CameraObject != null)
		{
			m_CameraObject.SetActive(true);
		}
	}

	public	void	HideLoadingUI()
	{
		TurnOffCamera();
		SetProgressValue(0f);
	}

	Material		LoadMaterial( int num )
	{
		// Index 3 gives the name "Ui_Etc_Loading_Img_3".
		string		name = StringUtils.Append( strTextureName, num.ToString() );
		
		Material		retValue = DataLoader.Load< Material >( name );
		return retValue;
	}

	
	
	/// <summary>
	/// Writes the value straight to the graph's fillAmount, and does nothing when no graph is
	/// assigned.
	/// </summary>
	public	void	SetProgressValue( float	fProgressValue = 0f )
	{
		if( m_textureGraph != null )
		{
			m_textureGraph.fillAmount = fProgressValue;
		}
	}
}
