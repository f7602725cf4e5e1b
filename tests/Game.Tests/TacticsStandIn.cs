/*
 * Sets up the world the tactics screen tests run in. It resets the player, models and connection,
 * loads the formation, bonus, fragment, level-up and attribute tables from inline XML, and logs in
 * a player with four formations and three fragment stacks. It then starts a server on a fresh temp
 * folder and connects to it. A test writes canned replies with Write, shows the module with Open,
 * and reads the screen through Label, Labels and Shown. It checks the socket traffic with
 * Requests, and Dispose tears it all down.
 */
using GameServer;
using UnityEngine;

/// <summary>
/// The tactics tests' world: the formation tables, a player with four formations (11 天覆阵 level 3
/// and active, 12 地载阵 level 3, 13 风扬阵 and 14 云垂阵 still in fragments) and three fragment
/// stacks (21: 8 of 天覆阵, 23: 5 of 风扬阵, 24: 2 of 云垂阵), and a game-server stand-in on a
/// fresh data folder for the test's answers.
/// </summary>
public sealed class TacticsStandIn : IDisposable
{
    /// <summary>
    /// A new folder with the prefix "tactics-" for each fixture instance, so parallel or repeated
    /// tests never share reply files; TestWorld.End deletes it on Dispose.
    /// </summary>
    public readonly string Data = Directory.CreateTempSubdirectory("tactics-").FullName;
    public readonly Server Server;
    /// <summary>
    /// Collects what the player prints; Open puts it into its failure message.
    /// </summary>
    public readonly StringWriter Output = new StringWriter();

    public TacticsStandIn()
    {
        // Reset stops the socket and clears the models, so it has to come before the tables,
        // InitUser and Serve below.
        TestWorld.Reset(Output);

        // The numbers after the colons in formation_att match the ids of the XmlFormationAdd rows
        // parsed next, and the ids here match the formation_id of the fragment rows.
        XmlModel.Parse("XmlFormation", "<XmlFormation>" +
            "<item id=\"1\" name=\"天覆阵\" quality=\"3\" desc=\"攻守兼备\" re_desc=\"副本掉落|商店兑换\" head_icon=\"tf_icon\" body_img=\"tf\" formation_type=\"均衡阵\" formation_att=\"1:101,5:102\" swing_type=\"1,1|3,-1\" fragment_nums=\"5\" levelup_exp=\"1\" max_level=\"10\"/>" +
            "<item id=\"2\" name=\"地载阵\" quality=\"4\" desc=\"固若金汤\" re_desc=\"商店兑换\" head_icon=\"dz_icon\" body_img=\"dz\" formation_type=\"防御阵\" formation_att=\"1:103\" swing_type=\"2,1\" fragment_nums=\"10\" levelup_exp=\"1\" max_level=\"10\"/>" +
            "<item id=\"3\" name=\"风扬阵\" quality=\"2\" desc=\"疾如风\" re_desc=\"副本掉落\" head_icon=\"fy_icon\" body_img=\"fy\" formation_type=\"攻击阵\" formation_att=\"1:101\" swing_type=\"1,-1\" fragment_nums=\"5\" levelup_exp=\"1\" max_level=\"10\"/>" +
            "<item id=\"4\" name=\"云垂阵\" quality=\"5\" desc=\"势如垂云\" re_desc=\"活动获得\" head_icon=\"yc_icon\" body_img=\"yc\" formation_type=\"攻击阵\" formation_att=\"1:104\" swing_type=\"1,1\" fragment_nums=\"10\" levelup_exp=\"1\" max_level=\"10\"/>" +
            "</XmlFormation>");
        // Each effect_add holds "type,value" pairs, several joined by "|"; the types 1, 6 and 7
        // are the rows of XmlNumericBaseCell below.
        XmlModel.Parse("XmlFormationAdd", "<XmlFormationAdd>" +
            "<item id=\"101\" effect_add=\"1,1000\" info=\"气血+10\"/>" +
            "<item id=\"102\" effect_add=\"6,500\" info=\"攻击+5\"/>" +
            "<item id=\"103\" effect_add=\"1,800|7,600\" info=\"气血+8 防御+6\"/>" +
            "<item id=\"104\" effect_add=\"6,2000\" info=\"攻击+20\"/>" +
            "</XmlFormationAdd>");
        // formation_exp is what one fragment is worth: the strengthen tests expect "+50" for item
        // 1001 and 7 × 50 = 350 for seven of them.
        XmlModel.Parse("XmlFormationFragment", "<XmlFormationFragment>" +
            "<item id=\"1001\" formation_id=\"1\" quality=\"3\" formation_exp=\"50\"/>" +
            "<item id=\"1002\" formation_id=\"2\" quality=\"4\" formation_exp=\"80\"/>" +
            "<item id=\"1003\" formation_id=\"3\" quality=\"2\" formation_exp=\"30\"/>" +
            "<item id=\"1004\" formation_id=\"4\" quality=\"5\" formation_exp=\"100\"/>" +
            "</XmlFormationFragment>");
        // lvN is the experience needed to pass level N; the strengthen tests expect "40/300" at
        // level 3, "140/400" at level 4 and "50/500" at level 5.
        XmlModel.Parse("XmlHeroLevelUp", "<XmlHeroLevelUp><item id=\"1\" lv1=\"100\" lv2=\"200\" lv3=\"300\" lv4=\"400\" lv5=\"500\" lv6=\"600\" lv7=\"700\" lv8=\"800\" lv9=\"900\" lv10=\"1000\"/></XmlHeroLevelUp>");
        // Gives the attribute names shown in labels such as "气血: +80" (type 1) and "攻击: +30" (type
        // 6).
        XmlModel.Parse("XmlNumericBaseCell", "<XmlNumericBaseCell>" +
            "<item id=\"1\" display=\"气血\" display_st=\"气血\" num_type=\"1\"/>" +
            "<item id=\"6\" display=\"攻击\" display_st=\"攻击\" num_type=\"1\"/>" +
            "<item id=\"7\" display=\"防御\" display_st=\"防御\" num_type=\"1\"/>" +
            "</XmlNumericBaseCell>");
        // Empty by default; AddStones parses a filled XmlFushiSet over it.
        XmlModel.Parse("XmlFushiSet", "<XmlFushiSet/>");

        // Tactics args are (tid, fid, level, exp, is_on, combine): tid 11 is the only one with
        // is_on 1, so the browser opens on 天覆阵. Fragment args are (etid, item id, count); stack 21
        // holds 8 of item 1001.
        ModelManager.GetModel<GlobalModel>().InitUser(new ASObject
        {
            { "id", 8 },
            { "nickname", "青龙剑客" },
            { "level", 40 },
            { "formList", new object[] { Tactics(11, 1, 3, 40, 1, 1), Tactics(12, 2, 3, 10, 0, 1), Tactics(13, 3, 1, 0, 0, 0), Tactics(14, 4, 1, 0, 0, 0) } },
            { "fragmentList", new object[] { Fragment(21, 1001, 8), Fragment(23, 1003, 5), Fragment(24, 1004, 2) } },
        });

        // The server starts last, on Data, so the reply files a test writes after construction are
        // there when the screen asks.
        Server = TestWorld.Serve(Data);
    }

