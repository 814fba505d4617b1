/*
 * ScriptableObject asset holding the cheer and enemy rows, loaded by ExcelAccess.ReadAsset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExcelHolder : ScriptableObject
{
    public List<CharProperties> chars;

    public List<EnemyProperties> enemys;

}
