using System.Collections.Generic;

public static partial class ModelManager
{
    /// <summary>
    /// The exploration's model, reached by its screens as ModelManager.Explore.ExploreModel.
    /// </summary>
    public static class Explore
    {
        /// <summary>
        /// Exploration (探索): the area nodes, the running exploration with its per-second countdown,
        /// its encounters, totals and battle reports, and the shop that takes paper (福纸). Every
        /// request goes to dest 35; a refused one shows its message.
        /// </summary>
        public class ExploreModel : Model
        {
            public const string GET_INFO = "GetInfo";
            public const string UPDATE_AREA = "UpdateArea";
            public const string UPDATE_TIME = "UpdateTime";
            public const string GET_TOTAL = "GetTotal";
            public const string GET_MEETING = "GetMeeting";
            public const string MEETING_SUCCEED = "MeetingSucceed";
            public const string GET_REPORT = "GetReport";
            public const string CLOSE_AREA = "CloseArea";
            public const string EXCHANGE_SUCCEED = "ExchangeSucceed";

            private const int DEST = 35;
            private const int CMD_INFO = 1;
            private const int CMD_EXPLORE = 2;
            private const int CMD_REFRESH = 3;
            private const int CMD_TOTAL = 4;
            private const int CMD_MEETING = 5;
            private const int CMD_ANSWER = 6;
            private const int CMD_REPORT = 7;
            private const int CMD_CHECK_REPORT = 8;
            private const int CMD_CLOSE = 9;
            private const int CMD_EXCHANGE = 10;

            /// <summary>
            /// The player's paper (福纸), the shop's currency.
            /// </summary>
            public int Paper;

            /// <summary>
            /// The area nodes (ExploreNodeValue).
            /// </summary>
            public ListCollection Nodes;

            /// <summary>
            /// The exploration the player has started and not yet closed, else null. Refreshes update
            /// this one instance, so the screens holding it see the change.
            /// </summary>
            public ExploreAreaValue Area;

            /// <summary>
            /// The pending encounters (ExploreAdvValue); an answered one leaves the list.
            /// </summary>
            public ListCollection Advs;

            private SocketManager mSocketManager;
            private bool mTicking;

            public ExploreModel()
            {
                mSocketManager = SocketManager.GetInstance();
                mSocketManager.RegisterCallback(DEST, CMD_INFO, OnGetInfo);
                mSocketManager.RegisterCallback(DEST, CMD_EXPLORE, OnUpdateArea);
                mSocketManager.RegisterCallback(DEST, CMD_REFRESH, OnUpdateArea);
                mSocketManager.RegisterCallback(DEST, CMD_TOTAL, OnGetTotal);
                mSocketManager.RegisterCallback(DEST, CMD_MEETING, OnGetMeeting);
                mSocketManager.RegisterCallback(DEST, CMD_ANSWER, OnAnswerMeeting);
                mSocketManager.RegisterCallback(DEST, CMD_REPORT, OnGetReport);
                mSocketManager.RegisterProtocol(DEST, CMD_CHECK_REPORT, typeof(BattleFightValue));
                mSocketManager.RegisterCallback(DEST, CMD_CHECK_REPORT, OnCheckReport);
                mSocketManager.RegisterCallback(DEST, CMD_CLOSE, OnCloseArea);
                mSocketManager.RegisterCallback(DEST, CMD_EXCHANGE, OnExchange);
            }

            /// <summary>
            /// The shop's goods: every row of XmlExploreShop.
            /// </summary>
            public List<XmlExploreShop> Shops
            {
                get { return XmlModel.GetAll<XmlExploreShop>(); }
            }

            #region requests

            public void DoGetInfo()
            {
                mSocketManager.PushMessage(DEST, CMD_INFO);
            }

            /// <summary>
            /// Starts exploring the area for time seconds.
            /// </summary>
            public void DoExplore(int areaId, int time)
            {
                ASObject data = new ASObject();
                data["area_id"] = areaId;
                data["time"] = time;
                mSocketManager.PushMessage(DEST, CMD_EXPLORE, data);
            }

            public void DoRefresh()
            {
                mSocketManager.PushMessage(DEST, CMD_REFRESH);
            }

            public void DoGetTotal()
            {
                mSocketManager.PushMessage(DEST, CMD_TOTAL);
            }

            public void DoGetMeeting()
            {
                mSocketManager.PushMessage(DEST, CMD_MEETING);
            }

            /// <summary>
            /// Answers the encounter with option select (1 or 2).
            /// </summary>
            public void DoMeeting(ExploreAdvValue adv, int select)
            {
                ASObject data = new ASObject();
                data["advid"] = adv.advid;
                data["select"] = select;
                mSocketManager.PushMessage(DEST, CMD_ANSWER, data);
            }

            public void DoGetReport()
            {
                mSocketManager.PushMessage(DEST, CMD_REPORT);
            }

            /// <summary>
            /// Asks for the battle of the report, found by its time, to replay it.
            /// </summary>
            public void DoCheckReport(ExploreReportValue report)
            {
                ASObject data = new ASObject();
                data["btime"] = report.btime;
                mSocketManager.PushMessage(DEST, CMD_CHECK_REPORT, data);
            }

            public void DoCloseArea()
            {
                mSocketManager.PushMessage(DEST, CMD_CLOSE);
            }

