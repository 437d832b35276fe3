namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    /// <summary>
    /// The person a ticket is assigned to, with the initials shown in place of a picture.
    /// </summary>
    public class AssigneeUi
    {
        public string Name { get; set; } = "";
        public string Initials { get; set; } = "";
    }
}
