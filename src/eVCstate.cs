/// <summary>
/// Startup states running from app start through server XML loading to asset download or its
/// failure.
/// </summary>
public enum eVCstate
{
	APP_STARTED,
	TRY_LOAD_SERVER_XML,
	FAIL_LOAD_SERVER_XML,
	FINISH_LOAD_SERVER_XML,
	ASSET_DOWNLOADING,
	ASSET_DOWN_FAILED
}
