namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// An employee that checks in: the account, its peer and its billing settings.
/// </summary>
public class Employee
{
    public int? AccountId { get; set; }
    public int? PeerId { get; set; }
    public string AccountName { get; set; }
    public string DisplayName { get; set; }
    public string Identifier { get; set; }
    public string Email { get; set; }
    public string UserPrincipalName { get; set; }
    public string[] SecondaryEmails { get; set; }
    public bool IsDeleted { get; set; }
    public bool IsHourlyRateType { get; set; }
    public int? ExchangeAccountId { get; set; }
    public bool IsBillable { get; set; }
    public bool IsBillingSettingsInherited { get; set; }
    public int? RateId { get; set; }
    public decimal? RateAmount { get; set; }
    public DateTime? StartRateTracking { get; set; }
    public DateTime? EndRateTracking { get; set; }
    public string[] ACLs { get; set; }
}
