using UnityEngine;
using UnityEngine.UI;

public class MarketTabUIScript : MonoBehaviour
{
    public int TabCount; // quantity of tabs
    public Button[] Buttons; // array of buttons leading to the tabs
    public GameObject[] Tabs; // array of tabs
    private int[] TabIndex; // array of tab indices

    // Previous tab - for functionality of the current tab
    private GameObject PrevActiveObj;
    // Previous button - for the button rendering
    private Button PrevButton;

    void Start()
    {
        // for all tabs do steps 1-2
        for (var i = 0; i < TabCount; i++)
        {
            // 2.1 Store the current index for use inside of the lambda
            int idx = i;

            // 1. Set the tabs to be diactivated until one is chosen
            Tabs[idx].SetActive(false);
            // 2. On a button click run the specific tab
            Buttons[idx].onClick.AddGameListener( () => {
                // While the unlock-candidate stage is incomplete, the shop boost button does
                // nothing.
                if (SingletonBehaviour<Game>.instance != null && !SingletonBehaviour<Game>.instance._profile.Tutorial.IsStageCompleted(TutorialStage.UnlockTheCandidate) && GameObjectCache.Find("ShopBoostButton") == Buttons[idx].gameObject)
                {
                    return;
                }
                onClickTheTab( Tabs[idx], Buttons[idx] );
            });
        }

        // Set the first tab by default
        onClickTheTab(Tabs[0], Buttons[0]);
    }

    /// <summary>
    /// Assumes the voices tab is at index 0 and the boost tab at index 1.
    /// </summary>
    public void OpenVoicesTab()
    {
        onClickTheTab(Tabs[0], Buttons[0]);
    }

    public void OpenBoostTab()
    {
        onClickTheTab(Tabs[1], Buttons[1]);
    }

    // Current tab
    void onClickTheTab(GameObject obj, Button btn)
    {
        if (PrevActiveObj != null)
        {
            PrevActiveObj.SetActive(false);
        }
        PrevActiveObj = obj;
        if (PrevActiveObj != null)
        {
            PrevActiveObj.SetActive(true);
        }

        if (PrevButton != null)
        {
            PrevButton.enabled = true;
            PrevButton.interactable = true;
            HelperUI.SetEnabled(PrevButton.gameObject, "TextPressedMask", false);
            HelperUI.SetEnabled(PrevButton.gameObject, "ImagePressedMask", false);
        }
        PrevButton = btn;
        if (PrevButton != null)
        {
            PrevButton.enabled = false;
            PrevButton.interactable = false;
            HelperUI.SetEnabled(PrevButton.gameObject, "TextPressedMask", true);
            HelperUI.SetEnabled(PrevButton.gameObject, "ImagePressedMask", true);
        }
    }

    /// <summary>
    /// Returns null when the tab has no ScrollContentSimple.
    /// </summary>
    public ScrollContentSimple GetScrollContent(int index)
    {
        var tab = Tabs[index];
        return tab.GetComponentInChildren<ScrollContentSimple>();
    }
}
