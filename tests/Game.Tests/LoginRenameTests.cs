using UnityEngine;
using Xunit;

public class LoginRenameTests : IDisposable
{
    private readonly string mData = LoginStandIn.Use();

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void RenamingThrough1_10ChangesThePlayersNameInTheCity()
    {
        LoginStandIn.Write(mData, "1-10.json", "{\"result\": 1}");
        LoginStandIn.EnterMain();

        // The rename goes through the model, not the screen.
        ModelManager.GetModel<LoginModel>().DoChangeName("白虎侠");

        Assert.True(Player.RunUntil(() => LoginStandIn.Label("Modules/Main/Name") == "白虎侠"));
        Assert.Contains("1-10 {\"nickname\":\"白虎侠\"}", LoginStandIn.Requests());
        // A successful rename changes both the city label and the main hero's name.
        Assert.Equal("白虎侠", ModelManager.GetModel<GlobalModel>().GetMainHero().hero_name);
    }

    [Fact]
    public void ARefusedRenameShowsWhyAndKeepsTheName()
    {
        LoginStandIn.Write(mData, "1-10.json", "{\"result\": 0, \"msg\": \"名字已被使用\"}");
        LoginStandIn.EnterMain();

        ModelManager.GetModel<LoginModel>().DoChangeName("白虎侠");

        Assert.True(Player.RunUntil(() => Player.Show("Popups").Contains("名字已被使用")));
        Assert.Equal("青龙剑客", LoginStandIn.Label("Modules/Main/Name"));
    }
}
