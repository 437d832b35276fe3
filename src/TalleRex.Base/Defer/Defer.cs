namespace TalleRex.Base.Defer
{
    /// <summary>
    /// A dependency resolved from the container on first use rather than when its holder is built,
    /// so two services that need each other can still be constructed.
    /// </summary>
    public class Defer<T> where T : notnull
    {
        private readonly Lazy<T> _value;

        public Defer(IServiceProvider serviceProvider)
        {
            _value = new Lazy<T>(() => (T)serviceProvider.GetService(typeof(T))!
                ?? throw new InvalidOperationException($"No service for type '{typeof(T)}' has been registered."));
        }

        public T Value => _value.Value;
    }
}
