/// <summary>
/// The values are implicit 0 to 4 in declaration order, so inserting a member renumbers every
/// member after it.
/// </summary>
public enum ConnectionState
{
    /// <summary>This client is not connected / no connection available.</summary>
    Disconnected, 
    /// <summary>This client is currently connecting to a server. Not available in release code.</summary>
    Connecting, 
    /// <summary>This client is connected to a server. Check: <see cref="PhotonPeer.PhotonServerSettings" />.</summary>
    Connected, 
    /// <summary>This client is currently disconnecting from a server.</summary>
    Disconnecting, 
    /// <summary>This client is initializing.</summary>
    InitializingApplication, 
}
