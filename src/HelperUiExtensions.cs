/*
 * Lets a TextMeshPro text set localized text through HelperUI.SetText.
 */
using TMPro;

public static class HelperUiExtensions
{
    public static void SetLocalizedText(this TextMeshProUGUI textComponent, string text)
    {
        HelperUI.SetText(textComponent, text);
    }
}
