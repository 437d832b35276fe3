/*
 * Product entry with id, name, string id and capitalized name, all optional text.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

public class MicrosoftProductUi
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? StringId { get; set; }

    public string? NameCapitalized { get; set; }
}
