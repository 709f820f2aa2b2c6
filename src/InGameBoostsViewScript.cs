/*
 * Drives the three in-game boost buttons from the profile's boost manager. Start looks up each
 * button object by a fixed name, attaches a press handler to each button whose boost name matches,
 * draws its state and subscribes to the manager's supply and end events, which OnDestroy removes.
 * updateBoostStat redraws a button from the boost count. BoostPressed shows a full reload fill,
 * disables the button and asks the session to apply the boost, then drains the fill from the
 * returned timer and restores the button when the timer stops or expires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CyteNo.Components;
using CyteNo.Extensions;

public class InGameBoostsViewScript : MonoBehaviour
{
    private Profile _profile;
    /// <summary>
    /// Keyed by boost name. BoostEnded and BoostSupplied index it directly, so each boost that
    /// raises those events is expected to be one of the three keys added in Start.
    /// </summary>
    private Dictionary<string, GameObject> BoostInst = new Dictionary<string, GameObject>();

    private void Start()
    {
        _profile = ResourceManager.Instance.Profile;
        BoostInst.Add("BoostGoldTimeModerator", GameObjectCache.Find("GameCanvasBoostGoldTimeModerator"));
        BoostInst.Add("BoostVoteWithFamily", GameObjectCache.Find("GameCanvasBoostVoteWithFamily"));
        BoostInst.Add("BoostGoldBribeCIK", GameObjectCache.Find("GameCanvasBoostGoldBribeCIK"));

        var boosts = _profile.BoostManager.AllBoosts;
        foreach(var boost in boosts)
        {
            // Boosts without a matching button get no handler and no drawing.
            if (!BoostInst.ContainsKey(boost.Name))
                continue;

            var boostObj = BoostInst[boost.Name];
            // Each closure captures its own boostObj and stat, so every button applies its own
            // boost.
            var stat = boost;
            HelperUI.AddButtonAction(boostObj, () => BoostPressed(boostObj, stat));
            updateBoostStat(boostObj, stat);
        }

        // The view is redrawn whenever a boost is supplied or ends. OnDestroy removes both
        // handlers so the manager stops calling into a destroyed view.
        _profile.BoostManager.BoostSupplied += BoostSupplied;
        _profile.BoostManager.BoostEnded += BoostEnded;
    }

    private void OnDestroy()
    {
        _profile.BoostManager.BoostSupplied -= BoostSupplied;
        _profile.BoostManager.BoostEnded -= BoostEnded;
    }

    private void BoostEnded(BoostStat stat)
    {
        updateBoostStat(BoostInst[stat.Name], stat);
    }

    private void BoostSupplied(BoostStat stat, int value)
    {
        updateBoostStat(BoostInst[stat.Name], stat);
    }


    private void setupBoostStat(GameObject obj, BoostStat stat)
    {
    }

    /// <summary>
    /// A count above zero shows the Enable children and the Disabled ones otherwise. The reload
    /// fill is reset to 0, and the button is turned off at zero count, if a Button exists. For
    /// example, a count of 2 shows "x2".
    /// </summary>
    public static void updateBoostStat(GameObject obj, BoostStat stat)
    {
        var haveBoost = stat.Count.IntValue > 0;

        HelperUI.SetEnabled(obj, "EnableImage", haveBoost);
        HelperUI.SetEnabled(obj, "EnableText", haveBoost);
        HelperUI.SetEnabled(obj, "FilledImage", haveBoost);
        HelperUI.Find(obj, "FilledImage").GetComponent<Image>().fillAmount = 0;
        HelperUI.SetEnabled(obj, "DisabledImage", !haveBoost);
        HelperUI.SetEnabled(obj, "DisabledText", !haveBoost);
        if (obj.GetComponent<Button>() != null) 
            obj.GetComponent<Button>().enabled = haveBoost;

        if (haveBoost)
            HelperUI.SetText(obj, "EnableText", "x" + stat.Count.ToString());
    }

    private void BoostPressed(GameObject obj, BoostStat stat)
    {
        HelperUI.SetEnabled(obj, "FilledImage", true);
        var reload = HelperUI.Find(obj, "FilledImage").GetComponent<Image>();
        reload.fillAmount = 1;
        var button = obj.GetComponent<Button>();
        button.enabled = false;

        var timer = Game.instance._session.ApplyCorruptioner(stat.Name);
        // With no timer, no handlers are attached, and the tutorial, count text and sound steps
        // are skipped.
        if (timer == null)
            return;

        timer.Tick += (time, lifeTime) => 
        {
            // The fill drains from 1 to 0 as time grows. For example, lifeTime 10 and time 4 gives
            // 6 / 10 = 0.6.
            reload.fillAmount = (float)(lifeTime - time) / lifeTime;
        };

        // Stopping and expiry both restore the button, and updateBoostStat then turns it off again
        // if the count has reached zero.
        timer.Stopped += () => 
        {
            reload.fillAmount = 0;
            HelperUI.SetEnabled(obj, "FilledImage", false);
            button.enabled = true;
            updateBoostStat(obj, stat);

        };

        timer.Expired += (time) => 
        {
            reload.fillAmount = 0;
            HelperUI.SetEnabled(obj, "FilledImage", false);
            button.enabled = true;
            updateBoostStat(obj, stat);
        };
       

        ViewManager.View<TutorialUI>().TryCompleteTutor(TutorialStage.PressFirstBoostInGame);

        // Runs after the timer is wired, so the shown count reflects the boost that was just
        // applied; the button and its reload fill wait for the timer.
        if (stat.Count.IntValue > 0)
            HelperUI.SetText(obj, "EnableText", "x" + stat.Count.ToString());

        _profile.SoundManager.PlaySound(SoundType.Booster);
    }
}
