/*
 * Shows a boss's dragon as a half-length hero portrait that floats up and down. The texture is
 * loaded in CommitData from the hero named by the XmlBoss data's dragon_id.
 */
using UnityEngine;

public class DragonBossBattleItemRenderer : UIItemRenderer
{
	private UITexture mBody;

	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
        // The tween moves the body 20 units up over 1.5 s, and PingPong then swings it back and
        // forth for as long as it runs.
        TweenPosition.Begin(mBody.gameObject, 1.5f, new Vector3(mBody.transform.localPosition.x, mBody.transform.localPosition.y+20, 0f));
        TweenPosition tp=mBody.GetComponent<TweenPosition>();
        tp.style = UITweener.Style.PingPong;
        
		base.Start();
	}

    protected override void CommitData()
    {
        base.CommitData();
        // CommitData uses mBody, so it relies on Start having run first.
        XmlBoss boss = (XmlBoss)mData;
        XmlHero xmlHero=XmlModel.Get<XmlHero>(boss.dragon_id);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.halflen_img));
    }
}
