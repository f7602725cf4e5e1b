using System.Collections;

/// <summary>
/// The data of a list view: items over a given IList (changed in place) or over its own list. Every
/// change tells the views showing the collection, so they render it again; UpdateItem tells them to
/// recommit the rows of one item.
/// </summary>
public class ListCollection : IEnumerable
{
    private readonly IList mSource;

    /// <summary>
    /// Raised after the items changed.
    /// </summary>
    internal event VoidEventHandler Changed;

    /// <summary>
    /// Raised by UpdateItem with the item.
    /// </summary>
    internal event EventHandler ItemUpdated;

    public ListCollection()
    {
        mSource = new ArrayList();
    }

    /// <summary>
    /// A null source gives an empty collection.
    /// </summary>
    public ListCollection(IList source)
    {
        mSource = source ?? new ArrayList();
    }

    public int Count
    {
        get { return mSource.Count; }
    }

    public object this[int index]
    {
        get { return mSource[index]; }
        set
        {
            mSource[index] = value;
            NotifyChanged();
        }
    }

    public void Add(object item)
    {
        mSource.Add(item);
        NotifyChanged();
    }

    public void Remove(object item)
    {
        mSource.Remove(item);
        NotifyChanged();
    }

    public void RemoveAt(int index)
    {
        mSource.RemoveAt(index);
        NotifyChanged();
    }

    public void Clear()
    {
        mSource.Clear();
        NotifyChanged();
    }

    public void Reverse()
    {
        ArrayList.Adapter(mSource).Reverse();
        NotifyChanged();
    }

    public void Sort(IComparer comparer)
    {
        ArrayList.Adapter(mSource).Sort(comparer);
        NotifyChanged();
    }

    /// <summary>
    /// The item changed inside: the views recommit the rows showing it.
    /// </summary>
    public void UpdateItem(object item)
    {
        if (ItemUpdated != null)
        {
            ItemUpdated(item);
        }
    }

    public IEnumerator GetEnumerator()
    {
        return mSource.GetEnumerator();
    }

    private void NotifyChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }
}
