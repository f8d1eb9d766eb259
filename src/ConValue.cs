/*
 * Wraps a configuration value read once from ConMan. Each constructor forwards to the matching
 * Init, which the subclass implements to fill _value. Value then returns that stored copy without
 * reading ConMan again.
 */
using UnityEngine;
using Obrebex;

public abstract class ConValue<T>
{
    protected T _value;

    public abstract void Init(string accessor, string alternativeAccessor);
    public abstract void Init(string accessor, T defaultValue);

    protected ConValue(string accessor, string alternativeAccessor)
    {
        Init(accessor, alternativeAccessor);
    }

    protected ConValue(string accessor, T defaultValue)
    {
        Init(accessor, defaultValue);
    }

    public T Value
    {
        get { return _value; }
    }
}

public class ConFloat : ConValue<float>
{
    public ConFloat(string accessor, string alternativeAccessor) : base(accessor, alternativeAccessor) { }
    public ConFloat(string accessor, float defaultValue) : base(accessor, defaultValue) { }

    public override void Init(string accessor, string alternativeAccessor)
    {
        // The inner GetFloat runs first. If the alternative accessor is unknown it logs and
        // returns 0, and that 0 becomes the default when the main accessor is also missing.
        _value = ConMan.GetFloat(accessor, ConMan.GetFloat(alternativeAccessor));
    }

    public override void Init(string accessor, float defaultValue)
    {
        _value = ConMan.GetFloat(accessor, defaultValue);
    }

    public static implicit operator float(ConFloat conFloat)
    { return conFloat.Value; }
}
