namespace TalleRex.Core.WebPortal.Shared.Models.Services.ServiceSettings.SpamExperts;

/// <summary>
/// The URL scheme that the SpamExperts settings editor offers and stores by name in "Schema" (and tests the connection with); the editor names only its default.
/// </summary>
public enum SchemaType
{
    https
}
