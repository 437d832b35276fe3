namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>Marks a class that AddCynedexServices registers as a singleton of its own type.</summary>
public interface ISingletonService
{
}
