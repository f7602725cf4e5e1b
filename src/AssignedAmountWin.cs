/*
 * Amount popup for the warehouse allocation: its Data is a boxed int maximum, input above that
 * maximum is clamped back to it, and confirming a positive number raises "Join_allocation_num"
 * with that number. Both close paths hide the window and reset the input to "0".
 */
using Cross;
using UnityEngine;

public class AssignedAmountWin : UIItemRenderer
{
    private UIButton mCloseBtn;
    private UIButton mDefineBtn;

    private UIInput mInput;
    protected override void Start()
    {
        mCloseBtn = UnityHelper.GetButton(this.transform, "From/CloseBtn");
        mDefineBtn = UnityHelper.GetButton(transform, "From/DefineBtn");

        mInput = UnityHelper.Get<UIInput>(transform, "From/Canvas/Input");
        mInput.value = "0";
        base.Start();

        EventDelegate.Add(mInput.onChange, OnInput);
        EventDelegate.Add(mDefineBtn.onClick, OnDefine);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }
    protected override void CommitData()
    {
        if (mData != null)
        {

        }
    }

    /// <summary>
    /// Empty or non-numeric text is left as typed; e.g. with a maximum of 7, typing 12 becomes "7".
    /// </summary>
    void OnInput()
    {
        int value;
        if (mInput.value == null || mInput.value == string.Empty || int.TryParse(mInput.value, out value) == false)
        {
            return;
        }
        if (int.Parse(mInput.value) > (int)mData )
        {
            mInput.value = mData.ToString();
        }
    }

    void OnDefine()
    {
        int value;
        if (mInput.value == null || mInput.value == string.Empty || int.TryParse(mInput.value, out value) == false)
        {
            return;
        }

        // Zero or a negative amount just closes the window without raising the event.
        if (int.Parse(mInput.value) > 0)
        {
            eventHandler("Join_allocation_num", int.Parse(mInput.value));
        }
        this.gameObject.SetActive(false);
        mInput.value = "0";
    }

    void OnClose()
    {
        this.gameObject.SetActive(false);
        mInput.value = "0";
    }
}
