using UnityEngine;

/// <summary>
/// One cell of a collection page (HeroBuffController): the treasure's name and bonus, the
/// activated mark (activate 2) or the can-activate effect (activate 1); a click raises CLICK_HERO with
/// the entry.
/// </summary>
public class HeroBuffItemRenderer : UIItemRenderer
{
    public const string CLICK_HERO = "click_hero";

    private UILabel mName;
    private UILabel mBuff;
    private GameObject mActivated;
    private GameObject mEffect;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mBuff = UnityHelper.GetLabel(transform, "Buff");
        mActivated = UnityHelper.GetObject(transform, "Activated");
        mEffect = UnityHelper.GetObject(transform, "Effect");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {
        CollectInfoVO vo = mData as CollectInfoVO;
        if (vo != null)
        {
            mName.text = XmlModel.Get<XmlItemTreasure>(vo.id).name;
            mBuff.text = vo.buff;
            mActivated.SetActive(vo.activate == 2);
            mEffect.SetActive(vo.activate == 1);
        }
    }

    private void OnClickItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        eventHandler(CLICK_HERO, mData);
    }
}
