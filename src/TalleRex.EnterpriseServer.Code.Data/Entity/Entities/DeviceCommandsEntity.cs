using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// A command queued for a device's agent, which fetches it with its heartbeat. Its Flag is the bit that it sets in
    /// Device.HeartbeatCommandFlag: the agent reports that bit back as the command's id once it has run it, which ends
    /// the command and keeps what it answered in Result.
    /// </summary>
    [Table("DeviceCommands")]
    [Index("DeviceId", Name = "IX_DeviceCommands_DeviceId")]
    public class DeviceCommandsEntity
    {
        [Key]
        public int ID { get; set; }

        public int DeviceId { get; set; }

        /// <summary>0 for the device itself; otherwise the DeviceUsers row that the command is meant for.</summary>
        public int DeviceUserId { get; set; }

        public int Flag { get; set; }

        [StringLength(512)]
        public string CommandType { get; set; } = "";

        public string? SerializedContent { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime Created { get; set; }

        /// <summary>Null while the command waits for the agent.</summary>
        [Column(TypeName = "datetime")]
        public DateTime? Executed { get; set; }

        public string? Result { get; set; }

        [ForeignKey("DeviceId")]
        public virtual DeviceEntity Device { get; set; } = null!;
    }
}

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Configurations
{
    /// <summary>No DbSet names the device commands; this puts them in the model.</summary>
    public class DeviceCommandsConfiguration : IEntityTypeConfiguration<Entities.DeviceCommandsEntity>
    {
        public void Configure(EntityTypeBuilder<Entities.DeviceCommandsEntity> builder) => builder.ToTable("DeviceCommands");
    }
}
