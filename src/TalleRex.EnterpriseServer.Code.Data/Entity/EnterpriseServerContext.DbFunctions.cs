/*
 * Maps SQL Server scalar and table-valued functions onto the EF Core context so LINQ queries can
 * call them, and applies entity configurations while the model is built. Most mapped methods are
 * stubs: EF translates the call into SQL, and a direct .NET call throws. Two methods run SQL
 * themselves on a new SqlConnection built from the context's connection string. The encryption
 * helper opens and closes the key inside its own batch, and the quota calculation runs its
 * function directly.
 */
using System;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Data.Entity.Extensions;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;
public partial class EnterpriseServerContext: DbContext
{
    partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
    {
        if (modelBuilder == null)
            throw new ArgumentNullException(nameof(modelBuilder));
        
        // Applies every configuration class in this assembly whose namespace starts with this
        // context's namespace plus ".Configurations", so deeper namespaces are included too; a
        // configuration in any other namespace is not applied by this call.
        modelBuilder
            .ApplyConfigurationsFromAssembly(GetType().Assembly, 
                type => type.Namespace is not null 
                        && type.Namespace.StartsWith(GetType().Namespace + ".Configurations", StringComparison.InvariantCulture));
    }

    public byte[] ExecCYNEDEXEncryptBigStringToBinary(string param)
    {
        // A separate connection is opened here rather than the context's own, so this call does
        // not depend on whether the context's connection is open.
        using (SqlConnection conn = new SqlConnection(Database.GetConnectionString()))
        {
            conn.Open();
            // All three statements run in one batch on one connection, so the key opened first is
            // still open for the SELECT and is closed before the method returns. The timeout is 20
            // minutes, 1200 seconds.
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn,
                CommandText = "EXEC OpenCYNEDEXKey;\r\nSELECT dbo.CYNEDEXEncryptBigStringToBinary(@param);\r\nEXEC CloseCYNEDEXKey;",
                CommandTimeout = (int)TimeSpan.FromMinutes(20).TotalSeconds
            };

            SqlParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@param";
            // A null argument is sent as SQL NULL.
            param1.Value = (object)param ?? DBNull.Value;
            cmd.Parameters.Add(param1);
            // Gives null whenever the scalar is not a byte array, as with a NULL result.
            return cmd.ExecuteScalar() as byte[];
        }
    }

    /// <summary>
    /// The stubs below are placeholders for SQL functions of the same name: inside a LINQ query EF
    /// emits the SQL call, and the body runs only on a direct call, which throws.
    /// </summary>
    [DbFunction("CYNEDEXDecryptString")]
    public static string CYNEDEXDecryptString(string param)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("CYNEDEXDecryptBigString")]
    public static string CYNEDEXDecryptBigString(string param)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("NewFieldDecrypt")]
    public static string NewFieldDecrypt(string param)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("NewFieldEncrypt")]
    public static string NewFieldEncrypt(string param)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    /// <summary>
    /// Unlike the stubs, this has a body: inside a query EF translates the call, but a direct call
    /// opens its own connection and runs the function.
    /// </summary>
    [DbFunction("CalculateQuotaUsage")]
    public int CalculateQuotaUsage(int packageId, int quotaId)
    {
        // Both ids are ints, so the text holds only digits and minus signs; for example package 5
        // and quota 12 give SELECT dbo.CalculateQuotaUsage(5,12);
        var commandText = $"SELECT dbo.CalculateQuotaUsage({packageId},{quotaId});";

        using (var conn = new SqlConnection(Database.GetConnectionString()))
        {
            conn.Open();
            var cmd = new SqlCommand(commandText, conn);
            // Unboxing to int throws InvalidCastException if the function returns NULL.
            return (int)cmd.ExecuteScalar()!;
        }
    }

    [DbFunction("GetPackageServiceLevelResource")]
    public bool GetPackageServiceLevelResource(int packageId, int groupId, int ServerId)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("GetPackageAllocatedResource")]
    public bool GetPackageAllocatedResource(int packageId, int groupId, int ServerId)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("GetPackageAllocatedServiceLevels")]
    public int GetPackageAllocatedServiceLevels(int packageId, int quotaId)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("GetPackageAllocatedQuota")]
    public int GetPackageAllocatedQuota(int packageId, int quotaId)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("GetPackageAvailableQuota")]
    public int GetPackageAvailableQuota(int packageId, int quotaId, int quotaTypeId)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    [DbFunction("GetDateTimeString")]
    public static string GetDateTimeString(DateTime? datetime)
    {
        throw new NotSupportedException("Direct calls are not supported.");
    }

    /// <summary>
    /// A table-valued function in the dbo schema. FromExpression takes the lambda as an expression
    /// tree and does not invoke it, so there is no recursion: EF turns it into a FROM over
    /// dbo.UsersTree that further LINQ can filter or join.
    /// </summary>
    [DbFunction("UsersTree", "dbo")]
    public IQueryable<DtoEntities.UserTreeEntity> UsersTree(int ownerId, bool recursive)
    {
        return FromExpression(() => UsersTree(ownerId, recursive));
    }
}
