/*
 * Maps a row that links a support service level to an O365 offer, which is keyed by a string; the
 * LevelId/OfferId index serves lookups by level alone or by level and offer together.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("LevelId", "OfferId", Name = "SupportServiceLevelsLicenses_IX")]
    [Table("SupportServiceLevelsLicenses")]
    public class SupportServiceLevelsLicensesEntity
    {
        [Key]
        public int Id { get; set; }

        public int LevelId { get; set; }

        /// <summary>
        /// Holds the offer's string key, up to 200 characters, and is bound to Offer by the
        /// ForeignKey attribute below.
        /// </summary>
        [StringLength(200)]
        public string OfferId { get; set; }

        [ForeignKey("LevelId")]
        [InverseProperty("SupportServiceLevelsLicenses")]
        public virtual SupportServiceLevelsEntity Level { get; set; }

        [ForeignKey("OfferId")]
        [InverseProperty("SupportServiceLevelsLicenses")]
        public virtual O365OffersEntity Offer { get; set; }
    }
}
