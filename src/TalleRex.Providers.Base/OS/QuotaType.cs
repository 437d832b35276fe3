namespace TalleRex.Providers.Base.OS
{
    /// <summary>How an FSRM folder quota is enforced: Hard refuses writes over the limit, Soft only reports; NoQuota sets none.</summary>
    public enum QuotaType
    {
        Hard,
        Soft,
        NoQuota
    }
}
