using System;

namespace TalleRex.Base.Access
{
    /// <summary>
    /// Values are distinct bits so contexts combine with bitwise OR; a new context needs the next
    /// power of two, 8.
    /// </summary>
    [Flags]
    public enum PeerPermContext
    {
        Admin = 1,
        Reseller = 2,
        Customer = 4,
        AdminOrReseller = Admin | Reseller,
        All = Admin | Reseller | Customer,
        Everywhere = Admin,
        User = Customer,
        /// <summary>
        /// Account types under the names the WebPortal server compares with: the service admin and
        /// the admin account (AnyPeer) are Admin; a client acting on its own account is Customer.
        /// </summary>
        ServiceAdmin = Admin,
        AnyPeer = Admin,
        ClientSelf = Customer,
    }
}
