/*
 * Carries one boolean per user attribute, from name and contact details to groups, RDS collections
 * and activation date, for the integration that creates users. Each flag defaults to false, so a
 * new instance marks no field and a caller must set true on each field it wants. The type holds no
 * logic or validation, so a field added to the user form needs a matching flag added here by hand.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class CreateUserAutomationIntegrationRequiredFieldsUi
{
    public bool JobTitle { get; set; }
    public bool Department { get; set; }
    public bool FirstName { get; set; }
    public bool LastName { get; set; }
    public bool Initials { get; set; }
    public bool AlternateEmail { get; set; }
    public bool ExternalEmail { get; set; }
    /// <summary>
    /// OfferIds, DisclaimerId and the other Id-named members are bool flags like the rest, not
    /// identifiers.
    /// </summary>
    public bool OfferIds { get; set; }
    public bool AccountType { get; set; }
    public bool DisclaimerId { get; set; }
    public bool EmailSignatureId { get; set; }
    public bool ReplySignatureId { get; set; }
    public bool DeviceProfileOverride { get; set; }
    public bool Address { get; set; }
    public bool City { get; set; }
    public bool State { get; set; }
    public bool Zip { get; set; }
    public bool Country { get; set; }
    public bool BusinessPhone { get; set; }
    public bool Extension1 { get; set; }
    public bool DirectPhone { get; set; }
    public bool Extension2 { get; set; }
    public bool MobilePhone { get; set; }
    public bool FaxPhone { get; set; }
    public bool Company { get; set; }
    public bool Office { get; set; }
    public bool ManagerAccountId { get; set; }
    public bool BirthDate { get; set; }
    public bool HireDate { get; set; }
    public bool HomePhone { get; set; }
    public bool Pager { get; set; }
    public bool WebPage { get; set; }
    public bool Groups { get; set; }
    public bool Microsoft365Groups { get; set; }
    public bool RdsCollections { get; set; }
    public bool ActivationDate { get; set; }
}
