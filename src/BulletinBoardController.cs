/// <summary>
/// Shows the bulletin board list and closes when the start button is clicked. Start finds the
/// button and list and sets the item renderer. It then subscribes to the model before requesting
/// the list, so the reply's ListCollection goes straight into the list. OnDestroy removes that
/// subscription.
/// </summary>
public class BulletinBoardController : Controller 
{
	 private UIButton mGameStartBtn;
    private UIAdaptiveListContent mList;
    private BulletinBoardModel mModel;

    protected override void Start()
    {
        InitializeView();
        base.Start();
        mModel = ModelManager.GetModel<BulletinBoardModel>();
        mModel.AddObserver(BulletinBoardConst.GET_BOARDS_LIST_SUCC, OnGetBoardsListSucc);
        mModel.DoGetBoardsList();

        EventDelegate.Add(mGameStartBtn.onClick, OnGameStart);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(BulletinBoardConst.GET_BOARDS_LIST_SUCC, OnGetBoardsListSucc);
        }
        base.OnDestroy();
    }
	
	private void InitializeView()
    {
        mGameStartBtn = UnityHelper.GetButton(transform, "GameStartBtn");
        mList = UnityHelper.Get<UIAdaptiveListContent>(transform, "Panel/ListContent");
        mList.ItemRenderer = Load(BulletinBoardConst.BULLETIN_BOARD_ITEM_RENDERER);
    }

    void OnGetBoardsListSucc(object data)
    {
        mList.DataProvider = data as ListCollection;
    }

    private void OnGameStart()
    {
        // Destroying the object closes the board, and through OnDestroy it also drops the model
        // subscription.
        Destroy(gameObject);
    }
}

public class BulletinBoardConst 
{
	public const string	BULLETIN_BOARD_ITEM_RENDERER     =  "BulletinBoardItemRenderer";
    public const string GET_BOARDS_LIST_SUCC             =  "Get_boards_list_succ";
}
