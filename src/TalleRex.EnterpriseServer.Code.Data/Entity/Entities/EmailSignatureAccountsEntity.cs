/*
 * Maps the EmailSignatureAccounts table as two integer columns that pair a signature id with an
 * account id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EmailSignatureAccounts")]
public partial class EmailSignatureAccountsEntity
{
    public int EmailSignatureId { get; set; }

    public int AccountId { get; set; }
}
