using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using System;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Configurations
{
    public class EmailSignatureAccountsConfiguration : IEntityTypeConfiguration<EmailSignatureAccountsEntity>
    {
        public void Configure(EntityTypeBuilder<EmailSignatureAccountsEntity> builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // The entity carries no key attribute: each row pairs one signature with one account,
            // so the pair is the key.
            builder
                .HasKey(x => new
                {
                    x.EmailSignatureId, x.AccountId
                });
        }
    }
}
