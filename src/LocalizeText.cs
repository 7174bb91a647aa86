/*
 * Shows the translation of a TextMeshPro label from LocalizationManager's general table, using the
 * label's authored text as the key. It follows the same Start, OnDestroy and Localize(newKey) flow
 * as the scenario-table label.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizeText : MonoBehaviour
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
        // Init runs only while text is unset, so the key is the original authored text and is not
        // overwritten by a later translation.
        if (text == null) Init();

        if (newKey != null)
        {
            key = newKey; // Zmiana klucza, jeśli potrzeba
        }

        text.font = LocalizationManager.Instance.GetCurrentFont();
        text.text = LocalizationManager.Instance.GetTranslate(key);
    }
}
