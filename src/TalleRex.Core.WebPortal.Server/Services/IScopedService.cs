namespace TalleRex.Core.WebPortal.Server.Services
{
    /// <summary>
    /// Marker: AddCynedexServices registers every class of this assembly that carries it as a
    /// scoped service of its own type.
    /// </summary>
    public interface IScopedService
    {
    }
}
