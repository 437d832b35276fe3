namespace TalleRex.Providers.Base.Mail
{
    /// <summary>Where an IceWarp mail list takes its members from.</summary>
    public enum IceWarpListMembersSource
    {
        MembersInFile = 0,
        AllDomainUsers = 1,
        AllDomainAdmins = 3
    }
}
