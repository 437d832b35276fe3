using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>
/// Resolves whether the current portal user's organization has the Tickets
/// feature enabled.
/// </summary>
public interface ITicketsFeature
{
    /// <summary>
    /// Takes no user argument; the current user comes from the implementation.
    /// </summary>
    Task<bool> IsEnabledAsync();
}