    /// <summary>
    /// Gives the player stones (tier 11 of XmlFushiSet): 31 青龙石 (slot 1) +1 in tier 11, 33 青龙石 +2
    /// free, 34-36 朱雀石 (slot 3) +1 free; and the tables they need.
    /// </summary>
    public void AddStones()
    {
        // Both stones belong to suit 11, the XmlFushiSet row parsed just below.
        XmlModel.Parse("XmlFushi", "<XmlFushi>" +
            "<item id=\"5001\" name=\"青龙石\" head_icon=\"fs_1\" quality=\"2\" minor_type=\"1\" suit=\"11\" sell_able=\"1\" sell_num=\"50\" stat_max=\"1,200\"/>" +
            "<item id=\"5003\" name=\"朱雀石\" head_icon=\"fs_3\" quality=\"3\" minor_type=\"3\" suit=\"11\" sell_able=\"1\" sell_num=\"80\" stat_max=\"6,50\"/>" +
            "</XmlFushi>");
        // Replaces the empty XmlFushiSet from the constructor.
        XmlModel.Parse("XmlFushiSet", "<XmlFushiSet><item id=\"11\" suit=\"2,1,100|6,6,50\" suit_desc=\"2件：气血+100|6件：攻击+50\"/></XmlFushiSet>");
        XmlModel.Parse("XmlItemDirect", "<XmlItemDirect><item id=\"12091\" name=\"鉴定符\"/></XmlItemDirect>");
        // Five stones are set into the existing Stones model. Stone 31 has suit 11 and counts as
        // inserted (its row is flagged in the inventory test); the others have suit 0. Values
        // 1500, 800 and 300 show as +150, +80 and +30.
        ObjectHelper.SetValue(ModelManager.GetModel<GlobalModel>().Stones, new object[]
        {
            Stone(31, 5001, 1, 11, 1, 1500), Stone(33, 5001, 2, 0, 1, 800),
            Stone(34, 5003, 1, 0, 1, 300), Stone(35, 5003, 1, 0, 1, 300), Stone(36, 5003, 1, 0, 1, 300),
        });
    }

