/*
 * Asset for a multiple-choice level: answer keys, the correct answer's index and the situation.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTest", menuName = "Test Data")]
public class TestData : ScriptableObject
{
    public string title;
    public string[] answers;
    public int correctAnswerIndex;
    public SituationConfig config;
}
