/*
 * Maps a row of the RDSServerApplications table, joining an RDS server to a package with a version
 * string. ServerID and PackageID are the foreign keys of the Server and Package navigations. Each
 * navigation is paired with that entity's RDSServerApplications collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RDSServerApplications")]
public class RDSServerApplicationsEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int ServerID { get; set; }

    public int PackageID { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(128)]
    public string Version { get; set; }

    [ForeignKey("PackageID")]
    [InverseProperty("RDSServerApplications")]
    public virtual ChocoSourcePackagesEntity Package { get; set; }

    [ForeignKey("ServerID")]
    [InverseProperty("RDSServerApplications")]
    public virtual RDSServersEntity Server { get; set; }
}
