/*
 * Shows one banner texture and opens its stored URL in the publisher web view when clicked.
 */
using UnityEngine;

public class UI_BannerHandler : CacheObject
{
    [SerializeField]
    private UITexture m_Texture;

    private string connectURL = string.Empty;

	public void SetBanner(Texture bannerTex, string url)
    {
        if (m_Texture != null)
        {
            m_Texture.mainTexture = bannerTex;
        }
        // The URL is stored even when no texture widget is assigned, so clicking still opens the
        // link.
        connectURL = url;
    }

    public void SetEnable(bool enable)
    {
        this.SelfObject.SetActive(enable);
    }

    public void OnClickBanner()
    {
        BaseManager<PublisherManager>.Instance.ShowWebView(connectURL);
    }
}
