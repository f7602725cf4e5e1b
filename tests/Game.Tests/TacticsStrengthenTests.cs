/*
 * Drives the formation strengthen panel: one fragment at a time, the bulk strengthen after a
 * confirm, absorbing another formation's experience, and a refused strengthen. Replies for
 * requests 31-10, 31-4 and 31-5 are written before Open. The first test ends by checking the exact
 * requests sent, in order.
 */
using UnityEngine;
using Xunit;

public class TacticsStrengthenTests : IDisposable
{
    private const string CHECK = "Modules/Tactics/Check/";
    /// <summary>
    /// The panel is a cloned prefab placed under Check when the strengthen button is pressed.
    /// </summary>
    private const string PANEL = CHECK + "TacticsStrengthen(Clone)";
    private const string INFO = PANEL + "/Info/";

    private readonly TacticsStandIn mWorld = new TacticsStandIn();

    public void Dispose()
    {
        mWorld.Dispose();
    }

    /// <summary>
    /// One formList entry as JSON, with combine fixed at 1.
    /// </summary>
    private static string Tactics(int tid, int fid, int level, int exp, int isOn)
    {
        return "{\"tid\": " + tid + ", \"fid\": " + fid + ", \"level\": " + level + ", \"exp\": " + exp + ", \"is_on\": " + isOn + ", \"combine\": 1}";
    }

    /// <summary>
    /// A pushed message (dest 31, cmd 11) that sets stack 21 (item 1001) to num; after num 0 the
    /// fragment row goes away.
    /// </summary>
    private static string FragmentPush(int num)
    {
        return "\"$push\": [{\"dest\": 31, \"cmd\": 11, \"body\": {\"fragmentList\": [{\"etid\": 21, \"item_id\": 1001, \"num\": " + num + "}]}}]";
    }

    /// <summary>
    /// The gain texts floating over the panel.
    /// </summary>
    private static List<string> Gains()
    {
        // Only direct children named LabelPopup count, so the texts come in child order.
        List<string> gains = new List<string>();
        foreach (Transform child in Player.Find(PANEL).transform)
        {
            if (child.name == "LabelPopup")
            {
                gains.Add(child.GetComponentInChildren<UILabel>().text);
            }
        }
        return gains;
    }

