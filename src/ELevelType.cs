/// <summary>
/// Kind of level a situation config has: a typed-answer TextLevel or an answer-choice TestLevel.
/// </summary>
public enum ELevelType
{
    TextLevel,
    TestLevel
}
