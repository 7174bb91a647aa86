/*
 * Shows the scenario-table translation of a TextMeshPro label, using the label's authored text as
 * the key. Start translates once and subscribes to language changes, OnDestroy unsubscribes, and
 * Localize(newKey) can switch the key before translating.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizeScenario : MonoBehaviour
{
    TextMeshProUGUI text;
    string key;

    private void Start()
    {
        Localize(); // Inicjalizacja bez zmiany klucza
        LocalizationManager.Instance.OnLanguageChange += OnLanguageChange;
    }

    private void OnDestroy()
    {
        LocalizationManager.Instance.OnLanguageChange -= OnLanguageChange;
    }

    private void OnLanguageChange()
    {
        Localize(); // Ponowne wczytanie lokalizacji bez zmiany klucza
    }

    void Init()
    {
        text = GetComponent<TextMeshProUGUI>();
        key = text.text;
    }

    public void Localize(string newKey = null)
    {
        // Lazy setup lets Localize run before Start. Because it runs once, a label that already
        // shows a translation never uses it as its key.
        if (text == null) Init();

        if (newKey != null)
        {
            key = newKey; // Zmiana klucza, jeśli potrzeba
        }

        text.font = LocalizationManager.Instance.GetCurrentFont();
        text.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(key);
    }
}
