// Stands in for BlazorComponentBus.Subscribing.Subscription of the unserved package
// BlazorComponentBus: one subscriber's callback.
namespace BlazorComponentBus.Subscribing;

public class Subscription(Delegate callback)
{
    public Delegate Callback { get; } = callback;

    public Task Invoke(MessageArgs args, CancellationToken cancellationToken) => Callback switch
    {
        Action<MessageArgs> action => Run(action, args),
        Func<MessageArgs, CancellationToken, Task> func => func(args, cancellationToken),
        _ => Task.CompletedTask,
    };

    private static Task Run(Action<MessageArgs> action, MessageArgs args)
    {
        action(args);
        return Task.CompletedTask;
    }
}
