namespace TalleRex.Providers.Base.Statistics
{
    public class StatsUser
    {
        public string SiteId { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>When true the user's stored password is kept and Password is not applied.</summary>
        public bool UseExistingPassword { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsOwner { get; set; }
    }
}
