/// <summary>
/// Stored in a byte; None uses 255, well away from the low service codes.
/// </summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service. Currently the only implemented option.</summary>
    Custom = 0, 
    /// <summary>Authenticates users by their Steam Account. Set auth values accordingly!</summary>
    Steam = 1, 
    /// <summary>Authenticates users by their Facebook Account. Set auth values accordingly!</summary>
    Facebook = 2, 
    /// <summary>Disables authentification.</summary>
    None = 255, 
}
