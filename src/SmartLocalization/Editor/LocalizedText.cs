using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Class describes localized text control component
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// Reference ot the dynamic display font component (if any)
        /// </summary>
        private Text _text = null ;

        private TMPro.TextMeshProUGUI _textMeshProText = null;
        /// <summary>
        /// Set per instance in the inspector; the default is looked up like any other key.
        /// </summary>
        public string localizedKey = "INSERT_KEY_HERE" ;
	
        // Use this for initialization
        private void Start()
        {
            // try to find dynamic font component
            _text = this.GetComponent<Text>();
            // Both components are fetched, but when both exist the uGUI Text wins and TextMeshPro
            // is left untouched.
            _textMeshProText = this.GetComponent<TMPro.TextMeshProUGUI>();

            LanguageManager languageManager = LanguageManager.Instance ;

           

            // register for when the language is changed
            languageManager.OnChangeLanguage += OnChangeLanguage ;
		
            // just to begin with
            OnChangeLanguage(languageManager) ;
        }

        private void OnDestroy ()
        {
            // Could be being destroy via scene transition, at which point the instance would no longer exist.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage ;
            }
        }
	
        /// <summary>
        /// when language is changed, localize the strings
        /// </summary>
        /// <param name="languageManager">The language manager</param>

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            // get the value
            string value = LanguageManager.Instance.GetTextValue(localizedKey) ;

            // apply it 
            if (_text != null)
            {
                _text.text = value ;
            }
            else if (_textMeshProText != null)
            {
                _textMeshProText.text = value;
            }
            else
            {
                // This check runs on every language change, so a missing component logs each time,
                // not only at start.
                Debug.LogError("Object has no text component: " + name);
            }
        }

    } // class LocalizedText

} // namespace
