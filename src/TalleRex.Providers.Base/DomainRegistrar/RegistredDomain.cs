namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>A domain registered at the registrar under a shopper.</summary>
public class RegistredDomain
{
    public string Domain { get; set; }
    public long DomainId { get; set; }
    public string Status { get; set; }
    public DateTime? CreatedAt { get; set; }
    public DateTime? Expires { get; set; }
    public bool Locked { get; set; }
    public bool RenewAuto { get; set; }
    public bool Privacy { get; set; }
    public string[] NameServers { get; set; }
}
