/*
 * Describes an employee with optional account and peer ids. Identifier and Email are required
 * members, so object initializers must set both.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class EmployeeUi
{
    public int? AccountId { get; set; }
    public int? PeerId { get; set; }
    public string? AccountName { get; set; }
    public string? DisplayName { get; set; }
    public required string Identifier { get; set; }
    public required string Email { get; set; }
    public bool IsDeleted { get; set; }
    public bool IsHourlyRateType { get; set; }
    public string? FullName { get; set; }
}
