using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The lobby a new player reaches (LobbyFixture), and its buttons as the player clicks them.</summary>
public class LobbyTests : IClassFixture<LobbyFixture>
{
    /// <summary>The first main character to choose (Kei), as CharacterCreateEventHandler keys it.</summary>
    const int KeiTreeIndex = 1;
    /// <summary>Kei's armor, which the battle tutorial lends the hero.</summary>
    const int Armor = 3101;

    readonly LobbyFixture m_lobby;
    public LobbyTests(LobbyFixture lobby) { m_lobby = lobby; }

    [Fact]
    public void ANewPlayerGoesFromTheTitleThroughThePrologueAndCharacterCreationToTheLobby()
    {
        // The virtual lobby knew no such account, and the title went on to the prologue.
        Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, m_lobby.LoginResult);
        Assert.Equal(eStateType.E_STATE_TYPE_PROLOGUE, m_lobby.StateAfterTitle);

        // The account has the nickname and the chosen main character.
        Assert.Equal(Nickname, Self.User_Instance.VIEW_NICKNAME);
        Assert.Equal(Nickname, PublisherManager.Instance.GetNickName());
        CharacterInstanceData main = Assert.Single(Self.Character_Instance.GetMainCharacterList());
        Assert.Equal(KeiTreeIndex, main.TreeIndex);
        Assert.Equal(KeiTreeIndex, Self.User_Instance.SelectTreeIndex);

        // The lobby's screen is open and its stage shows the main character.
        Assert.True(Lobby.gameObject.activeInHierarchy);
        HaObject shown = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.GetComponentInChildren<HaObject>();
        Assert.NotNull(shown);
        Assert.Same(main, shown.InstanceData);

