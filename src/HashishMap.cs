/*
 * A dictionary keyed by an int pair that is folded into one key by Cantor pairing; e.g. (2,1)
 * becomes 3*4/2+1 = 7.
 */
using System;
using System.Collections.Generic;

public class HashishMap<V>  : Dictionary<int, V>
{
    private static Func<int, int, int> _CANT = (x, y) =>
    {
        return (x + y) * (x + y + 1) / 2 + y;
    };

    public HashishMap() 
        : base()
    {
        
    }

    /// <summary>
    /// Distinct non-negative pairs get distinct keys while the arithmetic stays within int range.
    /// </summary>
    public void Add(int x, int y, V v)
    {
        base.Add(_CANT(x,y), v);
    }

    public void Remove(int x, int y)
    {
        base.Remove(_CANT(x, y));
    }

    public bool TryGetValue(int x, int y, out V v)
    {
        return base.TryGetValue(_CANT(x, y), out v);
    }
}
