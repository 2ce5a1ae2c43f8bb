/*
 * Holds one emblem table row: ID, type and sprite name, read through JSONDataStruct. A null node
 * leaves the defaults, and the type integer is cast unchecked to eEmblemDataType.
 */
using SimpleJSON;

public class EmblemTemplateData
{
    public int              TemplateID;
    public eEmblemDataType  DataType;
    public string           SpriteName = string.Empty;

    public EmblemTemplateData(JSONNode dataNode)
    {
        if (dataNode == null)
            return;

        TemplateID = JSONDataStruct.GetDataInt(dataNode, eEmblemTemplateProperty.EMBLEM_ID);
        DataType = (eEmblemDataType)JSONDataStruct.GetDataInt(dataNode, eEmblemTemplateProperty.DATA_TYPE);
        SpriteName = JSONDataStruct.GetDataString(dataNode, eEmblemTemplateProperty.ICON_NAME);
    }
}
