/*
 * Wraps a PamRequest with customer and user names, PAM and PIM identities, the updater's name and
 * email, groups, Entra roles and Entra groups.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public class PamRequestData
{
    /// <summary>
    /// Request and both user names use default!, so they are null until a caller assigns them
    /// despite their non-nullable types.
    /// </summary>
    public PamRequest   Request             { get; set; } = default!;
    public string       CustomerUsername    { get; set; } = default!;
    public string       AccessUserUsername  { get; set; } = default!;
    public string?      AccessUserPAMIdentity { get; set; }
    public string?      UpdatedByUsername   { get; set; }
    public string?      UpdatedByEmail      { get; set; }
    public List<string>? Groups              { get; set; }
    public string[]?     EntraRoles          { get; set; }
    public string?       AccessUserPimIdentity { get; set; }
    public string[]?     EntraGroups         { get; set; }
}
