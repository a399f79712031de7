using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A value that tells its listeners when it changes. Option classes hold their settings in these
/// and are saved with XmlSerializer, which writes only Value.
/// </summary>
public class EnhancedType<T>
{
    private T value;

    /// <summary>
    /// Raised after Value is set to something other than what it held; setting the same value
    /// raises nothing.
    /// </summary>
    [XmlIgnore]
    public readonly VoidEvent OnChanged = new VoidEvent();

    public EnhancedType()
    {
    }

    public EnhancedType(T startValue)
    {
        value = startValue;
    }

    public T Value
    {
        get { return value; }
        set
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value))
            {
                return;
            }
            this.value = value;
            OnChanged.TriggerEvent();
        }
    }

    public override string ToString()
    {
        return value == null ? "" : value.ToString();
    }

    /// <summary>
    /// A setting reads as its value wherever one is expected (comparisons, arguments).
    /// </summary>
    public static implicit operator T(EnhancedType<T> data)
    {
        return data.Value;
    }
}

/// <summary>
/// A bool setting; it reads as a bool wherever one is expected.
/// </summary>
public class BOOL : EnhancedType<bool>
{
    public BOOL()
    {
    }

    public BOOL(bool startValue) : base(startValue)
    {
    }

    public void Toggle()
    {
        Value = !Value;
    }

    public static implicit operator bool(BOOL data)
    {
        return data.Value;
    }
}
