/*
 * Resizes the inherited popup's clip region and backing sprite for the top-ten list, after the
 * base Start has set them up.
 */
using UnityEngine;

public class DragonBossBattleTopTenController : DangerPopupController
{
    protected override void Start()
    {
        base.Start();
        int height = 734;
        Vector4 region = pnlDanger.baseClipRegion;
        // With a 40-high description, the clip is 734 - 40 - 66 = 628 tall and centred at -314.
        // The sprite then becomes 638 tall.
        region.w = height - mLblDesc.height - 66;
        region.y = -region.w / 2f;
        pnlDanger.baseClipRegion = region;
        pnlDanger.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + bg.height / 2-66);
        UISprite sprite = UnityHelper.GetSprite(transform, "Sprite");
        sprite.height = (int)region.w+10;
        sprite.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + bg.height / 2-66);
    }
}
