/*
 * Encodes the company id and key pair as one Base64 token.
 */
using System;
using System.Text;

namespace ConnectWiseProxy.Model
{
    public class MemberApiCredentials
    {
        public string CompanyId { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }

        public string GetToken()
        {
            var combo = $"{this.CompanyId}+{this.PublicKey}:{this.PrivateKey}";
            // Encoding.ASCII turns any non-ASCII character into a question mark before Base64.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(combo));
        }
    }
}
