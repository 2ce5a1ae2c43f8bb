using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The client's packets in the virtual network mode, for one user logged in through the login packets.</summary>
public partial class VirtualJobsTests
{
    const string PlayerID = "vjobs1-player";
    const int Hero = 1, Mate = 2, Gold = 1001, Sword = 3001, LevelStone = 4001, MateStone = 5001;

    /// <summary>A reply target, as the screens are (LobbyServicesTests' too).</summary>
    public class Receiver : MonoBehaviour
    {
        public JSONNode Body;
        public void OnReply(JSONNode body) { Body = body; }
    }

    static Receiver s_receiver;
    static readonly HashSet<string> s_started = new HashSet<string>();
    static CharacterInstanceData HeroData { get { return Self.Character_Instance.GetCharacterData(Hero); } }

    /// <summary>Sends through a Send* method with a reply target (made again after a scene's load) and runs frames until the reply (a post refresh's waits for the gift server's refused connection).</summary>
    internal static JSONNode Call(Action<MonoBehaviour, string> send)
    {
        if (s_receiver == null) s_receiver = new GameObject("Receiver").AddComponent<Receiver>();
        s_receiver.Body = null;
        send(s_receiver, "OnReply");
        LobbyFixture.RunUntil(() => s_receiver.Body != null, 10);
        Assert.NotNull(s_receiver.Body);
        return s_receiver.Body;
    }

    /// <summary>Sends through a Send* method that takes a callback method and runs frames until the reply.</summary>
    internal static JSONNode CallBack(Action<OnCBMethod> send)
    {
        JSONNode reply = null;
        send(body => { reply = (JSONNode)body; });
        LobbyFixture.RunUntil(() => reply != null, 10);
        Assert.NotNull(reply);
        return reply;
    }

    internal static ePacketResult Result(JSONNode reply)
    {
        return (ePacketResult)reply["RESULT"]["PACKET_RESULT"].AsInt;
    }

