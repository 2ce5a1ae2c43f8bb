/*
 * Loads OWN_PACKAGE_DATA into lists of OwnPackageBaseData grouped by top-level key; Init registers
 * _LoadFileToJson as the loader, and GetOwnPackageBaseDataList reads the result.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class OwnPackageDataManager : BaseManager<OwnPackageDataManager>
{
	Dictionary<string, List<OwnPackageBaseData>> m_dicOwnPackageData = new Dictionary<string, List<OwnPackageBaseData>>();
	
	#region SOD_Callback Regions
	override public void		Init()			{ LoadDataFile( "OWN_PACKAGE_DATA", _LoadFileToJson, eLoadDataPriority.NORMAL); 									}
	#endregion
	private	void		_LoadFileToJson( JSONNode root )	
	{
		// Cleared first so a reload replaces earlier contents instead of adding to them.
		m_dicOwnPackageData.Clear();
		JSONObject jsonObj = root as JSONObject;
		if ( jsonObj == null )
			return;
		
		foreach( var KV in jsonObj )
		{
			if ( KV.Value == null )
				continue;
				
			List<OwnPackageBaseData>	val = null;
			// An existing list for the key is reused, so new entries are appended to it.
			if(		m_dicOwnPackageData.ContainsKey(KV.Key)	)	{	val = m_dicOwnPackageData[KV.Key];	}
			else												{	val = new List<OwnPackageBaseData>();}			

			
			JSONArray jsonArr = KV.Value as JSONArray;
			foreach ( JSONNode listItemValData in jsonArr )
			{
				if ( listItemValData == null )
					continue;
				
				OwnPackageBaseData obj = new OwnPackageBaseData();
				obj.parse( listItemValData );
				val.Add( obj );
			}
			m_dicOwnPackageData[KV.Key] = val;
		}
	}

	public	List<OwnPackageBaseData>	GetOwnPackageBaseDataList( string strKey )
	{
		if ( m_dicOwnPackageData.ContainsKey( strKey ) == false )
			return null;

		// Returns the stored list itself, so changes made by the caller alter the cached data; a
		// missing key gives null.
		return m_dicOwnPackageData[strKey];
	}
}
