/// <summary>
/// Requests the bulletin board list. On a reply with result 1, each listVO entry becomes a
/// BoardsNewsInfoValue and the ListCollection goes to observers in the same order. Any other result
/// shows the server message.
/// </summary>
public class BulletinBoardModel : Model
{
	SocketManager mSocketManager;
	public BulletinBoardModel() : base()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(28, BulletinBoardCMD.GET_BOARDS_LIST, GetBoardsListCallback);
    }

    public void GetBoardsListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // listVO must arrive as an object array for this cast.
            object[] objects = (object[])response["listVO"];
            ListCollection objs = new ListCollection();
            for (int i = 0; i < objects.Length; ++i )
            {
                BoardsNewsInfoValue obj = ObjectHelper.Get<BoardsNewsInfoValue>(objects[i]);
                objs.Add(obj);
            }
            NotifyAnObserver(BulletinBoardConst.GET_BOARDS_LIST_SUCC, objs);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    public void DoGetBoardsList()
    {
        // An empty ASObject is sent rather than null, unlike the boss battle requests.
        ASObject obj = new ASObject();
        mSocketManager.PushMessage(28, BulletinBoardCMD.GET_BOARDS_LIST, obj);
    }
	
}

public class BulletinBoardCMD 
{
	public const int GET_BOARDS_LIST	= 1;
}
