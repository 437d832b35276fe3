/*
 * Method-only attribute that stores a client name. It has no behavior of its own.
 */
namespace TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;

[AttributeUsage(AttributeTargets.Method)]
public sealed class NotForAutopilotAttribute : Attribute
{
    public NotForAutopilotAttribute(string client)
    {
        Client = client;
    }

    public string Client { get; }
}
