/*
 * Describes one archive of an Exchange account, tied to that account through AccountId.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class ExchangeAccountArchiveUi
    {
        public int Id { get; set; }

        public int AccountId { get; set; }

        public string? Name { get; set; }

        public string? ArchivePath { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Nullable, so an archive can be listed with no known size.
        /// </summary>
        public long? Size { get; set; }

        public bool IsAzureBlobLocation { get; set; }

        public bool IsMetadataUnavailable { get; set; }

        public ExchangeAccountArchiveTypeUi Type { get; set; }
    }
}
