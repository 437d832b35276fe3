namespace TalleRex.Core.WebDavPortal.Dto.Common
{
    /// <summary>
    /// An entry of a drop-down list: the value sent back and the text shown.
    /// </summary>
    public class DropDownItem
    {
        public string Value { get; set; } = "";
        public string Text { get; set; } = "";
    }
}