    [Fact]
    public void StrengtheningOnceAndMoreAndAbsorbingShowTheLevelAndExperienceGained()
    {
        // One fragment: exp 40 + 50 = 90 at level 3, and the stack is pushed down to 7.
        mWorld.Write("31-10.json", "{\"$reply\": {\"actionResult\": {\"result\": 1}, \"formList\": [" + Tactics(11, 1, 3, 90, 1) + "]}, " + FragmentPush(7) + "}");
        // Bulk use of the 7 left: 90 + 7 × 50 = 440, which passes the 300 of level 3, leaving
        // level 4 with 140 of 400. The stack is pushed to 0.
        mWorld.Write("31-4.json", "{\"$reply\": {\"actionResult\": {\"result\": 1}, \"formList\": [" + Tactics(11, 1, 4, 140, 1) + "]}, " + FragmentPush(0) + "}");
        // Absorbing is answered without a "$reply" wrapper. It gives 11 level 5 with 50 (140 + 310
        // = 450, less 400) and sets 12 to level 1 with 0 experience.
        mWorld.Write("31-5.json", "{\"actionResult\": {\"result\": 1}, \"formList\": [" + Tactics(11, 1, 5, 50, 1) + ", " + Tactics(12, 2, 1, 0, 0) + "]}");
        mWorld.Open();
        Player.Click(CHECK + "Top/BtnStrengthen");
        // Stack 21 starts with 8 fragments.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0/Number") == "8"));
        Assert.Equal("3", TacticsStandIn.Label(INFO + "Strengthen/Level/Label"));
        Assert.Equal("40/300", TacticsStandIn.Label(INFO + "Strengthen/ProgressBar/Label"));
        // The +50 is formation_exp of fragment 1001.
        Assert.Equal("经验[00ff00]+50", TacticsStandIn.Label(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0/Label"));

        // Once: one fragment of the row, no question asked.
        Player.Click(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0/Number") == "7"));
        Assert.Equal("90/300", TacticsStandIn.Label(INFO + "Strengthen/ProgressBar/Label"));
        Assert.Equal(new[] { "获得经验+50" }, Gains());

        // More: after the question, up to 50 fragments; here a level up.
        Player.Wait(2.1f);
        // The question names 50, the most fragments one bulk strengthen takes.
        Player.Click(INFO + "Strengthen/Fragment/Strengthen");
        Assert.Equal("系统将自动吸收50个残章碎片，是否继续？", TacticsStandIn.Label("Popups/Alert/Message"));
        Player.Click("Popups/Alert/YesButton");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(INFO + "Strengthen/Level/Label") == "4"));
        Player.Frames(1);
        Assert.Equal("140/400", TacticsStandIn.Label(INFO + "Strengthen/ProgressBar/Label"));
        Assert.Equal(new[] { "获得经验+350", "阵法等级+1" }, Gains());
        // The push with num 0 removes the row.
        Assert.True(Player.RunUntil(() => Player.Find(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0") == null));

        // Absorbing: pick 地载阵 (level 3, 310 experience in all), see the projected level, confirm.
        Player.Wait(2.1f);
        Player.Click(INFO + "Absorption");
        // The absorption view replaces the fragment view in the same panel.
        Assert.True(TacticsStandIn.Shown(INFO + "Strengthen/Absorption"));
        Assert.False(TacticsStandIn.Shown(INFO + "Strengthen/Fragment"));
        Player.Click(INFO + "Strengthen/Absorption/ItemFrame");
        string list = CHECK + "TacticsListPopup(Clone)";
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(list + "/ScrollView/ListContent/Item0/Name") == "地载阵"));
        Assert.Equal("选择阵法", TacticsStandIn.Label(list + "/Top/Title"));
        Assert.Equal("3", TacticsStandIn.Label(list + "/ScrollView/ListContent/Item0/Level/Label"));
        // The panel hides while the pick list is open and shows again once a formation is picked.
        Assert.False(TacticsStandIn.Shown(PANEL));
        Player.Click(list + "/ScrollView/ListContent/Item0/Insert");
        Player.Frames(1);
        Assert.Null(Player.Find(list));
        Assert.True(TacticsStandIn.Shown(PANEL));
        // The projected level: 310 = lv1 100 + lv2 200 + 12's own 10. Then 140 + 310 = 450 passes
        // 400, giving level 5 before the server is asked.
        Assert.Equal("5", TacticsStandIn.Label(INFO + "Strengthen/Level/Label"));
        Assert.Equal("310", TacticsStandIn.Label(INFO + "Strengthen/Absorption/Cost"));
        Player.Click(INFO + "Strengthen/Absorption/Confirm");
        Assert.Equal("是否确定吸收该阵法的所有经验？\n被吸收的阵法不会消失！", TacticsStandIn.Label("Popups/Alert/Message"));
        Player.Click("Popups/Alert/YesButton");
        // Cost goes back to 0 once the reply arrives.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(INFO + "Strengthen/Absorption/Cost") == "0"));
        Assert.Equal("5", TacticsStandIn.Label(INFO + "Strengthen/Level/Label"));
        Assert.Equal("50/500", TacticsStandIn.Label(INFO + "Strengthen/ProgressBar/Label"));
        Assert.Equal(new[] { "获得经验+310", "阵法等级+1" }, Gains());
        // The reply's formList sets formation 12 to level 1 in the model.
        Assert.Equal(1, ModelManager.GetModel<GlobalModel>().GetTacticsByTID(12).level);

        // The trailing space makes the match exact: log entries read "dest-cmd {json}", so "31-5 "
        // cannot match, say, "31-50".
        Assert.True(mWorld.Server.WaitForRequest("31-5 ", 2000));
        // The single use sends the stack etid as "fargment_tid", the bulk use only the tid, and
        // absorbing the absorbed tid as "stid".
        Assert.Equal(new[] { "31-10 {\"tid\":11,\"fargment_tid\":21}", "31-4 {\"tid\":11}", "31-5 {\"tid\":11,\"stid\":12}" }, mWorld.Requests());
    }

    [Fact]
    public void AFailedStrengthenShowsItsMessageAndChangesNothing()
    {
        // result 0 with a msg, and no formList, so nothing in the model changes.
        mWorld.Write("31-10.json", "{\"actionResult\": {\"result\": 0, \"msg\": \"阵法已满级\"}}");
        mWorld.Open();
        Player.Click(CHECK + "Top/BtnStrengthen");
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0/Number") == "8"));

        Player.Click(INFO + "Strengthen/Fragment/ScrollView/Layout/Item0");
        // The msg text is shown in the label alert.
        Assert.True(Player.RunUntil(() => TacticsStandIn.Label("Popups/LabelAlert/Label") == "阵法已满级"));
        Player.Frames(1);
        Assert.Equal("3", TacticsStandIn.Label(INFO + "Strengthen/Level/Label"));
        Assert.Equal("40/300", TacticsStandIn.Label(INFO + "Strengthen/ProgressBar/Label"));
        // No gain text floats up after a refusal.
        Assert.Empty(Gains());
    }
}
