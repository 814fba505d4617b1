/*
 * Reads .xlsx sheets from Application.dataPath into all-string row objects for cheers and enemies,
 * and loads the ExcelHolder asset that carries those lists at runtime. Both table readers skip row
 * 0 as the header and map columns by position.
 */
using UnityEngine;
using System.IO;
using Excel;
using System.Data;
using System.Collections.Generic;

/// <summary>
/// Every field is text; Enemy.Start turns the numeric ones into ints with int.Parse.
/// </summary>
[System.Serializable]
public class EnemyProperties
{
    public string id;
    public string name;
    public string hp;
    public string demage;
    public string priority;
    public string exp;
    public string money;
    public string description;

}


public class ExcelAccess
{
    /// <summary>
    /// 读取excel的sheet表并赋值到对应类型。(护士)
    /// </summary>
    public static List<CharProperties> SelectCharTable()
    {
        string excelName = "char.xlsx";
        string sheetName = "Design";

        DataRowCollection collection = ReadExcel(excelName, sheetName);
        List<CharProperties> cards = new List<CharProperties>();
        // Starting at 1 skips the header row.
        for (int i = 1; i < collection.Count; i++)
        {
            CharProperties c = new CharProperties()
            {
                cheerName = collection[i][0].ToString(),
                image = collection[i][1].ToString(),
                currentHp = collection[i][2].ToString(),
                maxHp = collection[i][2].ToString(),
                attack = collection[i][3].ToString(),
                skill = new string[] { collection[i][4].ToString(), collection[i][5].ToString(), collection[i][6].ToString() },
                talent = collection[i][7].ToString(),
                introduction=collection[i][8].ToString(),
            };
            cards.Add(c);
        }

        return cards;
    }


    /// <summary>
    /// 读取excel的sheet表并赋值到对应类型。（病人）
    /// </summary>
    public static List<EnemyProperties> SelectEnemyTable()
    {

        string excelName = "enemy.xlsx";
        string sheetName = "Sheet1";

        DataRowCollection collection = ReadExcel(excelName, sheetName);
        List<EnemyProperties> cards = new List<EnemyProperties>();
        for (int i = 1; i < collection.Count; i++)
        {
            EnemyProperties c = new EnemyProperties()
            {
                id = collection[i][0].ToString(),
                name = collection[i][1].ToString(),
                hp = collection[i][2].ToString(),
                demage = collection[i][3].ToString(),
               priority = collection[i][4].ToString(),
                money = collection[i][5].ToString(),
                description=(collection[i][6].ToString()),
            };
            cards.Add(c);
        }

        return cards;

    }

    /// <summary>
    /// 读取excel方法
    /// </summary>
    static DataRowCollection ReadExcel(string excelName, string sheetName)
    {
        // The workbook must sit directly in the data folder under this exact name.
        string path = Application.dataPath + "/" + excelName;
        Debug.Log(path);
        using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
        {
            // The OpenXML reader reads .xlsx only; AsDataSet loads the whole workbook into memory,
            // so the rows stay usable after the reader and stream are closed.
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream))
            {
                DataSet result = excelReader.AsDataSet();
                //result.Tables[sheetName]代表一个Sheet
                //collection.Count 代表当前Sheet的行数
                DataRowCollection collection = result.Tables[sheetName].Rows;
                return collection;
            }
        }
    }

    /// <summary>
    /// 读Holder.asset资源
    /// </summary>
    /// <returns></returns>
    public static ExcelHolder ReadAsset()
    {

        // Loads the asset named CheerAndEnemy from a Resources folder; a null result is logged and
        // still returned, and EnemyManager.Awake reads from it.
        ExcelHolder holder = Resources.Load<ExcelHolder>("CheerAndEnemy");
        if (holder == null)
        {
            Debug.Log("no!");

        }
        return holder;
    }
}
