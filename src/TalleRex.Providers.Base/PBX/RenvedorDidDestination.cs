namespace TalleRex.Providers.Base.PBX
{
    /// <summary>Where a DID routes to: the destination object type and its id.</summary>
    public class RenvedorDidDestination
    {
        public string Type { get; set; }

        public int TargetId { get; set; }
    }
}
