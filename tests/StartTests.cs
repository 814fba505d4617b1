/*
 * Checks the first steps of the player: rebuilding the hero and enemy asset from spreadsheets, and
 * what a start sets up. J1 copies every file under Application.dataPath to a temporary folder,
 * edits one cell of char.xlsx there and points dataPath at the copy. It then runs the editor menu
 * command and reads the rebuilt asset back. J2 checks the output, singletons and menu state that a
 * fresh Session leaves after its first 1.2 s.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J1 and J2: the tables from the sheets and the start.</summary>
public class StartTests
{
    [Fact]
    public void J1_MenuItemRebuildsTheAssetFromTheSheets()
    {
        using Session s = new Session();
        string assets = Path.Combine(Path.GetTempPath(), "assets-" + System.Guid.NewGuid());
        foreach (string file in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(assets, Path.GetRelativePath(Application.dataPath, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // An xlsx file is a zip archive. The first sheet's XML is read, the text of cell C2
        // changes from 10 to 15, and the entry is deleted and created anew with the edited text.
        using (ZipArchive zip = ZipFile.Open(Path.Combine(assets, "char.xlsx"), ZipArchiveMode.Update))
        {
            ZipArchiveEntry sheet = zip.GetEntry("xl/worksheets/sheet1.xml");
            string xml;
            using (StreamReader reader = new StreamReader(sheet.Open()))
            {
                xml = reader.ReadToEnd().Replace("<c r=\"C2\"><v>10</v></c>", "<c r=\"C2\"><v>15</v></c>");
            }
            sheet.Delete();
            using StreamWriter writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet1.xml").Open());
            writer.Write(xml);
        }
        // With dataPath on the copy, the menu command reads the edited sheet, and the real files
        // stay untouched.
        Application.dataPath = assets;

        s.Do("menu CustomEditor/CreateCheerAndEnemyAsset");

        ExcelHolder holder = ExcelAccess.ReadAsset();
        Assert.Equal("库克", holder.chars[0].cheerName);
        // The edited C2 shows up as the first hero's maxHp, the string 15, so the asset was
        // rebuilt from the sheet.
        Assert.Equal("15", holder.chars[0].maxHp);
        Assert.Equal(new[] { "单步移动", "近程攻击", "跳跃" }, holder.chars[0].skill);
        Assert.Equal(10, holder.enemys.Count);
        // The tenth enemy's fields are strings, compared in this order: id, name, hp, demage,
        // priority, money.
        Assert.Equal(new[] { "10", "猪班主任", "12", "3", "6", "10" },
            new[] { holder.enemys[9].id, holder.enemys[9].name, holder.enemys[9].hp, holder.enemys[9].demage, holder.enemys[9].priority, holder.enemys[9].money });
        Directory.Delete(assets, true);
    }

    [Fact]
    public void J2_StartMakesTheManagersAndFadesInTheMenu()
    {
        using Session s = new Session();
        Assert.DoesNotContain("Exception", s.Output);
        Assert.Equal(Difficult.Easy, GameManager.Instance.CurrentDifficult);
        Assert.NotNull(GameManager.Instance);
        Assert.NotNull(CurrentInfo.Instance);
        Assert.NotNull(Session.Get<SoundManager>("SoundManager(Clone)"));
        // All twenty item names must resolve through GetItemByName.
        Assert.Equal(20, new[] { "单步移动", "跳跃", "近程攻击", "远程攻击", "火焰", "电击杆", "挡路石头", "跳跳板", "魔磁", "干扰仪", "火炮", "生命药水", "大生命药水",
            "树妖的长寿宝典", "小猪配奇签名照", "班主任没收的小猪配奇签名照", "蘑菇妹的情书", "萝卜腿", "幽灵的胆结石", "葫芦的儿子" }.Count(n => GameManager.Instance.GetItemByName(n) != null));
        // thingList holds the ids 1 to 9 once each, compared after sorting.
        Assert.Equal(Enumerable.Range(1, 9), GameManager.Instance.thingList.Select(t => t.Id).OrderBy(i => i));
        Assert.Equal(0, Session.Get<Image>("Canvas/Black").color.a);
        Assert.False(Session.Get<Button>("Canvas/StartPanel/ContinueBtn").interactable);
    }
}
