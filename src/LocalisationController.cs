/*
 * Loads the translation table for the device language from a JSON resource and looks up display
 * strings by key. The locale helpers return fixed values, so the language code comes out as
 * "zh-hans". The constructor therefore loads Resources/Locale/zh-hans and falls back to the "en"
 * file when that asset is missing. Lookups return the key itself when no translation exists.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Fabric.Internal.ThirdParty.MiniJSON;

public class LocalisationController
{
    #region Fields

    private Dictionary<string, object> localisation;
    private static AndroidJavaObject androidLocaleObject;

    #endregion

    #region Constructors

    public LocalisationController()
    {
        string languageCode = LanguageCode.ToLower();
        TextAsset localeFile = Resources.Load<TextAsset>("Locale/" + languageCode);
        if (localeFile == null)
        {
            languageCode = DefaultLanguageCode;
            localeFile = Resources.Load<TextAsset>("Locale/" + languageCode);
        }

        // The JSON root is an object keyed by language code, so the table for the chosen code is
        // taken from it; a root without that key throws here.
        Dictionary<string, object> localisationData = (Dictionary<string, object>)Json.Deserialize(localeFile.text);
        localisation = (Dictionary<string, object>)localisationData[languageCode];
    }
    #endregion

    #region Properties

    private static AndroidJavaObject AndroidLocale
    {
        get
        {
            if (androidLocaleObject == null)
            {
                AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
                androidLocaleObject = localeClass.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
            }
            return androidLocaleObject;
        }
    }
    private static string LocaleGetRegion()
    {
        return "zh";
    }

    private static string LocaleGetLanguage()
    {
        return "zh";
    }

    private static string LocaleGetScript()
    {
        return "hans";
    }

    public static string Region
    {
        get
        {
            return LocaleGetRegion().ToLower();
        }
    }

    public static string Language
    {
        get
        {
            return LocaleGetLanguage().ToLower();
        }
    }

    public static string ScriptCode
    {
        get
        {
            return LocaleGetScript();
        }
    }

    /// <summary>
    /// Joins language, optional script and region: "zh", "hans" and "zh" give "zh-hans_zh". The
    /// script is skipped when it is empty or already contained in the language.
    /// </summary>
    public static string Identifier
    {
        get
        {
            StringBuilder sb = new StringBuilder(Language);
            var script = ScriptCode;
            if (string.IsNullOrEmpty(script) == false && Language.Contains(script) == false)
            {
                sb.Append("-" + script);
            }
            sb.Append("_" + Region);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Same as Identifier without the region, giving "zh-hans"; the constructor lower-cases it
    /// again before use.
    /// </summary>
    public static string LanguageCode
    {
        get
        {
            StringBuilder sb = new StringBuilder(Language);
            var script = ScriptCode;
            if (string.IsNullOrEmpty(script) == false && Language.Contains(script) == false)
            {
                sb.Append("-" + script);
            }
            return sb.ToString();
        }
    }

    public static string DefaultLanguageCode
    {
        get { return "en"; }
    }

    #endregion

    #region Management Methods
    
    public string GetString(string key)
    {
        object value;
        // Trimmed so that keys with stray whitespace still match; on a miss, the trimmed key is
        // what comes back.
        key = key.Trim();
        if (localisation.TryGetValue(key, out value))
        {
            // Values may be non-string JSON types, so they are converted with ToString.
            return value.ToString();
        }
        return key;
    }

    public string GetString(string key, params object[] list)
    {
        key = key.Trim();
        // The translation is used as a composite format string, so "{0}" placeholders are filled
        // from list; a missing key formats the key text itself.
        return string.Format(GetString(key), list);
    }
    #endregion
}
