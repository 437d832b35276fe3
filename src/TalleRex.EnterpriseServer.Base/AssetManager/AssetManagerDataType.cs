namespace TalleRex.EnterpriseServer.Base.AssetManager;

/// <summary>
/// Data type of an asset type property; values are positional and stored.
/// </summary>
public enum AssetManagerDataType
{
    TextField,
    Number,
    CheckBox,
    DropDown,
    IpAddress,
    PhoneNumber,
    MultiSelectList,
    MultiLineTextField,
    Date,
    Image,
    Email
}
