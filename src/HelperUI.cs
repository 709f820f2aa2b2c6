/*
 * Tracks shown windows and pop-ups on static stacks and toggles their active state, animator flag
 * and CanvasGroup input so only the top layer takes clicks. ShowWindow and CloseWindow push and
 * pop windows, hiding or restoring the one below. ShowPopUp and ClosePopUp do the same for pop-ups
 * and, through a separate interactable list, block every tracked window until the last pop-up
 * closes. All showing and hiding goes through SetEnableAndAnimate. The rest are name-based child
 * lookups, localized text setting, item-id bucketing and bulk switching of a fixed set of menu
 * canvases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class HelperUI
{
    private static List<GameObject> CanvasHistory = new List<GameObject>();
    /// <summary>
    /// Windows whose CanvasGroup was last enabled here; opening a pop-up blocks them, and closing
    /// the last pop-up restores them.
    /// </summary>
    private static List<GameObject> InteractableObj = new List<GameObject>();
    /// <summary>
    /// Pop-ups in the order they became interactable; the last one takes input, and it is popped
    /// whenever any pop-up closes.
    /// </summary>
    private static List<GameObject> InteractableObjPopUp = new List<GameObject>();

    /// <summary>
    /// The last entry is on top; show calls remove an object before re-adding it, so entries stay
    /// unique and SingleOrDefault cannot throw.
    /// </summary>
    static List<GameObject> Windows = new List<GameObject>();
    static List<GameObject> PopUps = new List<GameObject>();
    /// <summary>
    /// Names resolved through GameObjectCache by DisableAllUi on each call and by InitMenuUi once.
    /// </summary>
    static List<string> MenuUi = new List<string>() { "ChooseLevelCanvas", "GameCanvas", "OptionsCanvas", "MarketCanvas", "CandidateInfoCanvas", "ChooseCandidateCanvas", "ModalStartCanvas", "AllCandidatesCanvas", "StartGameMenuCanvas", "PopUpCanvas", "GamePauseCanvas", "GameWinCanvas", "GameLoseCanvas", "GameLastChanceCanvas" };

    static List<GameObject> MenuUiObj = null;

    /// <summary>
    /// Returns the text before the first underscore, or the whole string when there is none.
    /// VoicePack ids are bucketed by their number with any x removed: VoicePack_x12000 gives 12000
    /// and so VoicePack_10000, 40000 and up gives VoicePack_50000, and under 2500 gives
    /// VoicePack_500. A non-numeric VoicePack suffix makes int.Parse throw.
    /// </summary>
    public static string UnCountableName(this string countable)
    {
        var name = countable;

        if (countable.Contains('_')) {
            var splited = countable.Split('_');
            name = splited[0];
            if (name == "VoicePack") {
                var count = int.Parse(splited[1].Replace("x", string.Empty));
                if (count >= 40000)
                    return "VoicePack_50000";
                if (count >= 10000)
                    return "VoicePack_10000";
                if (count >= 2500)
                    return "VoicePack_2500";
                if (count >= 2500)
                    return "VoicePack_2500";
                return "VoicePack_500";
            }
        }

        return name;
    }

    /// <summary>
    /// ShowPopUp calls this before enabling the new pop-up, so that pop-up alone ends up taking
    /// input.
    /// </summary>
    private static void ShowPopUpEnable ()
    {
        foreach (var item in InteractableObj)
        {
            item.GetComponentInChildren<CanvasGroup>().interactable = false;
            item.GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
        }

        foreach (var item in InteractableObjPopUp)
        {
            item.GetComponentInChildren<CanvasGroup>().interactable = false;
            item.GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
        }
    }

    /// <summary>
    /// Undoes one ShowPopUp by popping the last interactable pop-up, so pop-ups are expected to
    /// close in reverse order. With [A, B] it re-enables A, removes B and stops; with [A] or an
    /// empty list it ends by re-enabling every tracked window.
    /// </summary>
    private static void HidePopUpEnable()
    {
        if (InteractableObjPopUp.Count > 0)
        {
            if (InteractableObjPopUp.Count > 1)
            {
                var activatePop = InteractableObjPopUp[InteractableObjPopUp.Count - 2];
                activatePop.GetComponentInChildren<CanvasGroup>().interactable = true;
                activatePop.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;
            }

            var pop = InteractableObjPopUp[InteractableObjPopUp.Count - 1];
            InteractableObjPopUp.Remove(pop);

            if (InteractableObjPopUp.Count > 0)
                return;
        }

        foreach (var item in InteractableObj)
        {
            item.GetComponentInChildren<CanvasGroup>().interactable = true;
            item.GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Moving obj to the top means reshowing a window reorders the stack rather than duplicating
    /// the entry: with [A, B], ShowWindow(A) gives [B, A], shows A and hides B unless hidePrev is
    /// false.
    /// </summary>
    public static void ShowWindow(GameObject obj, bool hidePrev = true)
    {      
        var window = Windows.SingleOrDefault(item => item == obj);
        
        if (window != null)
            Windows.Remove(window);
        Windows.Add(obj);

        SetEnableAndAnimate(obj, true);

        GameObject prevObj = Windows.Count >= 2 ? Windows[Windows.Count - 2] : null;
        if (prevObj != null && hidePrev)
        {
            SetEnableAndAnimate(prevObj, false);
        }
    }

    /// <summary>
    /// Input is blocked everywhere first; showing obj as a pop-up then appends it to
    /// InteractableObjPopUp, making it the entry HidePopUpEnable re-enables or pops.
    /// </summary>
    public static void ShowPopUp(this GameObject obj)
    {
        var pop = PopUps.SingleOrDefault(item => item == obj);

        if (pop != null)
            PopUps.Remove(pop);
        PopUps.Add(obj);

        ShowPopUpEnable();
        SetEnableAndAnimate(obj, true, null, true);
    }

    /// <summary>
    /// With no obj the top pop-up closes; an obj not on the stack is not hidden, but
    /// HidePopUpEnable still runs.
    /// </summary>
    public static void ClosePopUp(GameObject obj = null)
    {
        GameObject pop = null;
        if (obj != null)
        {
            pop = PopUps.SingleOrDefault(item => item == obj);

        }
        else
        {
            pop = PopUps.Count >= 1 ? PopUps[PopUps.Count - 1] : null;
        }

        if (pop != null)
        {
            SetEnableAndAnimate(pop, false, null, true);
            PopUps.Remove(pop);
        }

        HidePopUpEnable();

        // The IsEnable flags reflect the last SetEnableAndAnimate call on each canvas; the
        // level-choice tutorial starts only with the level canvas up, the candidate canvas down, a
        // profile present and UnlockTheCandidate completed.
        if (GameObjectCache.Find("ChooseLevelCanvas").GetComponent<Animator>().GetBool("IsEnable") &&
            !GameObjectCache.Find("ChooseCandidateCanvas").GetComponent<Animator>().GetBool("IsEnable") &&
            SingletonBehaviour<Game>.instance != null && SingletonBehaviour<Game>.instance._profile != null &&
            SingletonBehaviour<Game>.instance._profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate)
            )
        {
            ViewManager.View<TutorialUI>().TryStartTutor(TutorialStage.ChooseTheLevel);
        }
    }

    /// <summary>
    /// Re-shows the new top window, undoing the hide that ShowWindow applied to it; an empty stack
    /// does nothing.
    /// </summary>
    public static void CloseWindow()
    {
        GameObject window = Windows.Count >= 1 ? Windows[Windows.Count - 1] : null;
        if (window != null)
        {
            SetEnableAndAnimate(window, false);
            Windows.Remove(window);
        }

        window = Windows.Count >= 1 ? Windows[Windows.Count - 1] : null;
        if (window != null)
        {
            SetEnableAndAnimate(window, true);
        }
    }

    /// <summary>
    /// InteractableObj is not cleared here; hiding each object removes it from that list instead,
    /// when the object has a CanvasGroup. Pop-ups are hidden with ispopup false.
    /// </summary>
    public static void CloseAllWindow ()
    {
        foreach (var obj in Windows)
        {
            SetEnableAndAnimate(obj, false);
        }
        foreach (var obj in PopUps)
        {
            SetEnableAndAnimate(obj, false);
        }

        Windows.Clear();
        PopUps.Clear();
        InteractableObjPopUp.Clear();
    }

    /// <summary>
    /// Activation comes before the animator bool when showing, and deactivation after it when
    /// hiding, so the bool and the CanvasGroup are set while obj itself is active.
    /// </summary>
    static void SetEnableAndAnimate(GameObject obj, bool enable, string name = null, bool ispopup = false)
    {
        var cache = GameObjectCache.Instance;

        if (enable)
            obj.SetActive(enable);

        var animator = obj.GetComponent<Animator>();
        if (animator)
            obj.GetComponent<Animator>().SetBool(name ?? "IsEnable", enable);

        SetCanvasInteractable(obj, enable, ispopup);

        if (!enable)
            obj.SetActive(enable);
    }

    /// <summary>
    /// Only objects with their own CanvasGroup are touched. Enabling adds a pop-up to
    /// InteractableObjPopUp or a window to InteractableObj; every other case, enabling a pop-up
    /// included, removes the object from InteractableObj. Pop-ups leave InteractableObjPopUp only
    /// through HidePopUpEnable.
    /// </summary>
    static void SetCanvasInteractable (GameObject obj, bool enable, bool ispopup = false)
    {
        if (obj.GetComponent<CanvasGroup>())
        {
            obj.GetComponentInChildren<CanvasGroup>().interactable = enable;
            obj.GetComponentInChildren<CanvasGroup>().blocksRaycasts = enable;

            if (enable && ispopup)
            {
                var popUpObj = InteractableObjPopUp.SingleOrDefault(item => item == obj);
                if (popUpObj == null)
                    InteractableObjPopUp.Add(obj);
            }

            if (enable && !ispopup)
            {
                var interactableObj = InteractableObj.SingleOrDefault(item => item == obj);
                if (interactableObj == null)
                    InteractableObj.Add(obj);
            }
            else
            {
                var interactableObj = InteractableObj.SingleOrDefault(item => item == obj);
                if (interactableObj != null)
                    InteractableObj.Remove(interactableObj);
            }
        }
    }

    public static void HideAll(this GameObject obj)
    {
        EnableAll(obj, false);
    }

    /// <summary>
    /// Toggles only Image and legacy Text components, inactive children included; GameObjects stay
    /// active and TextMeshPro texts are untouched.
    /// </summary>
    public static void EnableAll(GameObject obj, bool enable)
    {
        var images = obj.GetComponentsInChildren<Image>(true);
        foreach (var im in images)
        {
            im.enabled = enable;
        }

        var texts = obj.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            t.enabled = enable;
        }
    }

    /// <summary>
    /// Sets the active state of the first Image named name, or else the first Text, stopping at the
    /// first match.
    /// </summary>
    public static void SetGameObjectEnabled(this GameObject obj, string name, bool enabled)
    {
        var images = obj.GetComponentsInChildren<Image>(true);
        foreach (var im in images)
        {
            if (im.name == name)
            {
                im.gameObject.SetActive(enabled);
                return;
            }
        }

        var texts = obj.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            if (t.name == name)
            {
                t.gameObject.SetActive(enabled);
                return;
            }
        }
    }

    public static void PlayAnimation(this GameObject obj, string triggerName)
    {
        Animator animator = obj.GetComponent<Animator>();
        if (animator != null) animator.SetTrigger(triggerName);
    }

    /// <summary>
    /// Toggles components rather than GameObjects, and does so for every matching Image, Text and
    /// TextMeshPro text, not just the first.
    /// </summary>
    public static void SetEnabled(this GameObject obj, string name, bool enabled = true)
    {
        var images = obj.GetComponentsInChildren<Image>(true);
        foreach (var im in images)
        {
            if (im.name == name)
            {
                im.enabled = enabled;
            }
        }

        var texts = obj.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            if (t.name == name)
            {
                t.enabled = enabled;
            }
        }

        var tmpTexts = obj.GetComponentsInChildren<TextMeshProUGUI>(true);
        foreach (var t in tmpTexts)
        {
            if (t.name == name)
            {
                t.enabled = enabled;
            }
        }
    }

    /// <summary>
    /// Searches obj and its children, inactive ones included, for a name match among Image, Text,
    /// Button and TextMeshPro components in that order; objects with none of these are never found,
    /// and no match returns null.
    /// </summary>
    public static GameObject Find(this GameObject obj, string name)
    {
        var images = obj.GetComponentsInChildren<Image>(true);
        foreach (var im in images)
        {
            if (im.name == name)
            {
                return im.gameObject;
            }
        }

        var texts = obj.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            if (t.name == name)
            {
                return t.gameObject;
            }
        }

        var buttons = obj.GetComponentsInChildren<Button>(true);
        foreach (var b in buttons)
        {
            if (b.name == name)
            {
                return b.gameObject;
            }
        }

        var tmpTexts = obj.GetComponentsInChildren<TextMeshProUGUI>(true);
        foreach (var t in tmpTexts)
        {
            if (t.name == name)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Each call adds another listener, wrapped by AddGameListener so that clicks also play the
    /// button sound.
    /// </summary>
    public static void AddButtonAction(GameObject obj, UnityAction action)
    {
        if(obj.GetComponent<Button>() == null)
        {
            obj.AddComponent<Button>();
        }

        obj.GetComponent<Button>().onClick.AddGameListener(action);
    }

    /// <summary>
    /// Only the first Image named imageName is used; no match does nothing.
    /// </summary>
    public static void SetSprite(this GameObject obj, string imageName, string spriteName, Action action = null)
    {
        var images = obj.GetComponentsInChildren<Image>(true);
        foreach (var im in images)
        {
            if (im.name == imageName)
            {
                im.enabled = true;
                im.PutSpriteToImage(spriteName, action);
                return;
            }
        }
    }

    /// <summary>
    /// textValue is used as a localization key unless localized is false; a legacy Text of that
    /// name wins over a TextMeshPro one.
    /// </summary>
    public static void SetText(this GameObject obj, string textName, string textValue, bool localized = true)
    {
        if (localized)
        {
            textValue = ResourceManager.Instance.Profile.LocalizationManager.GetLocalizedString(textValue);
        }
        var texts = obj.GetComponentsInChildren<Text>(true);
        foreach (var t in texts)
        {
            if (t.name == textName)
            {
                t.enabled = true;
                t.text = textValue;
                return;
            }
        }

        var tmpTexts = obj.GetComponentsInChildren<TextMeshProUGUI>(true);
        foreach (var t in tmpTexts)
        {
            if (t.name == textName)
            {
                t.enabled = true;
                t.text = textValue;
                return;
            }
        }
    }

    public static void SetText(TextMeshProUGUI text, string textValue, bool localized = true)
    {
        if (text != null)
        {
            text.enabled = true;
            if (localized)
            {
                text.text = ResourceManager.Instance.Profile.LocalizationManager.GetLocalizedString(textValue);
            }
            else
            {
                text.text = textValue;
            }
        }
    }

    /// <summary>
    /// Looks names up on every call and skips missing ones, unlike DisableMenuUi, which uses the
    /// list cached by InitMenuUi.
    /// </summary>
    public static void DisableAllUi ()
    {
        foreach (var ui in MenuUi)
        {
            var obj = GameObjectCache.Find(ui);
            if (obj == null)
                continue;
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// The lookup is cached on the first call only; objects missing at that time are left out and
    /// never looked up again.
    /// </summary>
    public static void InitMenuUi ()
    {
        if (MenuUiObj == null)
        {
            MenuUiObj = new List<GameObject>();
            foreach (var ui in MenuUi)
            {
                var obj = GameObjectCache.Find(ui);
                if (obj != null)
                    MenuUiObj.Add(obj);
            }
        }
    }

    public static void EnableMenuUi()
    {
        InitMenuUi();
        foreach (var ui in MenuUiObj)
        {
            ui.SetActive(true);
        }
    }

    public static void DisableMenuUi()
    {
        // InitMenuUi runs first, so MenuUiObj is set before the loop.
        InitMenuUi();
        foreach (var ui in MenuUiObj)
        {
            ui.SetActive(false);
        }
    }
}
