namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>Marks a class that AddCynedexServices registers as a scoped service of its own type.</summary>
public interface IScopedService
{
}
