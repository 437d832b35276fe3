/*
 * Maps Entity Framework Core relationships for rows that record which local group a device's local
 * user belongs to. Each row links to one user and one group through composite keys that share
 * DeviceId, so both ends must be on the same device.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using System;
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Configurations
{
    public class DeviceLocalUserMemberOfConfiguration : IEntityTypeConfiguration<DeviceLocalUserMemberOfEntity>
    {
        public void Configure(EntityTypeBuilder<DeviceLocalUserMemberOfEntity> builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // The principal key is (DeviceId, SID), not the user's primary key; for example, a row
            // with DeviceId 7 and UserSID X matches the user on device 7 whose SID is X.
            builder
                .HasOne(x => x.DeviceLocalUser)
                .WithMany(x => x.DeviceLocalUserGroups)
                .HasForeignKey(x => new
                {
                    x.DeviceId, x.UserSID
                })
                .HasPrincipalKey(x => new
                {
                    x.DeviceId, x.SID
                });
            // This reuses the row's DeviceId column from the user link, so the matched group must
            // belong to that same device.
            builder
                .HasOne(x => x.DeviceLocalGroup)
                .WithMany(x => x.DeviceLocalUserGroups)
                .HasForeignKey(x => new
                {
                    x.DeviceId, x.GroupSID
                })
                .HasPrincipalKey(x => new
                {
                    x.DeviceId, x.SID
                });
        }
    }
}
