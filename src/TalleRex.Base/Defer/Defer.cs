namespace TalleRex.Base.Defer;

/// <summary>
/// Holds a service that is resolved on first use of <see cref="Value"/> rather than when the holder is built,
/// so two services can depend on each other and a holder that never uses the service never builds it.
/// </summary>
public class Defer<T>
{
    private readonly Lazy<T> _value;

    public Defer(Func<T> factory)
    {
        _value = new Lazy<T>(factory);
    }

    public T Value => _value.Value;
}
