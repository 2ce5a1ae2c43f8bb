using UnityEngine;

// Token: 0x02000245 RID: 581
public class HaObjectPrimaryKey : MonoBehaviour
{
	// Token: 0x170000B8 RID: 184
	// (get) Token: 0x0600151F RID: 5407 RVA: 0x000BB451 File Offset: 0x000B9651
	// (set) Token: 0x06001520 RID: 5408 RVA: 0x000BB459 File Offset: 0x000B9659
	public string PRIMARY_KEY
	{
		// Holds a key set in the inspector or at runtime; it defaults to an empty string rather
		// than null.
		get
		{
			return this.m_Primary_Key;
		}
		set
		{
			this.m_Primary_Key = value;
		}
	}

	// Token: 0x040015BF RID: 5567
	[SerializeField]
	private string m_Primary_Key = string.Empty;
}
