// Stands in for BlazorComponentBus.MessageArgs of the unserved package BlazorComponentBus: what a
// subscriber receives for one published message.
namespace BlazorComponentBus;

public class MessageArgs
{
    public MessageArgs(object message)
    {
        Message = message;
    }

    public object Message { get; }

    public T GetMessage<T>() => (T)Message;
}
