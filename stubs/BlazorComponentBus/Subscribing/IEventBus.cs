// Stands in for BlazorComponentBus.Subscribing.IEventBus of the unserved package BlazorComponentBus.
namespace BlazorComponentBus.Subscribing;

public interface IEventBus
{
    void Subscribe<T>(Action<MessageArgs> callback);
    void Subscribe<T>(Func<MessageArgs, CancellationToken, Task> callback);
    void UnSubscribe<T>(Action<MessageArgs> callback);
    void UnSubscribe<T>(Func<MessageArgs, CancellationToken, Task> callback);
    Task Publish<T>(T message, CancellationToken cancellationToken = default);
}
