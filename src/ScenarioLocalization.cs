/*
 * Parses an XML text asset whose root element is Keys. Each child of Keys has a Name attribute and
 * a Translates element, and the children of Translates are translations in language-index order.
 * GetTranslate picks a translation by index, using selectedLanguage by default, and falls back to
 * the key itself.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ScenarioLocalization
{
    public Dictionary<string, List<string>> localization;
    public int selectedLanguage;

    public ScenarioLocalization(TextAsset textFile)
    {
        localization = new Dictionary<string, List<string>>();

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities that the XML
        // references.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(textFile.text);

        var scenarios = xmlDocument["Keys"].ChildNodes;

        foreach (XmlNode key in scenarios)
        {
            string keyName = key.Attributes["Name"].Value;

            List<string> translations = new List<string>();
            var translates = key["Translates"].ChildNodes;

            foreach (XmlNode translate in translates)
            {
                translations.Add(translate.InnerText);
            }

            // A duplicate Name replaces the earlier entry, so the last one in the file wins.
            localization[keyName] = translations;
        }
    }

    public string GetTranslate(string key, int languageId = -1)
    {
        if (languageId == -1)
            languageId = selectedLanguage;

        // If a key has 2 translations and languageId is 2, the index is out of range, so the key
        // text is returned.
        if (localization.ContainsKey(key) && languageId < localization[key].Count)
            return localization[key][languageId];

        return key; // Zwraca klucz jako fallback, jeśli tłumaczenie nie istnieje
    }
}
