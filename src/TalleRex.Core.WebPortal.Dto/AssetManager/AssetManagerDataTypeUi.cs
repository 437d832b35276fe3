/*
 * Data types an asset property can have, valued 0 to 10 in order, so inserting a member renumbers
 * the ones after it.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public enum AssetManagerDataTypeUi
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
}
