/*
 * Maps a row of the RDSMessages table: message text with a user name and a time, tied to a
 * collection only through the RdsCollectionID integer.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RDSMessages")]
public class RDSMessagesEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int RdsCollectionID { get; set; }

    /// <summary>
    /// ntext forces the legacy SQL Server large-text type instead of the provider's default string
    /// mapping.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "ntext")]
    public string MessageText { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(250)]
    public string Username { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "datetime")]
    public DateTime Date { get; set; }
}
