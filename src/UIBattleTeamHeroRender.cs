/*
 * Drives one hero card on the team battle board: a half-body portrait, a nickname, an HP bar and
 * movement. MoveTo walks at a fixed speed through Update, which runs only while a walk is pending
 * and snaps to the target at the end; the other moves use position and rotation tweens.
 * mSavePosition holds the card's home slot. MoveToChannel or a finished walk sets it, and
 * MoveToCenter and MoveToOriginal read it.
 */
using UnityEngine;

public class UIBattleTeamHeroRender : UIScriptBehaviour
{
    /// <summary>
    /// Called once when a MoveTo walk ends and then cleared, so it must be set again for each walk.
    /// </summary>
    public EventDelegate.Callback onMoveFinish;

    /// <summary>
    /// Walk speed in local units per second; MoveToChannel also uses it as the row's distance from
    /// the centre.
    /// </summary>
    const float MoveSpeed = 200;

    UIHeroHalfBodyRender mRender;
    UIProgressBar mHPProgress;
    UILabel mNickname;
    Animation mAnimation;

    int mChannel;
    bool mIdle;
    float mMoveTime;
    Vector3 mMoveSpeed;
    Vector3 mMoveTarget;
    int mMaxHP;
    int mCurrentHP;
    string mName;
    Vector3 mSavePosition;
    BattleDirection mDirection = BattleDirection.Self;

    #region override methods

    protected override void Start()
    {
        mRender = UnityHelper.Get<UIHeroHalfBodyRender>(transform, "HeroRender");
        mHPProgress = UnityHelper.Get<UIProgressBar>(transform, "HPProgressBar");
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mAnimation = GetComponent<Animation>();

        base.Start();
        // Keeps Update off unless MoveTo has already run before Start.
        enabled = mMoveTime > 0;
    }

    protected override void CommitData()
    {
        BattleCardValue value = mData as BattleCardValue;
        if (value != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
            mRender.Data = hero;
            Vector3 position = new Vector3(0, -110, 0);
            // Enemy names sit above the card at y 140; own names sit below it at y −110.
            if (mDirection == BattleDirection.Enemy)
            {
                position.y = 140;
            }
            mNickname.transform.localPosition = position;
            mNickname.text = mName;
            // A hero missing from the table keeps the label's colour.
            if (hero != null)
            {
                mNickname.color = ColorConfig.GetColor(hero.quality);
            }
            // New data resets HP to full.
            mMaxHP = value.hp;
            mCurrentHP = value.hp;
            mHPProgress.value = 1;
        }
    }

    /// <summary>
    /// Subtracts the elapsed time each frame. The last step can overshoot, and setting the position
    /// to mMoveTarget corrects that.
    /// </summary>
    void Update()
    {
        mMoveTime -= Time.deltaTime;
        if (mMoveTime > 0)
        {
            Vector3 offset = mMoveSpeed * Time.deltaTime;
            transform.localPosition += offset;
        }
        else
        {
            WalkFinish();
            enabled = false;
            // The target is saved, so MoveToOriginal and MoveToCenter use the slot the walk ended
            // at, not the pre-snap point.
            mSavePosition = mMoveTarget;
            transform.localPosition = mMoveTarget;

            if (onMoveFinish != null)
            {
                onMoveFinish();
                onMoveFinish = null;
            }
        }
    }

    #endregion

    void WalkStart()
    {
        mAnimation.enabled = true;
        mAnimation.Play("CardMove");
    }

    void WalkFinish()
    {
        transform.localScale = Vector3.one;
        mAnimation.enabled = false;
        mAnimation.Stop();
    }

    public Vector3 GetPosition(Transform parent)
    {
        return parent.InverseTransformPoint(transform.position);
    }

    public void MoveToChannel(int channel)
    {
        float y = mDirection == BattleDirection.Self ? -MoveSpeed : MoveSpeed;
        // channel % 3 picks x: 0 → −180, 1 → 0, 2 → 180, so channel 4 lands at 0. Own cards sit at
        // y −200 and enemy cards at y 200.
        Vector3 dest = new Vector3(-180 + channel % 3 * 180, y, 0);
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, dest);
        tween.method = UITweener.Method.EaseOut;
        mSavePosition = dest;
    }

    public void MoveToCenter(EventDelegate.Callback onFinish)
    {
        Vector3 pos = new Vector3();
        pos.x = mSavePosition.x;
        // Keeps the slot's x and moves in to y −80 for own cards or y 80 for enemies.
        pos.y = mDirection == BattleDirection.Self ? -80 : 80;
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, pos);
        tween.method = UITweener.Method.EaseIn;
        if (onFinish != null)
        {
            EventDelegate.Add(tween.onFinished, onFinish, true);
        }
    }

    public void MoveToOriginal()
    {
        TweenPosition tween = TweenPosition.Begin(gameObject, 0.3f, mSavePosition);
        tween.method = UITweener.Method.EaseOut;
    }

    public void MoveToDead()
    {
        // The sign sets both the spin direction and the fall direction: own cards fall to y −700
        // and enemy cards to y 700. The rotation keeps looping, and the card is destroyed when the
        // 1.5-second fall ends.
        float scale = mDirection == BattleDirection.Self ? 1 : -1;
        TweenRotation tweenR = UITweener.Begin<TweenRotation>(gameObject, 0.3f);
        tweenR.from = new Vector3(0, 0, 0);
        tweenR.to = new Vector3(0, 0, 360 * scale);
        tweenR.style = UITweener.Style.Loop;

        Vector3 pos = transform.localPosition;
        pos.y = -700 * scale;
        TweenPosition tweenT = TweenPosition.Begin(gameObject, 1.5f, pos);
        tweenT.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tweenT.onFinished, delegate()
            {
                Destroy(gameObject);
            });
    }

    public void MoveTo(Vector3 position)
    {
        // Speed is constant, so the time is distance over 200: a walk from (0,0) to (300,400)
        // takes 2.5 seconds at velocity (120,160).
        Vector3 distance = position - transform.localPosition;
        mMoveTarget = position;
        mMoveTime = distance.magnitude / MoveSpeed;
        mMoveSpeed = distance.normalized * MoveSpeed;
        enabled = true;
        WalkStart();
    }

    public void SetMaxHP(int value)
    {
        mMaxHP = value;
        // The cast makes this a float division: 250 of 1000 gives 0.25.
        mHPProgress.value = mCurrentHP / (float)mMaxHP;
    }
    
    public void SetHP(int value)
    {
        mCurrentHP = value;
        mHPProgress.value = mCurrentHP / (float)mMaxHP;
    }

    #region properties

    public string Nickname
    {
        get { return mName; }
        set { mName = value; }
    }

    public BattleDirection Direction
    {
        get { return mDirection; }
        set { mDirection = value; }
    }

    public int Channel
    {
        get { return mChannel; }
        set { mChannel = value; }
    }

    public bool Idle
    {
        get { return mIdle; }
        set { mIdle = value; }
    }

    #endregion
}
