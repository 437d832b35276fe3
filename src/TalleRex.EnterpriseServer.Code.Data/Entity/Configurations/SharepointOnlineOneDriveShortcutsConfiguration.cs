/*
 * Sets Entity Framework Core to hide OneDrive shortcut rows marked as deleted from every query on
 * this entity, which gives soft deletion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using System;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Configurations
{
    public class SharepointOnlineOneDriveShortcutsConfiguration : IEntityTypeConfiguration<SharepointOnlineOneDriveShortcutsEntity>
    {
        public void Configure(EntityTypeBuilder<SharepointOnlineOneDriveShortcutsEntity> builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // A row with any DeletedAt value is filtered out; reading such rows needs
            // IgnoreQueryFilters on the query.
            builder
                .HasQueryFilter(p => p.DeletedAt == null);
        }
    }
}
