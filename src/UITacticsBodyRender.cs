/*
 * Draws a formation's body as a stack of child sprites and fills them from the formation's XML
 * record. When the formation is combined, it spins chosen parts in a loop. CommitData resets every
 * part to its numbered sprite, unrotated and with its tween disabled, and calls Rotate only when
 * combine is 1. Animate later whitens the parts and spawns two expanding, fading copies of the
 * first part. It restarts Rotate when the larger copy finishes growing.
 */
using UnityEngine;
using System;

public class UITacticsBodyRender : UIItemRenderer
{
    /// <summary>
    /// Child sprites in GetComponentsInChildren order; part i (zero-based) shows sprite body_img +
    /// "_" + (i + 1), and swing_type refers to it by the one-based number.
    /// </summary>
    private UISprite[] mParts;

    protected override void Start()
    {
        // Filled once here; CommitData, Rotate and Animate all index this array and expect it to
        // be set.
        mParts = GetComponentsInChildren<UISprite>();

        base.Start();
    }

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }

    protected override void CommitData()
    {
        TacticsValue value = mData as TacticsValue;

        if (value != null)
        {
            XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
            if (xml == null) { return; }

            string path = AssetURI.GetTacticsPath(xml.body_img);
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

            // Combined formations show full colour; any other combine value dims every part to
            // gray.
            Color color = (value.combine == 1) ? Color.white : Color.gray;

            // One-based counter so the suffix matches the sprite numbering: with three parts the
            // names are body_img_1, body_img_2 and body_img_3.
            for (int i = 1; i <= mParts.Length; i++)
            {
                mParts[i - 1].atlas = atlas;
                mParts[i - 1].spriteName = xml.body_img + "_" + i;
                mParts[i - 1].MakePixelPerfect();
                // Rotation is reset and any tween on the part is disabled, so a loop started by an
                // earlier Rotate stops when new data isn't combined.
                mParts[i - 1].transform.localRotation = Quaternion.identity;
                mParts[i - 1].color = color;

                UITweener tween = mParts[i - 1].GetComponent<UITweener>();
                if (tween != null) { tween.enabled = false; }
            }

            if (value.combine == 1) { Rotate(); }
        }
    }

    /// <summary>
    /// Reads swing_type as '|'-separated 'part,direction' entries with one-based part numbers. For
    /// "2,1|3,-1", part index 1 turns +360 degrees and part index 2 turns -360 degrees, each over
    /// 20 seconds and looping. Entries with fewer than two fields, or a part number beyond mParts,
    /// are skipped. Expects mData to be a TacticsValue with an XML record, as CommitData checks
    /// before calling it.
    /// </summary>
    void Rotate()
    {
        TacticsValue value = mData as TacticsValue;
        XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);

        string[] rotates = xml.swing_type.Split('|');

        for (int i = 0; i < rotates.Length; i++)
        {
            //哪个部件需要转，方向
            string[] args = rotates[i].Split(',');

            if (args.Length < 2) { continue; }

            int index = int.Parse(args[0]) - 1;
            int dir = int.Parse(args[1]);
            if (index >= mParts.Length) { continue; }

            TweenRotation rotation = UITweener.Begin<TweenRotation>(mParts[index].gameObject, 20f);
            rotation.from = new Vector3(0, 0, 0);
            rotation.to = new Vector3(0, 0, 360f * dir);
            rotation.style = UITweener.Style.Loop;
        }
    }

    /// <summary>
    /// Whitens all parts and plays a two-ring pulse from the first part. The copies are parented to
    /// it and grow from zero over one second, one to 1.3x at alpha 0.8 and one to 1.6x at alpha
    /// 0.6. Each then fades out in half a second and is destroyed. Needs at least one part.
    /// </summary>
    public void Animate()
    {
        for (int i = 0; i < mParts.Length; i++)
        {
            mParts[i].color = Color.white;
        }

        GameObject body = mParts[0].gameObject;

        GameObject copy1 = Instantiate(body) as GameObject;
        copy1.transform.parent = body.transform;
        copy1.transform.localScale = Vector3.zero;
        copy1.transform.localPosition = Vector3.zero;

        GameObject copy2 = Instantiate(body) as GameObject;
        copy2.transform.parent = body.transform;
        copy2.transform.localScale = Vector3.zero;
        copy2.transform.localPosition = Vector3.zero;

        TweenAlpha.Begin(copy1.gameObject, 1f, 0.8f);
        TweenScale end1 = TweenScale.Begin(copy1, 1f, new Vector3(1.3f, 1.3f, 1f));
        end1.method = UITweener.Method.EaseOut;
        EventDelegate.Add(end1.onFinished, delegate()
        {
            TweenAlpha end = TweenAlpha.Begin(copy1, 0.5f, 0);
            EventDelegate.Add(end.onFinished, delegate
            {
                Destroy(copy1);
            });  
        });

        TweenAlpha.Begin(copy2.gameObject, 1f, 0.6f);
        TweenScale end2 = TweenScale.Begin(copy2, 1f, new Vector3(1.6f, 1.6f, 1f));
        end2.method = UITweener.Method.EaseOut;
        EventDelegate.Add(end2.onFinished, delegate
        {
            // The spin restarts when the outer ring finishes growing, in step with the end of the
            // pulse.
            Rotate();

            TweenAlpha end = TweenAlpha.Begin(copy2, 0.5f, 0);
            EventDelegate.Add(end.onFinished, delegate
            {
                Destroy(copy2);
            });
        });
    }
}
