using TalleRex.EnterpriseServer.Base.Documentation.Tags;

namespace TalleRex.EnterpriseServer.Base.Documentation.Confirmation;

/// <summary>
/// A tag of the item shown on the confirmation page: Label is the kind of tag, Value its text.
/// </summary>
public class ConfirmModelTag
{
    public int Key { get; set; }
    public TagType Label { get; set; }
    public string Value { get; set; }
}
