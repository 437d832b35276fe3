/*
 * Maps one IpGeolocationData row, holding location and network details for an ExternalIp together
 * with the full raw JSON, a refresh timestamp, and creation and update times. Most text columns
 * are marked non-Unicode, so they are stored as varchar, and characters outside the database code
 * page can be lost.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The index on ExternalIp lets lookups by address avoid a table scan. It is not unique, so
    /// several rows may share the same address.
    /// </summary>
    [Index(nameof(ExternalIp), Name = "IX_IpGeolocationData_ExternalIp")]
    [Table("IpGeolocationData")]
    public class IpGeolocationDataEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        [StringLength(50)]
        [Unicode(false)]
        public string ExternalIp { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationCountry { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationRegion { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationCity { get; set; }
        /// <summary>
        /// Nullable, so a missing coordinate is stored as NULL rather than 0, which is itself a
        /// valid latitude or longitude.
        /// </summary>
        public double? LocationLatitude { get; set; }
        public double? LocationLongitude { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationPostalCode { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationTimezone { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string LocationGeonameId { get; set; }
        /// <summary>
        /// Domains and FullJson have neither StringLength nor Unicode(false), so they are unbounded
        /// Unicode columns.
        /// </summary>
        public string Domains { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string AsAsn { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string AsName { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string AsRoute { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string AsDomain { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string AsType { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string Isp { get; set; }
        [StringLength(512)]
        [Unicode(false)]
        public string ConnectionType { get; set; }
        public string FullJson { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime WhoisLastRefreshedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? UpdatedDate { get; set; }
    }
}
