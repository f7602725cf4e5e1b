using System.Collections.Generic;

/// <summary>
/// The base of the game's models: observers by notification type. An observer may remove itself or
/// others while being notified; one removed that way is not called any more.
/// </summary>
public class Model
{
    private Dictionary<string, List<Observer>> mObservers = new Dictionary<string, List<Observer>>();

    public Model()
    {
    }

    public void AddObserver(string type, NotificationObserver observer)
    {
        Add(type, observer, false);
    }

    /// <summary>
    /// The observer is removed before its first call.
    /// </summary>
    public void AddOnceObserver(string type, NotificationObserver observer)
    {
        Add(type, observer, true);
    }

    public void RemoveObserver(string type, NotificationObserver observer)
    {
        List<Observer> list;
        if (mObservers.TryGetValue(type, out list))
        {
            list.RemoveAll(o => o.Handler == observer);
        }
    }

    public void NotifyAnObserver(string type)
    {
        NotifyAnObserver(type, null);
    }

    public void NotifyAnObserver(string type, object data)
    {
        List<Observer> list;
        if (!mObservers.TryGetValue(type, out list))
        {
            return;
        }
        foreach (Observer observer in list.ToArray())
        {
            if (!list.Contains(observer))
            {
                continue;
            }
            if (observer.Once)
            {
                list.Remove(observer);
            }
            observer.Handler(data);
        }
    }

    public virtual void Destroy()
    {
        foreach (List<Observer> list in mObservers.Values)
        {
            list.Clear();
        }
        mObservers.Clear();
    }

    /// <summary>
    /// An observer already added for the type (an equal delegate) is not added twice.
    /// </summary>
    private void Add(string type, NotificationObserver observer, bool once)
    {
        List<Observer> list;
        if (!mObservers.TryGetValue(type, out list))
        {
            list = new List<Observer>();
            mObservers[type] = list;
        }
        if (!list.Exists(o => o.Handler == observer))
        {
            Observer entry = new Observer();
            entry.Handler = observer;
            entry.Once = once;
            list.Add(entry);
        }
    }

    private class Observer
    {
        public NotificationObserver Handler;
        public bool Once;
    }
}
