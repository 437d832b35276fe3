namespace TalleRex.Base.OS
{
    /// <summary>
    /// The security identifier of the machine that the process runs on, as the local operating system gives it
    /// (none off Windows).
    /// </summary>
    public static class MachineSID
    {
        public static string GetMachineSid() => Runtime.OS.GetMachineSid();
    }
}
