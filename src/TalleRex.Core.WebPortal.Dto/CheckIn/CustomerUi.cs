namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    /// <summary>
    /// A customer choice attached to a time entry point. Either name may be null.
    /// </summary>
    public sealed class CustomerUi
    {
        public int Id { get; set; }

        public string? CompanyName { get; set; }

        public string? UserName { get; set; }
    }
}
