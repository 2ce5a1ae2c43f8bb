/*
 * Turns emergence raid requests (fetch info, register, start, end, and a time cheat) into JSON
 * strings and hands each one, with its message type and result callback, to
 * FriendServerMessage.Instance. Each Send_ method builds its payload with a matching private _Make
 * method and then goes through SendFriendMessage, so every outgoing call takes the same path. Each
 * builder creates a JSON dictionary, serializes it and disposes it before returning the string.
 * The class itself declares no fields, so calls share no state here.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

internal class Client_EmergenceManager : BaseManager<Client_EmergenceManager>
{
    public Client_EmergenceManager()
    {

    }

    public override void Init()
    {
       
    }

    /// <summary>
    /// 정보를 가져온다.
    /// </summary>
    public void Send_GetEmergenceInfo(string requesterUUID, FriendPacketResult packetResult)
    {           
        //요청자를 파라미터로 넘겨서 찾는다.
        string strMessage = string.Empty;
        // The info request sends an empty string as its body, so only requesterUUID and the
        // message type set it apart.
        this.SendFriendMessage(requesterUUID, strMessage, eFriendMessageType.EMERGENCE_INFO_GET, packetResult);
    }

    /// <summary>
    /// 긴급토벌 등록
    /// </summary>
    public void Send_RegistEmergenceInfo(string strOwnerUUID, StageBaseTemplateData templateData, RepresentInstance representInfo, FriendPacketResult packetResult)
    {
        //데이터 생성
        string strMessage = this._MakeRegistEmergenceInfo(templateData, representInfo);
        // _MakeRegistEmergenceInfo returns null when the stage, boss template or grow factor can't
        // be resolved, and that null is passed on as the message unchanged.
        this.SendFriendMessage(strOwnerUUID, strMessage, eFriendMessageType.EMERGENCE_REGISTER, packetResult);
    }

    /// <summary>
    /// 긴급토벌 시작
    /// </summary>
    public void Send_EmergenceStartPlay(string strPlayerUUID, string strEmergenceUUID, RepresentInstance representInfo, FriendPacketResult packetResult)
    {
        //데이터 생성
        string strMessage = this._MakeEmergenceStart(strEmergenceUUID, strPlayerUUID, representInfo);
        // strPlayerUUID serves both as the sender given to SendFriendMessage and as PLAYER_UUID
        // inside the payload, and the end and time messages below do the same.
        this.SendFriendMessage(strPlayerUUID, strMessage, eFriendMessageType.EMERGENCE_START, packetResult);
    }

    /// <summary>
    /// 긴급토벌 종료
    /// </summary>
    public void Send_EmergenceEndPlay(string strPlayerUUID, string strEmergenceUUID, int nTotalDamage, FriendPacketResult packetResult)
    {
        //데이터 생성
        string strMessage = this._MakeEmergenceEnd(strEmergenceUUID, strPlayerUUID, nTotalDamage);
        // nTotalDamage is written as the DAMAGE field with no range check, so zero or negative
        // values go out as given.
        this.SendFriendMessage(strPlayerUUID, strMessage, eFriendMessageType.EMERGENCE_END, packetResult);
    }

    /// <summary>
    /// 긴급토벌 시간 추가 (치트)
    /// </summary>
    public void Send_Cheat_SetEmergenceTime(string strPlayerUUID, string strEmergenceUUID, int nAddTime, FriendPacketResult packetResult)
    {
        //데이터 생성 
        string strMessage = this._MakeEmergenceAddTime(strEmergenceUUID, strPlayerUUID, nAddTime);
        // nAddTime goes out as ADD_TIME without validation or clamping.
        this.SendFriendMessage(strPlayerUUID, strMessage, eFriendMessageType.EMERGENCE_SET_TIME, packetResult);
    }

    /// <summary>
    /// 메시지 전송하기
    /// </summary>
    public bool SendFriendMessage(string requester, string strMessage, eFriendMessageType messageType, FriendPacketResult packetResult)
    {
        // The argument order changes here: this wrapper takes the message before the type, while
        // FriendServerMessage.SendFriendMessage takes the type first. Its bool result is returned,
        // though the Send_ methods above discard it.
        return FriendServerMessage.Instance.SendFriendMessage(requester, messageType, strMessage, packetResult);
    }

    #region [작업내용] 데이터 생성 

    /// <summary>
    /// 긴급토벌 등록 메시지 생성
    /// </summary>
    private string _MakeRegistEmergenceInfo(StageBaseTemplateData templateData, RepresentInstance representInfo)
    {
        if (templateData == null)
            return null;

        // Only the first entry of VIEW_BOSS_TID is used as the boss, and indexing an empty array
        // throws here instead of returning null.
        int nBossTID = templateData.VIEW_BOSS_TID[0];

        CharacterTemplateData bossTemplateInfo = BaseManager<CharacterManager>.Instance.GetTemplate(nBossTID);
        if (bossTemplateInfo == null)
            return null;

        // The boss growth factor is computed at the stage's EPISODE_ID, with the remaining
        // arguments fixed at 0, 1, two null lists, 0 and 0.
        CharacterFactorTable calcFactor = BaseManager<CharacterManager>.Instance.GetGrowFactor(bossTemplateInfo, templateData.EPISODE_ID, 0, 1, (List<stEnhanceLevelGroup>)null, (List<stEnhanceLevelGroup>)null, 0, 0);
        if (calcFactor == null)
            return null;

        JSONObject data = JSONDataStruct.MakeDictionary();
        data["EPISODE"] = new JSONNumber(templateData.EPISODE_ID);
        data["STAGE"] = new JSONNumber(templateData.STAGE_ID);
        // BOSS_HP is the DEFENCE_MAX_HP stat derived from that factor, truncated to int by the
        // cast.
        data["BOSS_HP"] = new JSONNumber((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, calcFactor));
        // Outside server mode a missing represent info is replaced by a default instance, so
        // REPRESENT_INFO is still written.
        if (representInfo == null && HavanaGlobal.SERVER_MODE == false)
        {//01-07임시조치
            representInfo = new RepresentInstance();
        }
        data["REPRESENT_INFO"] = representInfo.ToDictionary();

        // The string is taken before Dispose, so the returned text does not depend on the disposed
        // dictionary.
        string strResult = data.ToString();
        data.Dispose();

        return strResult;
    }

    /// <summary>
    /// 긴급토벌 시작메시지 생성
    /// </summary>
    private string _MakeEmergenceStart(string emergenceUUID, string playerUUID, RepresentInstance representInfo)
    {
        JSONObject data = JSONDataStruct.MakeDictionary();

        data["UUID"] = new JSONString(emergenceUUID);
        data["PLAYER_UUID"] = new JSONString(playerUUID);
        data["REPRESENT_INFO"] = representInfo.ToDictionary();

        string strResult = data.ToString();
        data.Dispose();

        return strResult;
    }

    /// <summary>
    /// 긴급토벌 종료 메시지 생성
    /// </summary>
    private string _MakeEmergenceEnd(string emergenceUUID, string playerUUID, int nTotalDamage)
    {
        JSONObject data = JSONDataStruct.MakeDictionary();

        data["UUID"] = new JSONString(emergenceUUID);
        data["PLAYER_UUID"] = new JSONString(playerUUID);
        data["DAMAGE"] = new JSONNumber(nTotalDamage);

        string strResult = data.ToString();
        data.Dispose();

        return strResult;
    }
   
    /// <summary>
    /// 긴급토벌 시간 추가 메시지 생성
    /// </summary>
    private string _MakeEmergenceAddTime(string emergenceUUID, string playerUUID, int nAddTime)
    {
        JSONObject data = JSONDataStruct.MakeDictionary();

        data["UUID"] = new JSONString(emergenceUUID);
        data["PLAYER_UUID"] = new JSONString(playerUUID);
        data["ADD_TIME"] = new JSONNumber(nAddTime);

        string strResult = data.ToString();
        data.Dispose();

        return strResult;
    }
    #endregion
}
