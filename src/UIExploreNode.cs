/*
 * Detail panel for one exploration node. CommitData shows the area's name, the suggested power and
 * the node's wb and wpvp values. It also fills two item lists from the area's boss_dropshow and
 * explore_dropshow strings. The Explore button sends ClickStart with the node data through
 * onTrigger, and Close hides the panel.
 */
using System;
using UnityEngine;

public class UIExploreNode : UIScriptBehaviour
{
	protected override void Start()
	{
		this.mName = UnityHelper.GetLabel(base.transform, "Name");
		this.mAbility = UnityHelper.GetLabel(base.transform, "Ability");
		this.mPoint = UnityHelper.GetLabel(base.transform, "Point");
		this.mBossOutput = UnityHelper.Get<UIListLayout>(base.transform, "BossOutput/ScrollView/Layout");
		this.mAreaOutput = UnityHelper.Get<UIListLayout>(base.transform, "AreaOutput/ScrollView/Layout");
		// Both lists share one GoodsItemRenderer prefab.
		GameObject itemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		this.mBossOutput.ItemRenderer = itemRenderer;
		this.mAreaOutput.ItemRenderer = itemRenderer;
		UIButton exploreButton = UnityHelper.GetButton(base.transform, "Explore");
		UIButton closeButton = UnityHelper.GetButton(base.transform, "Close");
		EventDelegate.Add(exploreButton.onClick, new EventDelegate.Callback(this.OnClickExplore));
		EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	protected override void CommitData()
	{
		ExploreNodeValue exploreNodeValue = this.mData as ExploreNodeValue;
		if (exploreNodeValue != null)
		{
			XmlExploreArea xmlExploreArea = XmlModel.Get<XmlExploreArea>(exploreNodeValue.area_id);
			if (xmlExploreArea == null)
			{
				return;
			}
			this.mName.text = xmlExploreArea.name;
			this.mAbility.text = "建议战力:[00ff00] " + xmlExploreArea.fighting_adv;
			this.mPoint.text = string.Concat(new object[]
			{
				"[ffff00]你的本区域 BOSS战绩:[-] ",
				exploreNodeValue.wb,
				"    [ffff00]PVP战绩:[-] ",
				exploreNodeValue.wpvp
			});
			// A drop string is a set of entries separated by '|', each written as bid,id,num.
			// Entries with fewer than three fields are skipped and extra fields are ignored, so
			// "1,2,3|4,5" yields one item with bid 1, id 2 and num 3. Each entry becomes a
			// ResourceValue converted by ToValueByBID before it is listed.
			ListCollection listCollection = new ListCollection();
			string[] entries = xmlExploreArea.boss_dropshow.Split(new char[]
			{
				'|'
			});
			for (int i = 0; i < entries.Length; i++)
			{
				string[] fields = entries[i].Split(new char[]
				{
					','
				});
				if (fields.Length >= 3)
				{
					ResourceValue resourceValue = new ResourceValue();
					resourceValue.bid = int.Parse(fields[0]);
					resourceValue.id = int.Parse(fields[1]);
					resourceValue.num = int.Parse(fields[2]);
					listCollection.Add(resourceValue.ToValueByBID());
				}
			}
			this.mBossOutput.DataProvider = listCollection;
			// The second list gets a new collection instead of reusing the one just given to the
			// boss list.
			listCollection = new ListCollection();
			entries = xmlExploreArea.explore_dropshow.Split(new char[]
			{
				'|'
			});
			for (int j = 0; j < entries.Length; j++)
			{
				string[] fields = entries[j].Split(new char[]
				{
					','
				});
				if (fields.Length >= 3)
				{
					ResourceValue resourceValue = new ResourceValue();
					resourceValue.bid = int.Parse(fields[0]);
					resourceValue.id = int.Parse(fields[1]);
					resourceValue.num = int.Parse(fields[2]);
					listCollection.Add(resourceValue.ToValueByBID());
				}
			}
			this.mAreaOutput.DataProvider = listCollection;
		}
	}

	private void OnClickExplore()
	{
		if (this.onTrigger != null)
		{
			this.onTrigger("ClickStart", this.mData);
		}
	}

	private void OnClickClose()
	{
		base.gameObject.SetActive(false);
	}

	public TypeEventHandler onTrigger;

	private UILabel mName;

	private UILabel mAbility;

	private UILabel mPoint;

	private UIListLayout mBossOutput;

	private UIListLayout mAreaOutput;
}
