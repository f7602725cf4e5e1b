using UnityEngine;
using Xunit;

public class AccPayTests : IDisposable
{
    private readonly string mData = LoginStandIn.Use();
    private readonly AccPayModel mModel;
    private AccPayVO mList;
    private object mGold;

    public AccPayTests()
    {
        LoginStandIn.Write(mData, "25-4.json", "{\"actionResult\": {\"result\": 1}, \"pgold\": 300, \"time_str\": \"6月1日-6月7日\", \"listvo\": [{\"gold\": 100}, {\"gold\": 500}]}");
        LoginStandIn.Write(mData, "25-5.json", "{\"result\": 1}");
        SocketManager.GetInstance().Start("127.0.0.1", LoginStandIn.Server.SocketPort);
        mModel = ModelManager.GetModel<AccPayModel>();
        mModel.AddObserver("GetAccPayListResult", data => mList = (AccPayVO)data);
        mModel.AddObserver("GetAccPayRewardResult", data => mGold = data);
        mModel.Rewards = new List<List<ResourceValue>>
        {
            new List<ResourceValue> { new ResourceValue { ctype = "silver", num = 1000 } },
            new List<ResourceValue> { new ResourceValue { ctype = "gold", num = 88 } },
        };
        mModel.Index = 1;
    }

    public void Dispose()
    {
        LoginStandIn.Reset();
    }

    [Fact]
    public void TheListArrivesAndAClaimShowsTheRowsRewardAndTellsItsGold()
    {
        mModel.DoGetAccPayListRequest();
        Assert.True(Player.RunUntil(() => mList != null));
        Assert.Equal(300, mList.pgold);
        Assert.Equal("6月1日-6月7日", mList.time_str);
        Assert.Equal(new[] { 100, 500 }, mList.listvo.Select(row => row.gold));

        mModel.DoGetAccPayRewardRequest(new ASObject { { "gold", 500 } });

        Assert.True(Player.RunUntil(() => mGold != null));
        // The 25-5 reply carries no gold, so the 500 reported here comes from the request's
        // argument.
        Assert.Equal(500, mGold);
        Assert.Contains("25-5 {\"gold\":500}", LoginStandIn.Requests());
        Assert.True(LoginStandIn.Shown("Popups/RewardPopup"));
        // Each reward row holds one entry, so the popup's list is expected to hold a single item.
        Assert.Single(Player.Find("Popups/RewardPopup/ScrollView/ListContent").GetComponent<UIListContent>().DataProvider);
    }

    [Fact]
    public void ARefusedClaimShowsNoRewardAndTellsNothing()
    {
        // This overrides the constructor's 25-5 reply before any request, so the claim is refused.
        LoginStandIn.Write(mData, "25-5.json", "{\"result\": 0, \"msg\": \"累计充值未达到\"}");

        mModel.DoGetAccPayRewardRequest(new ASObject { { "gold", 500 } });

        // No observer fires on refusal, so the test waits for the request itself. It then runs 20
        // frames before checking that nothing appeared.
        Assert.True(LoginStandIn.Server.WaitForRequest("25-5 ", 5000));
        Player.Frames(20);
        Assert.Null(mGold);
        Assert.Null(Player.Find("Popups/RewardPopup"));
    }
}
