/*
 * An invoice payment term; validation attributes require a name and give TermDays a range of 0 to
 * int.MaxValue.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class InvoiceTermUi
{
    public int TermId { get; set; }

    [LocRequired]
    public string TermName { get; set; }

    [LocRange(0, int.MaxValue)]
    public int TermDays { get; set; }

    public bool IsDefault { get; set; }
}
