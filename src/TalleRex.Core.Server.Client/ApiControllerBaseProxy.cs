/*
 * Declares a ServiceProxy subclass whose constructor adds no setup.
 */
namespace TalleRex.Core.Server.Client;

using Base.BaseProxy.Base;

public class ApiControllerBaseProxy :   ServiceProxy
{
      public ApiControllerBaseProxy()
    {

    }
}
