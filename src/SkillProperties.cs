/// <summary>
/// Serializable record of one skill's data, where every field, including numeric-looking ones such
/// as Attack and Price, is a string.
/// </summary>
[System.Serializable]
public class SkillProperties
{
    public string Id;
    public string Name;
    public string Type;
    public string Attack;
    public string PerLevelAddAttack;
    public string PerLevelNeed;
    public string Additional;
    public string Default;
    public string MaxLevel;
    public string Price;
    public string Sale;
    public string Use;
    public string AddUseNeed;
}
