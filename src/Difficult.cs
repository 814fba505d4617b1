/// <summary>
/// Three difficulty levels, implicitly valued Easy 0, Medium 1, Hard 2.
/// </summary>
public enum Difficult {
    Easy,
    Medium,
    Hard
}
