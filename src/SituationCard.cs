/*
 * Displays one situation's title, description and difficulty, and starts its level when its button
 * is pressed. SituationManager sets Config and Type and then calls UpdateUI. ButtonStartLevel then
 * hands Config to SituationManager according to Type.
 */
using UnityEngine;
using TMPro;

public class SituationCard : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI titleTMP;
    [SerializeField] protected TextMeshProUGUI descriptionTMP;
    [SerializeField] protected TextMeshProUGUI difficultyTMP;

    public SituationConfig Config { get; set; }
    public ELevelType Type { get; set; }

    protected SituationCard(SituationConfig situationConfig)
    {
        Config = situationConfig;
        UpdateUI();
    }

    public virtual string GetSituationInfo()
    {
        return $"{Config.Title}\n{Config.Description}\nDifficulty: {Config.Difficulty}";
    }

    /// <summary>
    /// Labels left unassigned are skipped. Config must already be set.
    /// </summary>
    public void UpdateUI()
    {
        if (titleTMP) titleTMP.text = Config.Title;
        if (descriptionTMP) descriptionTMP.text = Config.Description;
        if (difficultyTMP) difficultyTMP.text = Config.Difficulty;
    }

    public void ButtonStartLevel()
    {
        // Only the two listed level types start a level. Any other value does nothing.
        switch (Type)
        {
            case ELevelType.TextLevel:
                SituationManager.Instance.LoadTextLevel(Config);
                break;
            case ELevelType.TestLevel:
                SituationManager.Instance.LoadTestLevel(Config);
                break;
        }
    }
}
