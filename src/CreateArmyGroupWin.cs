/*
 * Window for creating an army group with a name and one of several payment options. Data is an
 * array of BuildSpendValue, and CommitData renames each button after its entry's type and fills
 * its caption, icon and cost for "gold" or "silver". A button click finds the entry whose type
 * equals the clicked button's name, stores the payment kind in mCtype and asks for confirmation.
 * OnOK then sends ctype and the typed name to the model. As in the other windows, Data is
 * committed on the next Update.
 */
using UnityEngine;
using Cross;

public class CreateArmyGroupWin : MonoBehaviour
{
    public UIInput input;
    public UIButton[] buttons;
    public UIButton closeBtn;
    public UISprite[] icons;
    public UILabel[] spendLabels;

    private bool mInvalidData = false;
    private object mData;
    private EventHandler mCloseHandler;
    private ArmyGroupModel mModel;
    /// <summary>
    /// 0 for gold and 1 for silver; set in OnClickButton and read by OnOK, so it holds the option
    /// of the last button clicked.
    /// </summary>
    private int mCtype;

    void Start()
    {
        EventDelegate.Add(closeBtn.onClick, OnClose);
        for (int i = 0; i < buttons.Length; i++)
        {
            EventDelegate.Add(buttons[i].onClick, OnClickButton);
        }

        mModel = ModelManager.GetModel<ArmyGroupModel>();
    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            this.CommitData();
        }
    }

    public object Data
    {
        set
        {
            this.mData = value;
            this.mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            // An entry is shown only if its index has both an icon and a spend label; types other
            // than "gold" or "silver" keep whatever that slot showed before.
            for (int i = 0; i < (mData as System.Array).Length; i++)
            {
                BuildSpendValue data = ((mData as System.Array).GetValue(i) as BuildSpendValue);
                if (i < buttons.Length)
                {
                    // OnClickButton later matches this button name against data.type.
                    buttons[i].name = data.type;
                }
                if (i < icons.Length && i < spendLabels.Length)
                {
                    switch (data.type)
                    {
                        case "gold":
                            buttons[i].GetComponentInChildren<UILabel>().text = "元宝创建";
                            icons[i].spriteName = "gold";
                            spendLabels[i].text = "[ffff00]" + data.num + "[-]";
                            break;
                        case "silver":
                            buttons[i].GetComponentInChildren<UILabel>().text = "银币创建";
                            icons[i].spriteName = "coin_silver";
                            spendLabels[i].text = "[ffff00]" + data.num + "[-]";
                            break;
                    }
                }
            }
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        this.gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            this.mCloseHandler = value;
        }
    }

    private void OnClickButton()
    {
        AudioManager.PlayButtonSound();
        // An empty name stops here with an alert, before any cost is shown.
        if (input.value == null || input.value == string.Empty)
        {
            Alert.Show("请先输入帮派名字");
            return;
        }
        for (int i = 0; i < (mData as System.Array).Length; i++)
        {
            BuildSpendValue data = ((mData as System.Array).GetValue(i) as BuildSpendValue);
            // UIButton.current is the button whose click is being handled, so its name identifies
            // the chosen payment entry.
            if (UIButton.current.name == data.type)
            {
                switch (UIButton.current.name)
                {
                    case "gold":
                        mCtype = 0;
                        Alert.Show("确实花费[ffff00]" + data.num + "[-][ffffff]元宝[-]创建" + input.value + "帮派吗？", "提示", 15, null, OnOK);
                        break;
                    case "silver":
                        mCtype = 1;
                        Alert.Show("确实花费[ffff00]" + data.num + "[-][ffffff]银币[-]创建" + input.value + "帮派吗？", "提示", 15, null, OnOK);
                        break;
                }
            }
        }
    }

    void OnOK(uint detail)
    {
        // Only a yes from the confirm alert sends the creation request.
        if (detail == AlertButton.YES)
        {
            // The name is read from the input again here, when the confirmation reply arrives.
            ASObject send = new ASObject();
            send["ctype"] = mCtype;
            send["family_name"] = input.value;
            mModel.OnCreateFamily(send);
        }
    }
}
