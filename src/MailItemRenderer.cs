/// <summary>
/// One mail row: sender, text and time, with the buttons its kind offers (go to the arena or the
/// treasure hunt, reply, agree or refuse). The Get_more_mail item is the row that loads the next page.
/// </summary>
public class MailItemRenderer : UIItemRenderer
{
    public const string Click_go_to_arena = "Click_go_to_arena";
    public const string Click_go_to_indiana = "Click_go_to_indiana";
    public const string Click_friend_reply = "Click_friend_reply";
    /// <summary>
    /// This string is also the data of the more row itself, because MailModel adds it to a tab's
    /// list after the mail, so CommitData gets a non-MailValue for that row.
    /// </summary>
    public const string Get_more_mail = "Get_more_mail";

    private UIButton mGo;
    private UIButton mReply;
    private UIButton mAgree;
    private UIButton mRefuse;
    private UIButton mMore;

    protected override void Start()
    {
        mGo = UnityHelper.GetButton(transform, "Go");
        mReply = UnityHelper.GetButton(transform, "Reply");
        mAgree = UnityHelper.GetButton(transform, "Agree");
        mRefuse = UnityHelper.GetButton(transform, "Refuse");
        mMore = UnityHelper.GetButton(transform, "More");
        EventDelegate.Add(mGo.onClick, OnGo);
        EventDelegate.Add(mReply.onClick, OnReply);
        EventDelegate.Add(mAgree.onClick, OnAgree);
        EventDelegate.Add(mRefuse.onClick, OnRefuse);
        EventDelegate.Add(mMore.onClick, OnMore);
        base.Start();
    }

    protected override void CommitData()
    {
        MailValue mail = mData as MailValue;
        // Any data that is not a MailValue, such as the Get_more_mail string, hides the whole mail
        // part and leaves only the More button visible.
        UnityHelper.GetObject(this, "Mail").SetActive(mail != null);
        mMore.gameObject.SetActive(mail == null);
        // Agree and Refuse show only while status is 0; once MailModel's answer callback sets
        // status to 1, recommitting the row hides both.
        bool answer = mail != null && mail.status == 0 && (mail.ctype == "friend_apply" || mail.ctype == "family_invite");
        mGo.gameObject.SetActive(mail != null && (mail.ctype == "arena" || mail.ctype == "indiana"));
        mReply.gameObject.SetActive(mail != null && mail.ctype == "friend");
        mAgree.gameObject.SetActive(answer);
        mRefuse.gameObject.SetActive(answer);
        if (mail != null)
        {
            UnityHelper.GetLabel(this, "Mail/Name").text = mail.from_name;
            UnityHelper.GetLabel(this, "Mail/Content").text = mail.content;
            UnityHelper.GetLabel(this, "Mail/Time").text = mail.time;
        }
    }

    private void OnGo()
    {
        AudioManager.PlayButtonSound();
        MailValue mail = (MailValue)mData;
        // Go is shown only for arena and indiana mail, so every ctype other than arena is sent as
        // the indiana event.
        eventHandler(mail.ctype == "arena" ? Click_go_to_arena : Click_go_to_indiana, mail);
    }

    private void OnReply()
    {
        AudioManager.PlayButtonSound();
        eventHandler(Click_friend_reply, mData);
    }

    private void OnAgree()
    {
        Answer(1);
    }

    private void OnRefuse()
    {
        Answer(2);
    }

    /// <summary>
    /// ctype 1 agrees, 2 refuses; friend requests go as "Friends", guild invites as "Gang_invite".
    /// </summary>
    private void Answer(int ctype)
    {
        AudioManager.PlayButtonSound();
        MailValue mail = (MailValue)mData;
        ASObject request = new ASObject();
        // MailModel's answer callback matches this id to mark every copy of the mail done in all
        // tabs.
        request["id"] = mail.id;
        request["ctype"] = ctype;
        // Only friend_apply and family_invite rows show these buttons, so every other ctype
        // reaching here is treated as a guild invite.
        eventHandler(mail.ctype == "friend_apply" ? "Friends" : "Gang_invite", request);
    }

    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        // No mail is passed, because the event type alone tells the listener to ask for the next
        // page.
        eventHandler(Get_more_mail, null);
    }
}
