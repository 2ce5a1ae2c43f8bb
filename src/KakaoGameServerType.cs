/// <summary>Which game platform server SydeRexBase sends to (the ServerType key of its settings).</summary>
public enum KakaoGameServerType
{
	Alpha,
	Sandbox,
	QA,
	Real,
}