            public void DoExchange(int shopId, int num)
            {
                ASObject data = new ASObject();
                data["id"] = shopId;
                data["num"] = num;
                mSocketManager.PushMessage(DEST, CMD_EXCHANGE, data);
            }

            #endregion

            /// <summary>
            /// Stops the countdown and forgets the exploration; the next GetInfo brings it back.
            /// </summary>
            public void Clear()
            {
                StopTimer();
                Area = null;
            }

            public override void Destroy()
            {
                StopTimer();
                base.Destroy();
            }

            #region replies

            private void OnGetInfo(ASObject response, ASObject request)
            {
                if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    return;
                }
                Paper = (int)response["paper"];
                Nodes = new ListCollection(ObjectHelper.Get<List<ExploreNodeValue>>(response["nodelist"]));
                if (response.ContainsKey("area"))
                {
                    SetArea(ObjectHelper.Get<ExploreAreaValue>(response["area"]));
                }
                NotifyAnObserver(GET_INFO, Nodes);
            }

            private void OnUpdateArea(ASObject response, ASObject request)
            {
                if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    return;
                }
                SetArea(ObjectHelper.Get<ExploreAreaValue>(response["area"]));
                NotifyAnObserver(UPDATE_AREA, Area);
            }

            private void OnGetTotal(ASObject response, ASObject request)
            {
                if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    NotifyAnObserver(GET_TOTAL, ObjectHelper.Get<ExploreTotalValue>(response["total"]));
                }
            }

            private void OnGetMeeting(ASObject response, ASObject request)
            {
                if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    Advs = new ListCollection(ObjectHelper.Get<List<ExploreAdvValue>>(response["advlist"]));
                    NotifyAnObserver(GET_MEETING, Advs);
                }
            }

            /// <summary>
            /// The answered encounter leaves the list and the area takes the count left; the reply's
            /// message tells what the choice brought.
            /// </summary>
            private void OnAnswerMeeting(ASObject response, ASObject request)
            {
                if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    return;
                }
                LabelAlert.Show(ObjectHelper.Get<ActionResult>(response["actionResult"]).msg);
                int advid = (int)request["advid"];
                foreach (ExploreAdvValue adv in Advs)
                {
                    if (adv.advid == advid)
                    {
                        Advs.Remove(adv);
                        break;
                    }
                }
                if (Area != null)
                {
                    Area.adv_cout = (int)response["adv_cout"];
                }
                NotifyAnObserver(MEETING_SUCCEED, Area);
            }

            private void OnGetReport(ASObject response, ASObject request)
            {
                if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    NotifyAnObserver(GET_REPORT, new ListCollection(ObjectHelper.Get<List<ExploreReportValue>>(response["reportlist"])));
                }
            }

            /// <summary>
            /// The replay's fight (a protobuf BattleFightValue) opens the battle scene over this
            /// module; a refused replay shows its message.
            /// </summary>
            private void OnCheckReport(ASObject response, ASObject request)
            {
                BattleFightValue fight = (BattleFightValue)response["data"];
                if (ActionResult.Check(fight.actionResult, ActionResult.Type.LABEL))
                {
                    ModuleManager.Show("Battle", fight, false);
                }
            }

            private void OnCloseArea(ASObject response, ASObject request)
            {
                if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    Clear();
                    NotifyAnObserver(CLOSE_AREA, null);
                }
            }

            private void OnExchange(ASObject response, ASObject request)
            {
                if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
                {
                    Paper = (int)response["paper"];
                    NotifyAnObserver(EXCHANGE_SUCCEED, Paper);
                }
            }

            #endregion

            #region countdown

            /// <summary>
            /// A new exploration replaces the held one; a refresh of the same one takes its times and
            /// counts and appends the events whose idx is above the last one held.
            /// </summary>
            private void SetArea(ExploreAreaValue value)
            {
                if (Area == null || Area.area_id != value.area_id)
                {
                    Area = value;
                }
                else
                {
                    Area.ctime = value.ctime;
                    Area.nexttime = value.nexttime;
                    Area.adv_cout = value.adv_cout;
                    Area.battle_num = value.battle_num;
                    int last = Area.eventlist.Count > 0 ? Area.eventlist[Area.eventlist.Count - 1].idx : int.MinValue;
                    foreach (ExploreEventValue e in value.eventlist)
                    {
                        if (e.idx > last)
                        {
                            Area.eventlist.Add(e);
                        }
                    }
                }
                if (Area.ctime > 0 && !mTicking)
                {
                    mTicking = true;
                    UpdateManager.GetInstance().AddTimerHandler(OnTick, 1f, -1);
                }
            }

            /// <summary>
            /// Each second: both times count down. When the exploration runs out the area is sent
            /// again (its log ends); when the next event is due, the area is refreshed.
            /// </summary>
            private void OnTick()
            {
                if (Area == null || Area.ctime <= 0)
                {
                    StopTimer();
                    return;
                }
                Area.ctime--;
                if (Area.ctime == 0)
                {
                    StopTimer();
                    NotifyAnObserver(UPDATE_AREA, Area);
                    return;
                }
                if (Area.nexttime > 0)
                {
                    Area.nexttime--;
                    if (Area.nexttime == 0)
                    {
                        DoRefresh();
                    }
                }
                NotifyAnObserver(UPDATE_TIME, Area);
            }

            private void StopTimer()
            {
                if (mTicking)
                {
                    mTicking = false;
                    UpdateManager.GetInstance().RemoveTimerHandler(OnTick);
                }
            }

            #endregion
        }
    }
}
