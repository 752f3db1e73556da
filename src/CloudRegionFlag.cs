using System;





/// <summary>
/// Powers of two, so regions combine with bitwise OR, e.g. eu | jp = 9.
/// </summary>
[Flags]
public enum CloudRegionFlag
{
    /// <summary>Europe.</summary>
    eu = 1, 
    /// <summary>USA, East Coast.</summary>
    us = 2, 
    /// <summary>Asia (Singapore).</summary>
    asia = 4, 
    /// <summary>Japan (Tokyo).</summary>
    jp = 8, 
    /// <summary>Australia (Melbourne)</summary>
    au = 16, 
}
