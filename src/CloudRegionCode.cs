/// <summary>
/// The values are fixed numbers, not declaration order: none is 4 and au is 5.
/// </summary>
public enum CloudRegionCode
{
    /// <summary>Europe.</summary>
    eu = 0, 
    /// <summary>USA, East Coast.</summary>
    us = 1, 
    /// <summary>Asia (Singapore).</summary>
    asia = 2, 
    /// <summary>Japan (Tokyo).</summary>
    jp = 3, 
    /// <summary>Australia (Melbourne)</summary>
    au = 5, 
    /// <summary>No region was selected. You should use a specific region for proper latency, but you could use None for easier testing. If the project has no region assigned, this is the value you should use.</summary>
    none = 4, 
}
