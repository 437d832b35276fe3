using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureUtilizationRecords")]
public class AzureUtilizationRecordsEntity
{
    [Key]
    public long Id { get; set; }

    [InverseProperty("UtilizationRecord")]
    public virtual ICollection<AzureUtilizationRecordTagsEntity> AzureUtilizationRecordTags { get; set; } = new List<AzureUtilizationRecordTagsEntity>();
}
