/*
 * A state or region with an optional name and code, both possibly null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    public class StateUi
    {
        public string? Name { get; set; }
        public string? Code { get; set; }
    }
}
