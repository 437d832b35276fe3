namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A dated or text property kept for an organization user outside the directory (hire and birth
/// dates under both of the names that callers use).
/// </summary>
public enum UserProperty
{
    BirthDate,
    HireDate,
    DateOfBirth,
    DateOfHire
}
