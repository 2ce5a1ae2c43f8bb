using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The lobby's services as a player clicks them (LobbyFixture): the post box, missions, attendance, events,
/// the option screen and its coupon, the help pages.</summary>
public class LobbyServiceScreensTests : IClassFixture<LobbyFixture>
{
    const int Crystal = 1002;

    static NetworkManager Net { get { return BaseManager<NetworkManager>.Instance; } }

    /// <summary>The admin's cheat packet (what an operator sends), run until the virtual server has answered.</summary>
    static void Cheat(System.Func<bool> done, params string[] parsed)
    {
        Net.SendCheatMessage(parsed);
        Assert.True(RunUntil(done, 2), parsed[0]);
    }

    [Fact]
    public void APostIsReceivedFromThePostBoxAndThenAllTheRest()
    {
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        Cheat(() => Self.PostBox_Instance.GetPostBoxList().Count == posts + 1, "SENDPOST", Crystal.ToString(), "7");
        Cheat(() => Self.PostBox_Instance.GetPostBoxList().Count == posts + 2, "SENDPOST", Crystal.ToString(), "8");
        int crystals = Self.Item_Instance.GetItemCount(Crystal);

        // The top menu's post button opens the box with a row for each post.
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("PostBox"));
        UI_PostBox_EventHandler box = WaitFor<UI_PostBox_EventHandler>("post box");
        UI_PostBoxGridItem_EventHandler[] rows = null;
        Assert.True(RunUntil(() => (rows = box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>()).Length == posts + 2, 2), "a row a post");
        UI_PostBoxGridItem_EventHandler seven = rows.First(r => r.POSTBOX_INSTANCE_DATA.ITEM_COUNT == 7);
        Assert.Equal("x7", seven.transform.Find("Item/Count").GetComponent<UILabel>().text);

        // Its receive button takes the 7 crystals; the reward's notice shows them, and the row goes.
        Click(seven.transform.Find("Recv"));
        UI_Mission_Reward_EventHandler notice = WaitFor<UI_Mission_Reward_EventHandler>("reward notice");
        Assert.Equal(crystals + 7, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Equal(7, notice.LIST_ITEM_INSTANCE_INFO.Single().itemInstanceInfo.Count);
        Assert.True(RunUntil(() => box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>().Length == posts + 1, 2), "row gone");

        // Receive all takes the rest: the result shows their items, and the box is empty.
        int rest = Self.PostBox_Instance.GetPostBoxList().Where(p => p.ITEM_TID == Crystal).Sum(p => p.ITEM_COUNT);
        Click(box.transform.Find("AllRecv"));
        UI_Reward_All_Recive_Result_EventHandler all = WaitFor<UI_Reward_All_Recive_Result_EventHandler>("receive-all result");
        Assert.Equal(crystals + 7 + rest, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Empty(Self.PostBox_Instance.GetPostBoxList());
        Assert.True(RunUntil(() => all.GetComponentsInChildren<UI_Reward_All_Recive_GridItem_EventHandler>().Any(i => i.transform.Find("Count").GetComponent<UILabel>().text == "8"), 3), "8 crystals shown");
        Assert.True(RunUntil(() => box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>().Length == 0, 2), "box emptied");
        Assert.True(box.transform.Find("Empty").gameObject.activeSelf);
        RunUntil(() => false, 0.6);  // the page has shown its items one by one, and waits for OK
        Click(all.transform.Find("OK"));
        Assert.True(RunUntil(() => all == null, 2), "result closed");
        Click(box.transform.Find("Close"));
        Assert.True(RunUntil(() => !box.gameObject.activeInHierarchy, 2), "post box closed");
    }
}
