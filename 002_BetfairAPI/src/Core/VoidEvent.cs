using System.Windows.Forms;
using System.Xml.Serialization;

/// <summary>
/// A list of handlers without arguments. While SuppressEvents is set (at exit) no event of this
/// family reaches its handlers.
/// </summary>
public class VoidEvent
{
    public delegate void VoidDelegate();

    public static bool SuppressEvents = false;

    [XmlIgnore]
    public VoidDelegate EventHandlers;

    public void TriggerEvent()
    {
        VoidDelegate handlers = EventHandlers;
        if (!SuppressEvents && handlers != null)
        {
            handlers();
        }
    }
}

/// <summary>
/// A list of handlers that are given one value.
/// </summary>
public class VoidEventWithParam<T>
{
    public delegate void DataChangedDelegate<TData>(TData data);

    [XmlIgnore]
    public DataChangedDelegate<T> EventHandlers;

    public void TriggerEvent(T data)
    {
        DataChangedDelegate<T> handlers = EventHandlers;
        if (!VoidEvent.SuppressEvents && handlers != null)
        {
            handlers(data);
        }
    }
}

/// <summary>
/// Runs its handlers on the thread that owns the tree view, waiting for them, so that tree
/// nodes can be changed from a task's worker thread.
/// </summary>
public class VoidTreeViewEvent<T> : VoidEventWithParam<T>
{
    public void TriggerEvent(T data, TreeView treeView)
    {
        DataChangedDelegate<T> handlers = EventHandlers;
        if (VoidEvent.SuppressEvents || handlers == null)
        {
            return;
        }
        if (treeView != null && treeView.InvokeRequired)
        {
            treeView.Invoke(handlers, data);
        }
        else
        {
            handlers(data);
        }
    }
}

/// <summary>
/// Asks its handler for an object, e.g. a control asking its owner for the current market.
/// </summary>
public class ObjectEvent<T>
{
    public delegate T ObjectDelegate();

    [XmlIgnore]
    public ObjectDelegate EventHandlers;

    public T TriggerEvent()
    {
        ObjectDelegate handlers = EventHandlers;
        return handlers == null ? default(T) : handlers();
    }
}
