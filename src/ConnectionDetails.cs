using MarchNetworks.Command.Protocol.Connection;
using System;

namespace Elrador.Media.March
{
    /// <summary>
    /// Encapsulates least amount of info required to log into command API.
    /// </summary>
    public class ConnectionDetails
    {
        /// <summary>
        /// Encapsulates least amount of info required to log into command API.
        /// </summary>
        /// <param name="host">Host IP address or simple url.</param>
        /// <param name="hostPort">Host port (expects non-ssl).</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        public ConnectionDetails(string host, int hostPort, string userName, string password)
        {
            // A host without a scheme gets http, and null throws ArgumentNullException.
            HostUri = new UriBuilder(host).Uri;
            // The port comes from the separate hostPort argument rather than from the host string.
            HostUri.SetPort(hostPort);
            Username = userName;
            Password = password;
        }

        /// <summary>The host fully qualified address.</summary>
        public Uri HostUri { get; private set; }

        /// <summary>Login user name.</summary>
        public string Username { get; private set; }

        /// <summary>Login password.</summary>
        public string Password { get; private set; }
    }
}
