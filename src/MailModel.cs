using System.Collections.Generic;

/// <summary>
/// Mail on command group 50: 1 a page of one tab's mail {mtype, page_id} (mtype all 3, battle 4,
/// friend 5, guild 6), 2 answer a friend request, 3 answer a guild invite, 4 send a mail. Each tab
/// keeps the mail of the pages loaded so far, ended by the MailItemRenderer.Get_more_mail row.
/// </summary>
public class MailModel : Model
{
    public const string Get_mail_list_succ = "Get_mail_list_succ";
    public const string No_mail = "No_mail";
    public const string Update_mail = "Update_mail";

    public int allPage;
    public int fightPage;
    public int friendsPage;
    public int familyPage;

    /// <summary>
    /// Set before asking for another page: the next DoGetMailList asks the server even when the tab
    /// has mail already; otherwise a tab that has mail shows what it has.
    /// </summary>
    public bool invalidate;

    private SocketManager mSocketManager;
    private Dictionary<int, ListCollection> mMail = new Dictionary<int, ListCollection>();

    public MailModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(50, 1, GetMailListCallback, true);
        mSocketManager.RegisterCallback(50, 2, DealMailCallback, true);
        mSocketManager.RegisterCallback(50, 3, DealMailCallback, true);
        mSocketManager.RegisterCallback(50, 4, SendNewMailCallback, true);
    }

    /// <summary>
    /// Empties every tab and starts each at page 1; the inbox calls it when it opens.
    /// </summary>
    public void CreateAllMail()
    {
        mMail.Clear();
        for (int mtype = 3; mtype <= 6; mtype++)
        {
            mMail[mtype] = new ListCollection();
        }
        allPage = 1;
        fightPage = 1;
        friendsPage = 1;
        familyPage = 1;
        invalidate = false;
    }

    public ListCollection GetAllMail()
    {
        return mMail[3];
    }

    public ListCollection GetFightMail()
    {
        return mMail[4];
    }

    public ListCollection GetFriendMail()
    {
        return mMail[5];
    }

    public ListCollection GetFamilyMail()
    {
        return mMail[6];
    }

    public void DoGetMailList(ASObject request)
    {
        ListCollection list = mMail[(int)request["mtype"]];
        if (!invalidate && list.Count > 0)
        {
            NotifyAnObserver(Get_mail_list_succ, list);
            return;
        }
        invalidate = false;
        mSocketManager.PushMessage(50, 1, request);
    }

    /// <summary>
    /// The page's mail goes before the more row. An empty page after the first is No_mail; an empty
    /// first page is an empty list.
    /// </summary>
    private void GetMailListCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response["actionResult"], true))
        {
            return;
        }
        object[] source = (object[])response["mailList"];
        if (source.Length == 0 && (int)request["page_id"] > 1)
        {
            NotifyAnObserver(No_mail);
            return;
        }
        ListCollection list = mMail[(int)request["mtype"]];
        list.Remove(MailItemRenderer.Get_more_mail);
        for (int i = 0; i < source.Length; i++)
        {
            list.Add(ObjectHelper.Get<MailValue>(source[i]));
        }
        if (list.Count > 0)
        {
            list.Add(MailItemRenderer.Get_more_mail);
        }
        NotifyAnObserver(Get_mail_list_succ, list);
    }

    /// <summary>
    /// request: id of the friend-request mail, ctype 1 agree or 2 refuse.
    /// </summary>
    public void DoDealMailCtypel(ASObject request)
    {
        mSocketManager.PushMessage(50, 2, request);
    }

    /// <summary>
    /// request: id of the guild-invite mail, ctype 1 agree or 2 refuse.
    /// </summary>
    public void DoAssetFamilyInvite(ASObject request)
    {
        mSocketManager.PushMessage(50, 3, request);
    }

    /// <summary>
    /// An answered mail is done (status 1) in every tab that holds it; each copy goes to Update_mail.
    /// </summary>
    private void DealMailCallback(ASObject response, ASObject request)
    {
        if (!ActionResult.Check(response["actionResult"], true))
        {
            return;
        }
        foreach (ListCollection list in mMail.Values)
        {
            foreach (object item in list)
            {
                MailValue mail = item as MailValue;
                if (mail != null && mail.id == (int)request["id"])
                {
                    mail.status = 1;
                    NotifyAnObserver(Update_mail, mail);
                }
            }
        }
    }

    /// <summary>
    /// request: to_id of the receiver, content.
    /// </summary>
    public void DoSendNewMail(ASObject request)
    {
        mSocketManager.PushMessage(50, 4, request);
    }

    private void SendNewMailCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            LabelAlert.Show("发送成功");
        }
    }
}
