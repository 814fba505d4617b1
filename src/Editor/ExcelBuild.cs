/*
 * Editor menu command that fills a new ExcelHolder from ExcelAccess's char and enemy tables. It
 * creates the holder at the Resources path, then saves and refreshes the asset database so the new
 * asset is picked up.
 */
using UnityEditor;
using UnityEngine;

/// <summary>
/// 编辑器菜单：读取char.xlsx和enemy.xlsx，保存为Resources/CheerAndEnemy资源，运行时由ExcelAccess.ReadAsset读取
/// </summary>
public class ExcelBuild
{
    [MenuItem("CustomEditor/CreateCheerAndEnemyAsset")]
    public static void CreateCheerAndEnemyAsset()
    {
        ExcelHolder holder = ScriptableObject.CreateInstance<ExcelHolder>();
        holder.chars = ExcelAccess.SelectCharTable();
        holder.enemys = ExcelAccess.SelectEnemyTable();
        AssetDatabase.CreateAsset(holder, "Assets/Resources/CheerAndEnemy.asset");
        AssetDatabase.SaveAssets();
        AssetDatabase.Refresh();
    }
}
