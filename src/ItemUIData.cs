/*
 * Holds display settings for one item entry read from a JSON node: image names as public strings
 * and two colors stored as 0–255 RGB vectors. The constructor fills everything in one pass. If the
 * node is not a JSON object, every field keeps its default, and the key argument is not read. The
 * color properties convert the vectors to Unity Colors on first read and cache them in nullable
 * fields.
 */
using SimpleJSON;
using UnityEngine;

public class ItemUIData
{
    Vector3 V3_FONT_COLOR;
    Vector3 V3_FONT_OUTLINE_COLOR;
    Color? m_FontColor = null;
    Color? m_FontOutColor = null;

    public string BACK_IMAGE = null;
    public string GRADE_OUTLINE = null;
    public string GRADE_OUTLINE_BIG = null;
    public string NAME_BAR_IMAGE = null;
    public string GRADE_ICON = null;
    public string GRADE_ICON_INGAME = null;
    public string BACK_IMAGE_INGAME = null;
    public string GRADE_OUTLINE_INGAME = null;

    public ItemUIData(JSONNode node, string key)
    {
        JSONObject jsonData = node as JSONObject;
        if (jsonData == null)
            return;

        V3_FONT_COLOR = JSONDataStruct.GetDataVector3(node, eItemUIDataType.FONT_COLOR.ToString());
        V3_FONT_OUTLINE_COLOR = JSONDataStruct.GetDataVector3(node, eItemUIDataType.FONT_OUTLINE_COLOR.ToString());
        BACK_IMAGE = JSONDataStruct.GetDataString(node, eItemUIDataType.BACK_IMAGE.ToString());
        GRADE_OUTLINE = JSONDataStruct.GetDataString(node, eItemUIDataType.GRADE_OUTLINE.ToString());
        GRADE_OUTLINE_BIG = JSONDataStruct.GetDataString(node, eItemUIDataType.GRADE_OUTLINE_BIG.ToString());
        NAME_BAR_IMAGE = JSONDataStruct.GetDataString(node, eItemUIDataType.NAME_BAR_IMAGE.ToString());
        GRADE_ICON = JSONDataStruct.GetDataString(node, eItemUIDataType.GRADE_ICON.ToString());
        GRADE_ICON_INGAME = JSONDataStruct.GetDataString(node, eItemUIDataType.GRADE_ICON_INGAME.ToString());
        BACK_IMAGE_INGAME = JSONDataStruct.GetDataString(node, eItemUIDataType.BACK_IMAGE_INGAME.ToString());
        GRADE_OUTLINE_INGAME = JSONDataStruct.GetDataString(node, eItemUIDataType.GRADE_OUTLINE_INGAME.ToString());
    }

    public Color FONT_COLOR
    {
        get
        {
            // Each channel is divided by 255, so (255, 51, 0) becomes (1, 0.2, 0) with alpha 1.
            // Later reads return the cached value.
            if (!m_FontColor.HasValue)
                m_FontColor = new Color(V3_FONT_COLOR.x / 255f, V3_FONT_COLOR.y / 255f, V3_FONT_COLOR.z / 255f);
            return m_FontColor.Value;
        }
    }

    public Color FONT_OUTLINE_COLOR
    {
        get
        {
            if (!m_FontOutColor.HasValue)
                m_FontOutColor = new Color(V3_FONT_OUTLINE_COLOR.x / 255f, V3_FONT_OUTLINE_COLOR.y / 255f, V3_FONT_OUTLINE_COLOR.z / 255f);

            return m_FontOutColor.Value;
        }
    }
}
