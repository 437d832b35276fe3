namespace TalleRex.Providers.Base.PBX
{
    public class RenvedorDidInfo
    {
        public int DidId { get; set; }

        /// <summary>Full number: country, area and local number joined.</summary>
        public string Number { get; set; }

        public string Comment { get; set; }
    }
}
