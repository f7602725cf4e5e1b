using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild tests' setting: a game server with the guild replies (dest 9), the player (id 1001, guild
/// leader unless a test changes it), the guild tables, and the guild module opened on the player's guild.
/// </summary>
public abstract class ArmyGroupTestBase : IDisposable
{
    protected const int MY_ID = 1001;
    protected const string ROOT = "Modules/ArmyGroup/";

    protected readonly string mData = Directory.CreateTempSubdirectory("army-group-").FullName;
    protected readonly Server mServer;
    protected readonly UserValue mUser;

    protected ArmyGroupTestBase()
    {
        TestWorld.Reset(null);
        ArmyGroupModel.ShowType = 0;
        ArmyGroupModel.dragonList = new List<ResourceValue>();

        mUser = new UserValue { id = MY_ID, nickname = "龙傲天", family_place = 1, family_name = "青龙帮", ext_icon = new int[20] };
        ModelManager.GetModel<GlobalModel>().User = mUser;

        XmlModel.Parse("XmlBpBexp", "<XmlBpBexp><item id=\"200001\" name=\"聚义厅\"/><item id=\"200002\" name=\"神殿\"/><item id=\"200004\" name=\"帮派商店\"/><item id=\"200005\" name=\"活动大厅\"/></XmlBpBexp>");
        XmlModel.Parse("XmlBpTemple", "<XmlBpTemple><item id=\"0\" gx_cost=\"100\" reward=\"9,1,5000\"/><item id=\"1\" gx_cost=\"150\" reward=\"9,1,8000|9,2,20\"/></XmlBpTemple>");
        XmlModel.Parse("XmlBoss", "<XmlBoss><item id=\"1\" offer_need=\"500\"/></XmlBoss>");
        XmlModel.Parse("XmlResourceBaseCell", "<XmlResourceBaseCell><item id=\"99913\" name=\"一星龙珠\"/><item id=\"99914\" name=\"二星龙珠\"/></XmlResourceBaseCell>");

        Reply(1, """
            {"actionResult": {"result": 1}, "familyData": {"familyInfo": {"allscore": 5000}, "pcon": 300, "temple": 0,
             "teachInfo": [{"tid": 200001, "lv": 3, "max": 4000, "cur": 1000}, {"tid": 200002, "lv": 1, "max": 3000, "cur": 1000},
                           {"tid": 200004, "lv": 2, "max": 0, "cur": 0}, {"tid": 200005, "lv": 1, "max": 6000, "cur": 6000}]}}
            """);
        Reply(6, """
            {"actionResult": {"result": 1}, "memberList": [
              {"user_id": 1001, "nickname": "龙傲天", "level": 40, "btscore": 52000, "onls": 1, "hero_id": 10001, "family_place": 1, "order_num": 12, "contribute": 900, "build_str": "今日已建设"},
              {"user_id": 1002, "nickname": "叶良辰", "level": 35, "btscore": 41000, "onls": 0, "hero_id": 10002, "family_place": 2, "order_num": 30, "contribute": 600, "build_str": "今日未建设"},
              {"user_id": 1003, "nickname": "赵日天", "level": 20, "btscore": 9000, "onls": 1, "hero_id": 10003, "family_place": 3, "order_num": 300, "contribute": 100, "build_str": "今日未建设"}]}
            """);
        Reply(22, """
            {"actionResult": {"result": 1}, "buttonList": [{"ctype": 1, "name": "入帮审核"}, {"ctype": 2, "name": "帮派仓库"}]}
            """);

        mServer = TestWorld.Serve(mData);
    }

    public void Dispose()
    {
        TestWorld.End(mServer, mData);
    }

    /// <summary>
    /// The stand-in's answer to (9, cmd) from now on.
    /// </summary>
    protected void Reply(int cmd, string json)
    {
        File.WriteAllText(Path.Combine(mData, "9-" + cmd + ".json"), json);
    }

    protected void Open()
    {
        ModuleManager.Show("ArmyGroup");
        Player.Frames(1);
    }

    /// <summary>
    /// Opens the module on the player's guild and waits for its tabs.
    /// </summary>
    protected void OpenGuild()
    {
        Open();
        Until(() => Shown("FamilyCanvas"));
    }

    /// <summary>
    /// Runs frames until the server got a request on (9, cmd) whose logged body contains part.
    /// </summary>
    protected void AwaitRequest(int cmd, string part = "")
    {
        string prefix = "9-" + cmd + " ";
        Assert.True(Player.RunUntil(() => mServer.Log.Exists(e => e.StartsWith(prefix) && e.Contains(part))), "no request " + prefix + part);
    }

    /// <summary>
    /// Runs frames until the label at path shows text (replies arrive between frames).
    /// </summary>
    protected static void UntilText(string path, string text)
    {
        Player.RunUntil(() => TextOrNull(path) == text);
        Assert.Equal(text, Text(path));
    }

    private static string TextOrNull(string path)
    {
        GameObject go = Player.Find(ROOT + path);
        UILabel[] labels = go == null ? new UILabel[0] : go.GetComponents<UILabel>();
        return labels.Length > 0 ? labels[0].text : null;
    }

    protected int Count(int cmd)
    {
        return mServer.Log.FindAll(e => e.StartsWith("9-" + cmd + " ")).Count;
    }

    protected static GameObject Find(string path)
    {
        GameObject go = Player.Find(ROOT + path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    protected static string Text(string path)
    {
        UILabel[] labels = Find(path).GetComponents<UILabel>();
        Assert.True(labels.Length > 0, "no label at " + path);
        return labels[0].text;
    }

    protected static void Click(string path)
    {
        Player.Click(ROOT + path);
    }

    protected static bool Shown(string path)
    {
        GameObject go = Player.Find(ROOT + path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// Runs frames until the condition holds.
    /// </summary>
    protected static void Until(Func<bool> condition)
    {
        Assert.True(Player.RunUntil(condition));
        Player.Frames(2);
    }
}
