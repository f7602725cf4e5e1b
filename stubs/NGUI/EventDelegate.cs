// Stand-in for the NGUI widget library: EventDelegate, the callback lists of buttons, toggles, inputs and tweens.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    internal Callback mCallback;

    /// <summary>
    /// A one-shot delegate is removed from its list after it runs once.
    /// </summary>
    public bool oneShot;

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    public bool Execute()
    {
        if (mCallback == null)
        {
            return false;
        }
        mCallback();
        return true;
    }

    /// <summary>
    /// Runs every delegate of the list in order and drops the one-shot ones that ran. A callback
    /// may change the list while it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>
    /// Adds the callback unless the list already holds it; then the delegate already there is
    /// returned.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.mCallback == callback)
            {
                return del;
            }
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.mCallback == callback)
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
