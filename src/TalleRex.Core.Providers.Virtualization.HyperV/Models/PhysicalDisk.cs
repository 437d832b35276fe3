/*
 * Holds a disk's location plus its read-only and offline flags, all settable.
 */
namespace TalleRex.Core.Providers.Virtualization.HyperV.Models
{
    public class PhysicalDisk
    {
        public string? Location
        { get; set; }

        public bool IsReadonly
        { get; set; }

        public bool IsOffline
        { get; set; }
    }
}
