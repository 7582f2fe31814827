/*
 * Loads one language's section of the Localization text resource into a static key-to-phrase
 * dictionary and answers lookups from it. Load clears the dictionary and sets Language before any
 * check, so a failed load leaves no phrases while Language still names the requested language, and
 * GetPhrase then falls back to returning the key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, содержащий функции, работающие с файлами, содержащими информацию о локализации игры
/// </summary>
public class Localization : MonoBehaviour {
    private static Dictionary<string, string> dictionary = new Dictionary<string, string>();
    public static string Language = "ru";

    public static void Load(string language = "ru") {
        dictionary.Clear();
        Language = language;
        // keyRegex matches the key in "[key:value]"; valueRegex matches the value. They are paired
        // by index, which requires equal counts.
        System.Text.RegularExpressions.Regex keyRegex = new System.Text.RegularExpressions.Regex(@"(?<=\[)\w+(?=:)");
        System.Text.RegularExpressions.Regex valueRegex = new System.Text.RegularExpressions.Regex(@"(?<=:)[^\]]+(?=\])");
        TextAsset temp = Resources.Load("Localization") as TextAsset;
        if (temp == null) {
            DialogBox.AddDialogBox("<size=20><color=red>\nText load error!!!</color></size>", "OK", null, null, null, 6, 3, null);
            return;
        }
        MyUtils.PushString PS = new MyUtils.PushString(temp.text);
        string res = PS.GetString(language);
        System.Text.RegularExpressions.MatchCollection keyMatches = keyRegex.Matches(res);
        System.Text.RegularExpressions.MatchCollection valueMatches = valueRegex.Matches(res);
        // Mismatched or zero counts show an error dialog and leave the dictionary empty.
        if (keyMatches.Count != valueMatches.Count || keyMatches.Count == 0) {
            DialogBox.AddDialogBox("<size=20><color=red>\n" + language.ToUpper() + " lang load error!!!</color></size>", "OK", null, null, null, 6, 3, null);
            return;
        }
        // With a repeated key the first value wins and later ones are skipped.
        for (int i = 0; i < valueMatches.Count; i++)
            if (!dictionary.ContainsKey(keyMatches[i].Value))
                dictionary.Add(keyMatches[i].Value, valueMatches[i].Value);
    }

    public static string GetPhrase(string key) {
        string ret;
        if (dictionary.TryGetValue(key, out ret))
            return ret;
        // A missing key is returned unchanged, so GetPhrase("perks") yields "perks" when there is
        // no translation.
        return key;
    }
}
