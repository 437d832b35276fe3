using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Servers;

namespace TalleRex.EnterpriseServer.Code.TransportAgentApi
{
    /// <summary>
    /// What the sender-based routing transport agent on an Exchange server asks the panel: the address spaces that
    /// the enabled send connectors of the panel's Exchange services route through it.
    /// </summary>
    public class TransportAgentApiController : ITransportAgentApiController
    {
        private readonly EnterpriseServerContext _db;

        public TransportAgentApiController(EnterpriseServerContext db)
        {
            _db = db;
        }

        /// <summary>
        /// The addresses of every Exchange service, each once, in service order; a service whose server does not
        /// answer is left out, so one unreachable server does not stop the agents of the others from routing.
        /// </summary>
        public string[] GetSbrAddresses()
        {
            var serviceIds = (from s in _db.Services
                              join p in _db.Providers on s.ProviderID equals p.ProviderID
                              join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                              where g.GroupName == ResourceGroups.Exchange
                              orderby s.ServiceID
                              select s.ServiceID).ToList();
            var addresses = new List<string>();
            foreach (var serviceId in serviceIds)
            {
                try
                {
                    addresses.AddRange(ServiceProxyFactory.GetServiceProxy<ExchangeServerProxy>(_db, serviceId).GetSbrAddresses() ?? Array.Empty<string>());
                }
                catch (Exception)
                {
                    // The next service's addresses are still worth answering.
                }
            }
            return addresses.Where(a => !string.IsNullOrWhiteSpace(a)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }
    }
}
