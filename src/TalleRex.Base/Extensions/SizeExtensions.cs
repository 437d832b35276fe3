namespace TalleRex.Base.Extensions
{
    /// <summary>
    /// Converts storage sizes between units (1 GB = 1024 MB, as the folder quotas count), e.g. <c>1.5.GbToMb()</c>.
    /// </summary>
    public static class SizeExtensions
    {
        public static double GbToMb(this double gb)
        {
            return gb * 1024;
        }
    }
}