        // The top menu over the lobby shows the player; its user button opens the user info screen.
        UI_TopMenu_EventHandler topMenu = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        Assert.Equal(Nickname, topMenu.transform.Find("Nickname").GetComponent<UILabel>().text);
        Assert.Equal(main.LEVEL.ToString(), topMenu.transform.Find("Level").GetComponent<UILabel>().text);
        Click(topMenu.transform.Find("UserInfo"));
        UI_UserInfo_EventHandler userInfo = WaitFor<UI_UserInfo_EventHandler>("user info");
        Assert.Equal(Nickname, userInfo.transform.Find("Nickname").GetComponent<UILabel>().text);
        Assert.Equal("Lv. " + Self.User_Instance.GetAccountLevel(), userInfo.transform.Find("Level").GetComponent<UILabel>().text);
        Click(userInfo.transform.Find("Confirm"));
        Assert.True(RunUntil(() => userInfo == null || !userInfo.gameObject.activeInHierarchy, 5), "user info closed");
    }

    [Fact]
    public void ANewPlayerPlaysTheBattleTutorialAfterCharacterCreationAndGoesOnToTheLobby()
    {
        // Character creation sent the new player to the tutorial's stage (TUTORIAL_INIT's BATTLE_TUTORIAL_INIT), where
        // the hero, at the tutorial's level and in the armor its main info lends him, said his line, which the player
        // tapped on; the auto battle's switch was refused with its message, and the hero felled the tutorial's monster alone.
        TutorialPlay tutorial = m_lobby.Tutorial;
        Assert.Equal("10000-1-1", tutorial.Stage);
        Assert.Equal(1, tutorial.HeroLevel);
        Assert.Equal(new[] { Armor }, tutorial.HeroItems);
        Assert.Equal(new[] { "Kei", "A monster! Stay back, I will deal with it." }, new[] { tutorial.Speaker, tutorial.Line });
        Assert.Equal("Not available during the tutorial", tutorial.AutoRefusal);
        Assert.True(tutorial.MonsterFell);

        // The tutorial's party was lent for it: the player owns only the hero he made, not the armor, and the stage is not
        // his.
        Assert.Single(Self.Character_Instance.GetMainCharacterList());
        Assert.Equal(0, Self.Item_Instance.GetItemCount(Armor));
        Assert.Null(VirtualJobsTests.Played(VirtualJobsTests.Stage(10000, 1, 1)));
        Assert.False(BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL);
        Assert.True(Lobby.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ANicknameTheClientRefusesShowsTheRefusalsTextFromThePacketResultTable()
    {
        // PACKET_RESULT_INVALID_NICKNAME's row names the strings and an OK box (PACKET_RESULT_TABLE); the texts are the
        // packet result strings' (STRING_PACKET_RESULT_TABLE_GLO), not their keys.
        Assert.Equal(new[] { "Notice", "This nickname cannot be used. Use 4 to 12 letters or digits, with no banned words." },
            m_lobby.NicknameRefusal);
    }

    /// <summary>
    /// The lobby's buttons and the side menu's that open a screen over the lobby: the button, the screen (eUIName) and its
    /// script. A screen whose prefab is not in ui_data yet loads as a blank placeholder of its name.
    /// </summary>
    static readonly (string button, string screen, string script)[] LobbyScreens =
    {
        ("Hero", "Pf_Ui_Hero_BasePanel_2D", "UI_HeroDetail_EventHandler"), ("SkillTree", "Pf_Ui_Hero_SkillTree", "UI_Hero_SkillTree_EventHandler"),
        ("Master", "Pf_Ui_TroopDetail_BasePanel", "TroopDetail_BasePanel_EventHandler"), ("Smith", "Pf_Gui_Smith", "UI_Resoluion_EventHandler"),
        ("Refinery", "Pf_Ui_Refinery", "UI_RefineryEventhandler"), ("Explore", "Pf_Ui_Mission", "UI_Mission_EventHandler"),
        ("Shop", "Pf_Ui_NormalShop", "UI_CommonShop_EventHandler"), ("GachaShop", "Pf_Ui_GachaShop", "UI_GachaShop_EventHandler"),
        ("SecretShop", "Pf_Ui_SecretShop_Entrance", "UI_SecretShop_Entrance"), ("Option", "Pf_Ui_Option", "UI_Option_EventHandler"),
        ("Friend", "Pf_Ui_Friends", "Ui_Friend_EventHandler"), ("Guild", "Pf_Ui_Guild", "Ui_GuildEventHandler"),
        ("PromotionShop", "Pf_Ui_Promotion_Shop_Thai", "UI_TotalShopEventHandler"), ("PackageShop", "Pf_Ui_GoodsShop_new", "UI_TotalShopEventHandler"),
        ("Menu/Hero", "Pf_Ui_Equipment_Book", "UI_EquipmentBook_EventHandler"), ("Menu/AttendCheck", "Pf_Ui_Total_Attendance", "UI_Total_Attendance_EventHandler"),
        ("Menu/Troops", "Pf_Ui_Master_Book", null), ("Menu/Shop", "Pf_Ui_NormalShop", "UI_CommonShop_EventHandler"),
        ("Menu/Option", "Pf_Ui_Option", "UI_Option_EventHandler"), ("Menu/PostBox", "Pf_Ui_PostBox", "UI_PostBox_EventHandler"),
        ("Menu/Mission", "Pf_Ui_Mission", "UI_Mission_EventHandler"), ("Menu/Smith", "Pf_Gui_Smith", "UI_Resoluion_EventHandler"),
        // Popups over the lobby (not on the screens' stack): the lobby stays, and the test closes them.
        ("Menu/HotTime", "Pf_Ui_HotTimePopup", "UI_HotTimePopup_Eventhandler"), ("Menu/HelpPage", "Pf_Ui_Popup_Total_Help_Page", "Ui_Help_Page_EventHandler"),
    };

    [Fact]
    public void TheLobbysAndTheSideMenusButtonsOpenTheirScreensAndTheTopMenusBackComesBack()
    {
        Transform lobby = Lobby.transform;
        UI_TopMenu_EventHandler topMenu = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        GameObject backWidget = lobby.Find("Menu/BackWidget").gameObject;
        // A new player has no booster, hot time or member card: the buff icon is not shown. The side menu starts closed.
        Assert.False(lobby.Find("BuffIcon").gameObject.activeInHierarchy);
        Assert.False(backWidget.activeSelf);
        foreach (var (button, screen, script) in LobbyScreens)
        {
            // The side menu's button opens the menu (and shows the widget behind it) before its items are clicked.
            if (button.StartsWith("Menu/") && !backWidget.activeSelf)
            {
                Click(lobby.Find("Menu/MenuButton"));
                Assert.True(backWidget.activeSelf, "side menu open");
            }
            Click(lobby.Find(button));
            GameObject opened = null;
            Assert.True(RunUntil(() => (opened = GameObject.Find(screen)) != null, 5), button + " opens " + screen);
            if (script != null && System.IO.File.Exists(System.IO.Path.Combine(Application.dataPath, "AssetBundles/ui_data", screen + ".prefab")))
                Assert.NotNull(opened.GetComponent(typeof(UI_Lobby_EventHandler).Assembly.GetType(script)));
            // Each menu item but the smith's closes the menu first.
            if (button.StartsWith("Menu/") && button != "Menu/Smith") Assert.False(backWidget.activeSelf, button + " closes the side menu");
            if (screen == "Pf_Ui_HotTimePopup" || screen == "Pf_Ui_Popup_Total_Help_Page")
            {
                Assert.True(Lobby.gameObject.activeInHierarchy);
                UnityEngine.Object.Destroy(opened);
                continue;
            }
            // A screen over the lobby hides it; the top menu's back button goes back to it.
            Assert.False(Lobby.gameObject.activeInHierarchy, screen + " hides the lobby");
            Click(topMenu.transform.Find("Back"));
            Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back from " + screen);
        }
        // The side menu's widget behind it closes it, as its button does.
        Click(lobby.Find("Menu/MenuButton"));
        Click(backWidget);
        Assert.False(backWidget.activeSelf);
    }
}
