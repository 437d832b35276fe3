/*
 * Flattens one account's membership in a group into a row that holds both ids and both display
 * names.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class EmailSignatureGroupAccountUi
{
    public int AccountId { get; set; }
    public string? DisplayName { get; set; }
    public string? UserPrincipalName { get; set; }
    public int GroupId { get; set; }
    public string? GroupName { get; set; }
}
