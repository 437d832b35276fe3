// Stands in for the unserved NuGet package BlazorComponentBus: the in-process publish/subscribe bus
// that components use to tell each other about events (ComponentBus, registered as a singleton).
using BlazorComponentBus.Subscribing;

namespace BlazorComponentBus;

public class ComponentBus : IEventBus
{
    private readonly object _lock = new();
    private readonly Dictionary<Type, List<Subscription>> _subscriptions = new();

    public void Subscribe<T>(Action<MessageArgs> callback) => Add(typeof(T), callback);

    public void Subscribe<T>(Func<MessageArgs, CancellationToken, Task> callback) => Add(typeof(T), callback);

    public void UnSubscribe<T>(Action<MessageArgs> callback) => Remove(typeof(T), callback);

    public void UnSubscribe<T>(Func<MessageArgs, CancellationToken, Task> callback) => Remove(typeof(T), callback);

    /// <summary>
    /// Calls every subscriber of T (and of its base types and interfaces) in subscription order,
    /// awaiting each asynchronous one.
    /// </summary>
    public async Task Publish<T>(T message, CancellationToken cancellationToken = default)
    {
        var args = new MessageArgs(message!);
        Subscription[] targets;
        lock (_lock)
        {
            targets = _subscriptions
                .Where(s => s.Key.IsInstanceOfType(message))
                .SelectMany(s => s.Value)
                .ToArray();
        }

        foreach (var subscription in targets)
        {
            cancellationToken.ThrowIfCancellationRequested();
            await subscription.Invoke(args, cancellationToken);
        }
    }

    private void Add(Type type, Delegate callback)
    {
        lock (_lock)
        {
            if (!_subscriptions.TryGetValue(type, out var list))
                _subscriptions[type] = list = new List<Subscription>();
            list.Add(new Subscription(callback));
        }
    }

    /// <summary>
    /// Removes the subscriptions made with an equal delegate (same method and target); a lambda
    /// made anew matches none.
    /// </summary>
    private void Remove(Type type, Delegate callback)
    {
        lock (_lock)
        {
            if (_subscriptions.TryGetValue(type, out var list))
                list.RemoveAll(s => s.Callback.Equals(callback));
        }
    }
}
