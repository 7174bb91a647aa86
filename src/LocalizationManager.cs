using System;
using TMPro;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Only one instance is kept, and it survives scene loads.
    /// </summary>
    public static LocalizationManager Instance { get; private set; }
    public event Action OnLanguageChange;

    public TextAsset generalTable;
    public TextAsset scenarioTable;
    /// <summary>
    /// One font per language, in the order of the tables' translations.
    /// </summary>
    public TMP_FontAsset[] fonts;
    public ScenarioLocalization scenarioLocalization;
    // The general table has the same form as the scenario one, so it is read the same way.
    private ScenarioLocalization generalLocalization;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        generalLocalization = new ScenarioLocalization(generalTable);
        scenarioLocalization = new ScenarioLocalization(scenarioTable);
    }

    public string GetTranslate(string key)
    {
        return generalLocalization.GetTranslate(key);
    }

    public TMP_FontAsset GetCurrentFont()
    {
        return fonts[generalLocalization.selectedLanguage];
    }

    /// <summary>
    /// Called by a language button; every LocalizeText and LocalizeScenario re-translates.
    /// </summary>
    public void SetLanguage(int languageId)
    {
        generalLocalization.selectedLanguage = languageId;
        scenarioLocalization.selectedLanguage = languageId;
        OnLanguageChange?.Invoke();
    }
}
