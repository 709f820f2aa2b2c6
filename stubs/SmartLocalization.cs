// Stand-in for the Smart Localization package (SmartLocalization): LanguageManager loads a language file
// from Resources ("Localization/<code>", i.e. Resources/Localization/<code>.txt, one key=value a line,
// split on the first '='; empty lines and lines starting with '#' are skipped) and answers GetTextValue
// from it (the key itself for a key it does not hold, so a number or a built text shows as it is).
// The device culture is CultureInfo.CurrentUICulture.
// As in the package, the manager is a behaviour on its own object kept across scene loads, so it is
// gone (HasInstance false) once that object is destroyed.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }

        public string languageCode { get; }
    }

    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager _instance;

        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        /// <summary>The one manager, made at first use (and again after its object is destroyed).</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("LanguageManager");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<LanguageManager>();
                }
                return _instance;
            }
        }

        public static bool HasInstance => _instance != null;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The language last loaded; null until one is.</summary>
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>The device's language when a language file exists for it, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            var code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return LoadFile(code) != null ? new SmartCultureInfo(code) : null;
        }

        /// <summary>Loads the language's file and raises OnChangeLanguage; a language with no file is logged and not loaded.</summary>
        public void ChangeLanguage(string languageCode)
        {
            var file = LoadFile(languageCode);
            if (file == null)
            {
                Debug.LogError("Localization: no language file for " + languageCode);
                return;
            }

            _texts = Parse(file.text);
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        /// <summary>The loaded language's text for the key, or the key itself when it holds none.</summary>
        public string GetTextValue(string key)
        {
            if (key == null)
            {
                return null;
            }
            return _texts.TryGetValue(key, out var value) ? value : key;
        }

        private static TextAsset LoadFile(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return null;
            }
            return Resources.Load<TextAsset>("Localization/" + languageCode);
        }

        private static Dictionary<string, string> Parse(string text)
        {
            var texts = new Dictionary<string, string>();
            foreach (var rawLine in (text ?? "").Split('\n'))
            {
                var line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                var separator = line.IndexOf('=');
                if (separator < 0)
                {
                    Debug.LogWarning("Localization: line without '=' skipped: " + line);
                    continue;
                }
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
            return texts;
        }
    }
}
