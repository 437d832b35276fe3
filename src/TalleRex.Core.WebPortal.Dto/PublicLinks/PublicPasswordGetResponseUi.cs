namespace TalleRex.Core.WebPortal.Dto;

/// <summary>
/// One password of a public passwords link, as its table shows it: its description, and its value where the
/// Enterprise Server gives one (it keeps none; the documentation vault holds them).
/// </summary>
public class PublicPasswordGetResponseUi
{
    public int Id { get; set; }
    public string? Description { get; set; }
    public string? Value { get; set; }
}
