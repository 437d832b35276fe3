/*
 * Service plan entry with the same four optional text fields as the product entry.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class MicrosoftServicePlanUi
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? StringId { get; set; }

    public string? NameCapitalized { get; set; }
}
