/*
 * Maps a ManageEngineSdpConnectWiseMapping row: a FromValue-to-ToValue pair scoped by ItemId and
 * classified by two short codes.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ManageEngineSdpConnectWiseMapping")]
    public class ManageEngineSdpConnectWiseMappingEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        /// <summary>
        /// MappingType and FieldType map to smallint columns, so their values must fit between
        /// -32768 and 32767.
        /// </summary>
        public short MappingType { get; set; }
        public short FieldType { get; set; }
        [StringLength(255)]
        public string FromValue { get; set; }
        [StringLength(255)]
        public string ToValue { get; set; }
    }
}
