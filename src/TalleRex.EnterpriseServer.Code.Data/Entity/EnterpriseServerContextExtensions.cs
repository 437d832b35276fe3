/*
 * Runs a piece of work between the database procedures that open and close the key. The context's
 * connection is held open throughout, so the open procedure, the work's own queries and the close
 * procedure all run on one connection. The close procedure and the connection close sit in
 * finally, so they also run when the work throws. The Action overload forwards to the Func
 * overload and discards its null result.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;
public static class EnterpriseServerContextExtensions
{
    public static T OpenCryptoKey<T>(this EnterpriseServerContext context, Func<T> act)
    {
        try
        {
            context.Database.OpenConnection();
            context.Database.ExecuteSqlRaw("exec dbo.OpenCYNEDEXKey");
            return act();
        }
        finally
        {
            context.Database.ExecuteSqlRaw("exec dbo.CloseCYNEDEXKey");
            context.Database.CloseConnection();
        }
    }

    public static T OpenCryptoKey<T>(this EnterpriseServerContext context, Func<EnterpriseServerContext, T> act)
    {
        try
        {
            context.Database.OpenConnection();
            context.Database.ExecuteSqlRaw("exec dbo.OpenCYNEDEXKey");
            return act(context);
        }
        finally
        {
            context.Database.ExecuteSqlRaw("exec dbo.CloseCYNEDEXKey");
            context.Database.CloseConnection();
        }
    }

    public static void OpenCryptoKey(this EnterpriseServerContext context, Action act)
    {
        context.OpenCryptoKey<object?>(() =>
        {
            act();
            return null;
        });
    }
}
