/*
 * Plain data class wrapping an int array behind a read-write data property.
 */
using UnityEngine;

public class MapData
{
    private int[] _data;

    public int[] data
    {
        get { return _data; }
        set { _data = value; }
    }
}
