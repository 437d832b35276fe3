namespace TalleRex.Providers.Base.Exceptions;

/// <summary>
/// A failure of a provider call whose message is meant for the panel user (e.g. "User not exists 'x'").
/// </summary>
public class BasePanelException : Exception
{
    public BasePanelException(string message) : base(message)
    {
    }

    public BasePanelException(string message, Exception? innerException) : base(message, innerException)
    {
    }
}
