/*
 * Asset for a free-text level: hints, whose first entry is the answer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTextLevel", menuName = "Text Level Data")]
public class TextData : ScriptableObject
{
    public string title;
    public string[] hints;
    public SituationConfig config;
}