    /// <summary>
    /// A stone of one washed attribute (type 1 for 青龙石, 6 for 朱雀石) of value/10.
    /// </summary>
    public static ASObject Stone(int etid, int itemId, int level, int suit, int num, int value)
    {
        // The wash type is 1 for item 5001 and 6 for any other item; the inventory test expects
        // value 800 to show as "气血: +80".
        ASObject wash = new ASObject { { "type", itemId == 5001 ? 1 : 6 }, { "value", value }, { "cu", 10 } };
        return new ASObject { { "etid", etid }, { "item_id", itemId }, { "level", level }, { "num", num }, { "suit", suit }, { "is_can", 1 }, { "wash_add", new object[] { wash } } };
    }

    /// <summary>
    /// The JSON of a stone as Stone makes it.
    /// </summary>
    public static string StoneJson(int etid, int itemId, int level, int suit, int num, int value)
    {
        // Builds the same keys, the same order and the same 1-or-6 type rule as Stone; a change to
        // one has to be made in the other too.
        return "{\"etid\": " + etid + ", \"item_id\": " + itemId + ", \"level\": " + level + ", \"num\": " + num + ", \"suit\": " + suit +
            ", \"is_can\": 1, \"wash_add\": [{\"type\": " + (itemId == 5001 ? 1 : 6) + ", \"value\": " + value + ", \"cu\": 10}]}";
    }

    /// <summary>
    /// One formList entry; fid is the XmlFormation id (fid 1 is 天覆阵), and combine 0 is given to the
    /// two formations the player still holds only in fragments.
    /// </summary>
    public static ASObject Tactics(int tid, int fid, int level, int exp, int isOn, int combine)
    {
        return new ASObject { { "tid", tid }, { "fid", fid }, { "level", level }, { "exp", exp }, { "is_on", isOn }, { "combine", combine } };
    }

    /// <summary>
    /// One fragmentList entry; itemId is an XmlFormationFragment id, so 1001 is a fragment of
    /// formation 1.
    /// </summary>
    public static ASObject Fragment(int etid, int itemId, int num)
    {
        return new ASObject { { "etid", etid }, { "item_id", itemId }, { "num", num } };
    }

    /// <summary>
    /// The file is named after the request it answers, for example "31-10.json" for dest 31, cmd
    /// 10.
    /// </summary>
    public void Write(string file, string json)
    {
        File.WriteAllText(Path.Combine(Data, file), json);
    }

    /// <summary>
    /// Opens the Tactics module and waits for the browser to show the active formation.
    /// </summary>
    public void Open()
    {
        ModuleManager.Show("Tactics");
        // Polls until the bottom name label reads 天覆阵, the formation with is_on 1; on timeout it
        // throws with the printed output and a dump of the scene.
        if (!Player.RunUntil(() => Label("Modules/Tactics/Check/Bottom/Name/Label") == "天覆阵"))
        {
            throw new Exception("the formation browser did not open:\n" + Output + Player.Show());
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the path is missing, so RunUntil predicates can poll
    /// before the object exists.
    /// </summary>
    public static string Label(string path)
    {
        GameObject go = Player.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// The texts of the shown labels under path, in tree order.
    /// </summary>
    public static List<string> Labels(string path)
    {
        GameObject go = Player.Find(path);
        // GetComponentsInChildren without includeInactive skips labels on inactive objects; a
        // missing path gives an empty list.
        return go == null ? new List<string>() : go.GetComponentsInChildren<UILabel>().Select(label => label.text).ToList();
    }

    /// <summary>
    /// The socket requests the server got, "dest-cmd {json}".
    /// </summary>
    public List<string> Requests()
    {
        // Drops the HTTP entries that start with "GET " or "POST ", keeping the socket entries in
        // log order.
        return Server.Log.Where(entry => !entry.StartsWith("GET ") && !entry.StartsWith("POST ")).ToList();
    }

    public static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        // activeInHierarchy is false when the object or any parent is inactive; a missing path
        // also gives false.
        return go != null && go.activeInHierarchy;
    }

    public void Dispose()
    {
        // Stops the connection and server, clears the player and models, and deletes Data.
        TestWorld.End(Server, Data);
    }
}
