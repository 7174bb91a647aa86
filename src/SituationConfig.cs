/*
 * Asset with one situation's display text, point reward and level type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SituationCards", menuName = "ConcreteCard")]
public class SituationConfig : ScriptableObject
{
    public string Title;
    public string Description;
    public string Difficulty;
    public int Points;
    public ELevelType levelType;
}
