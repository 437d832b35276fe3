namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A payment term of invoices (TermDays days to pay); one term is the default.
/// </summary>
public class InvoiceTerm
{
    public int TermId { get; set; }
    public string TermName { get; set; }
    public int TermDays { get; set; }
    public bool IsDefault { get; set; }
}
