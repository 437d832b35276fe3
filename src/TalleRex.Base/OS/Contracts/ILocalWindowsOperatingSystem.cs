namespace TalleRex.Base.OS.Contracts
{
    /// <summary>
    /// The local operating system when it is Windows; callers cast <see cref="Runtime.OS"/> to it
    /// for what only Windows has.
    /// </summary>
    public interface ILocalWindowsOperatingSystem : ILocalOperatingSystem
    {
    }
}