    /// <summary>The client's start in virtual mode, once per process and user; logs the user (this class's, or another
    /// class's own: LobbyServicesTests') in again after another class's user.</summary>
    internal static void LoggedIn(string playerID = PlayerID, string nickname = "Tester")
    {
        if (s_started.Add(playerID))
        {
            IEnumeratorRun(JSONDataStruct.LoadTextAssets());
            // The string table too, as the loading behind the package check fills it (AssetLoader).
            StringTable.Instance.StringTableLazyLoad();
            LogInRewardTemplate.LoadTemplateData();
            GameEventTemplate.LoadTemplateData();
            Net.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_VIRTUAL;
            Net.VIRTUAL_SERVER.DATA_BASE.DeleteAll(playerID);
        }
        if (Net.VIRTUAL_SERVER.DATA_BASE.PLAYER_ID == playerID && HeroData != null)
            return;

        // The client forgets the last user before this one logs in, as a logout does; the virtual server, as at a new start,
        // checks no records until his game login (an earlier class's user's checks, on the records just cleared, would send
        // the client an event and missions in the frame before his lobby login, whose clean records have none of them).
        ((IManagerEntity)BaseManager<UserManager>.Instance).ResetManager();
        typeof(VirtualServerManager).GetField("m_bLogin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Net.VIRTUAL_SERVER, false);
        Net.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_VIRTUAL;
        // The title's end: network updates on (the virtual server's periodic checks among them), with a new start's
        // connection flags, a new state manager (an earlier class's stage state took this user's stage packets for its
        // own and began a scene change that never ended, which holds the network's updates) and the lobby's time scale
        // (the checks run on the game's time).
        Net.RUN_UPDATE = true;
        Net.InitializeConnectControlFlags();
        StateManager earlier = UnityEngine.Object.FindObjectOfType<StateManager>();
        if (earlier != null) UnityEngine.Object.DestroyImmediate(earlier.gameObject);
        Time.timeScale = 1f;
        Net.RegisterTcp(eTCP_MessageType.NONE, BaseManager<StateManager>.Instance._OnReceivedTCPMessage);
        if (Result(Call((t, m) => Net.SendLoginLobby(playerID, string.Empty, t, m))) == ePacketResult.PACKET_RESULT_NEW_ACCOUNT)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendCreateAccount(playerID, string.Empty, nickname, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendLoginGame(playerID, nickname, 0, false, t, m))));
        if (HeroData == null)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendCharacterCreate(Hero, nickname, cb))));
    }

    static void IEnumeratorRun(System.Collections.IEnumerator routine)
    {
        while (routine.MoveNext()) { }
    }

    /// <summary>Makes items through the admin packet and gives the new instances of the template.</summary>
    internal static List<ItemInstanceInfo> Make(int templateID, int count)
    {
        var before = new HashSet<string>(Owned(templateID).Select(i => i.UUID));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED,
            Result(Call((t, m) => Net.SendMakeItem_Admin(new Dictionary<int, int> { { templateID, count } }, t, m))));
        return Owned(templateID).Where(i => !before.Contains(i.UUID)).ToList();
    }

    static List<ItemInstanceInfo> Owned(int templateID)
    {
        return Self.Item_Instance.GetItemAll(templateID) ?? new List<ItemInstanceInfo>();
    }

    // ---- account ----------------------------------------------------------------------------------

    [Fact]
    public void AnAccountIsCreatedOnceAndLogsInToTheLobbyAndTheGame()
    {
        LoggedIn();
        Assert.Equal("Tester", Self.User_Instance.VIEW_NICKNAME);

        // The lobby now knows the account.
        JSONNode lobby = Call((t, m) => Net.SendLoginLobby(PlayerID, string.Empty, t, m));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(lobby));
        Assert.Equal(PlayerID, (string)lobby["ACCOUNT_INFO"]["PlayerId"]);

        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, Result(Call((t, m) => Net.SendLoginLobby(string.Empty, string.Empty, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, Result(Call((t, m) => Net.SendLoginLobby("vjobs1-nobody", string.Empty, t, m))));
    }

    // ---- characters -------------------------------------------------------------------------------

    [Fact]
    public void ACharacterIsCreatedOnlyOnce()
    {
        LoggedIn();
        Assert.True(HeroData.IsMain);
        Assert.Equal(ePacketResult.PACKET_RESULT_ALREADY_CHARACTER, Result(CallBack(cb => Net.SendCharacterCreate(Hero, "Tester", cb))));
        Assert.Single(Self.Character_Instance.GetMainCharacterList());
    }

    [Fact]
    public void ASubCharacterIsSummonedWithItsStonesAndCanBeTheSelectedOne()
    {
        LoggedIn();
        if (Self.Character_Instance.GetCharacterData(Mate) == null)
        {
            // Without the ten stones the summon is refused and nothing is made.
            foreach (ItemInstanceInfo stones in Owned(MateStone).ToList())
                Call((t, m) => Net.SendSellItem(stones, stones.Count, t, m));
            Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_SOULSTONE, Result(CallBack(cb => Net.SendCharacterCreate(Mate, "Tester", cb))));
            Assert.Null(Self.Character_Instance.GetCharacterData(Mate));

            Make(MateStone, 12);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendCharacterCreate(Mate, "Tester", cb))));
            Assert.Equal(2, Self.Item_Instance.GetItemCount(MateStone));
        }
        CharacterInstanceData mate = Self.Character_Instance.GetCharacterData(Mate);
        Assert.False(mate.IsMain);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendMainCharacterChange(Mate, t, m))));
        Assert.Equal(Mate, Self.User_Instance.SelectTreeIndex);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendMainCharacterChange(Hero, t, m))));
        Assert.Equal(Hero, Self.User_Instance.SelectTreeIndex);
    }

    [Fact]
    public void AHeroIsEnhancedExEnhancedAwakenedAndRankedUpWithinItsTable()
    {
        LoggedIn();
        Make(Gold, 1000);
        int gold = Self.Item_Instance.GetItemCount(Gold);
        Func<int, int, ePacketResult> enhance = (group, count) => Result(Call((t, m) => Net.SendEnhanceCharacter(HeroData, group, count, t, m)));

        // The table has group 1 with two levels at rank 1, each for 100 gold.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ENHANCE_GROUP_NUM, enhance(7, 1));
        Assert.Equal(ePacketResult.PACKET_RESULT_ENHANCE_INVALID_GROUP_COUNT, enhance(1, 0));
        Assert.Equal(ePacketResult.PACKET_RESULT_ENHANCE_GROUP_LEVEL_MAX, enhance(1, 3));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, enhance(1, 2));
        int level;
        Assert.True(HeroData.TryGetGroupLevel(1, out level));
        Assert.Equal(2, level);
        Assert.Equal(gold - 200, Self.Item_Instance.GetItemCount(Gold));
        // One more level is refused, and the group keeps its two on the server.
        Assert.Equal(ePacketResult.PACKET_RESULT_ENHANCE_GROUP_LEVEL_MAX, enhance(1, 1));
        Assert.True(Net.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(HeroData.UUID).TryGetGroupLevel(1, out level));
        Assert.Equal(2, level);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendExEnhanceCharacter(HeroData, 1, 1, t, m))));
        Assert.True(HeroData.TryGetExGroupLevel(1, out level));
        Assert.Equal(1, level);
        Assert.Equal(gold - 300, Self.Item_Instance.GetItemCount(Gold));

        // Awakening is bounded by the rank: one step at rank 1.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendAwakeningRankUpCharacter(HeroData, t, m))));
        Assert.Equal(1, HeroData.AwakeningRank);
        Assert.Equal(gold - 500, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_CHARACTER_AWAKENING, Result(Call((t, m) => Net.SendAwakeningRankUpCharacter(HeroData, t, m))));

        // The table's last rank-up node is at rank 1: rank 2 is the top.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendRankUpCharacter(HeroData, t, m))));
        Assert.Equal(2, HeroData.Rank);
        Assert.Equal(ePacketResult.PACKET_RESULT_ENHANCE_MAX, Result(Call((t, m) => Net.SendRankUpCharacter(HeroData, t, m))));
    }

    [Fact]
    public void APartOfTheCostumeIsHiddenAndShownAgain()
    {
        LoggedIn();
        string head = eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD.ToString();
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendCostuimeViewChange(HeroData, head, false, t, m))));
        Assert.False(HeroData.IsCostumeView(eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendCostuimeViewChange(HeroData, head, true, t, m))));
        Assert.True(HeroData.IsCostumeView(eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD));
    }

    [Fact]
    public void ACampTakesTheHeroAndTheServerSendsTheCampBack()
    {
        LoggedIn();
        CampDataInfo camp = Self.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_STORY_1, true);
        camp.ChangeMainCharacter(HeroData.UUID);
        JSONNode reply = Call((t, m) => Net.SendCampData(camp, true, t, m));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        JSONNode sent = reply["CAMP_INFO_MANY_UPDATE"].AsArray.Children.First(c => c["CAMP_INDEX"].AsInt == (int)eCampIndexType.CAMP_INDEX_STORY_1);
        Assert.Equal(HeroData.UUID, (string)sent["ARRAY_MAIN"][0]);
        Assert.Contains(HeroData.UUID, Self.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_STORY_1, false).GetMainCharacter());
    }

    // ---- items ------------------------------------------------------------------------------------

    [Fact]
    public void ItemsAreMadeSoldAndTheSellPriceIsPaidInGold()
    {
        LoggedIn();
        Make(Gold, 1000);
        List<ItemInstanceInfo> swords = Make(Sword, 3);
        int gold = Self.Item_Instance.GetItemCount(Gold);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendSellItem(swords[0], 1, t, m))));
        Assert.Null(Self.Item_Instance.GetItem(swords[0].UUID));
        Assert.Equal(gold + 100, Self.Item_Instance.GetItemCount(Gold));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendSellItemList(swords.Skip(1).ToList(), t, m))));
        Assert.Null(Self.Item_Instance.GetItem(swords[2].UUID));
        Assert.Equal(gold + 300, Self.Item_Instance.GetItemCount(Gold));

        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, Result(Call((t, m) => Net.SendSellItem(swords[0], 1, t, m))));
    }

    [Fact]
    public void AnItemIsEquippedAndUnequippedAndAnEquippedItemCannotBeSold()
    {
        LoggedIn();
        List<ItemInstanceInfo> swords = Make(Sword, 2);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEquipItem(HeroData, swords[0], t, m))));
        Assert.Contains(HeroData.ListItemInfo, i => i.UUID == swords[0].UUID);
        Assert.Null(Self.Item_Instance.GetItem(swords[0].UUID));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, Result(Call((t, m) => Net.SendSellItem(swords[0], 1, t, m))));

        // Equipping the other sword in the same slot takes the first one off.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEquipItemList(HeroData, new List<ItemInstanceInfo> { swords[1] }, t, m))));
        Assert.Contains(HeroData.ListItemInfo, i => i.UUID == swords[1].UUID);
        Assert.DoesNotContain(HeroData.ListItemInfo, i => i.UUID == swords[0].UUID);
        Assert.NotNull(Self.Item_Instance.GetItem(swords[0].UUID));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendUnEquipItem(HeroData, swords[1], t, m))));
        Assert.DoesNotContain(HeroData.ListItemInfo, i => i.UUID == swords[1].UUID);
        Assert.NotNull(Self.Item_Instance.GetItem(swords[1].UUID));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, Result(Call((t, m) => Net.SendUnEquipItem(HeroData, swords[1], t, m))));
    }

    [Fact]
    public void AnItemLevelsUpOnAnotherItemForGoldAndAStoneBeyondTheGoldIsRefused()
    {
        LoggedIn();
        Make(Gold, 1000);
        List<ItemInstanceInfo> swords = Make(Sword, 2);
        var none = new List<ItemInstanceInfo>();
        int gold = Self.Item_Instance.GetItemCount(Gold);

        // A sword of the same kind gives twice its exp (20): level 2, for its level-up cost of 50 gold.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED,
            Result(Call((t, m) => Net.SendLevelUpItem(HeroData, swords[0], new List<ItemInstanceInfo> { swords[1] }, none, t, m))));
        Assert.Equal(2, Self.Item_Instance.GetItem(swords[0].UUID).ItemLevel);
        Assert.Null(Self.Item_Instance.GetItem(swords[1].UUID));
        Assert.Equal(gold - 50, Self.Item_Instance.GetItemCount(Gold));

        // The level-up stone costs more gold than there is: refused, the stone is kept.
        Make(LevelStone, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY,
            Result(Call((t, m) => Net.SendLevelUpItem(HeroData, swords[0], none, Owned(LevelStone), t, m))));
        Assert.Equal(2, Self.Item_Instance.GetItem(swords[0].UUID).ItemLevel);
        Assert.Equal(1, Self.Item_Instance.GetItemCount(LevelStone));
    }

    [Fact]
    public void AnItemIsLockedAndUnlockedAndBrokenDownForItsPrice()
    {
        LoggedIn();
        Make(Gold, 1000);
        ItemInstanceInfo sword = Make(Sword, 1)[0];
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendChangeLockItem(HeroData, sword, t, m))));
        Assert.True(Self.Item_Instance.GetItem(sword.UUID).ITEM_LOCK);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendChangeLockItem(HeroData, sword, t, m))));
        Assert.False(Self.Item_Instance.GetItem(sword.UUID).ITEM_LOCK);

        int gold = Self.Item_Instance.GetItemCount(Gold);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendResolutionItem(new List<ItemInstanceInfo> { sword }, t, m))));
        Assert.Null(Self.Item_Instance.GetItem(sword.UUID));
        Assert.Equal(gold - 10, Self.Item_Instance.GetItemCount(Gold));
    }
}
