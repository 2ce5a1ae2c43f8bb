/*
 * Holds one package entry's icon name, name string key and package key, filled by parse from a
 * node's ICON, NAME and KEY fields.
 */
using SimpleJSON;

public class OwnPackageBaseData
{
	public OwnPackageBaseData()	{}
	public	string	strIconName;
	public	string	strPackageName;
	public	string	strKey;

	public void	parse( JSONNode nodaData )
	{
		strIconName = JSONDataStruct.GetDataString( nodaData, "ICON" 		);
		strPackageName	= JSONDataStruct.GetDataString( nodaData, "NAME" 	);	
		strKey	= JSONDataStruct.GetDataString( nodaData, "KEY" 	);			
	}
}
