/*
 * Shows one of three pop-up panels: an info list, a reward list, or a store and message panel with
 * its own buttons. Each public Show method turns on one panel, stores its close and action
 * callbacks, fills rows through SetupItemPack and AddItem, then shows the canvas. Rows go into
 * _objs in the same order in which flyRewards later reads them back. Closing flies any pending
 * reward icons out of those rows, closes the pop-up, destroys the rows and runs the close callback
 * once. The action button runs the same close path before it runs its own callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class PopUpUI : View
{
	/// <summary>
	/// Filled by AddItem in order: candidates, then boosts, then voices. flyRewards matches rewards
	/// to rows by that position, and onPopUpCloseButton destroys and clears every row.
	/// </summary>
	private readonly List<GameObject> _objs = new List<GameObject>();

	[MainCanvas]
	private Canvas _popUpCanvas;
	
	[Bind]
	private GameObject _popUpInfoBakgroundImage;	
	[Bind]
	private GameObject _contentRewardsScroll;
	[Bind]
	private GameObject _popUpRewardBakgroundImage;
	[Bind]
	private GameObject _popUpToStoreBakgroundImage;		

	[Bind]
	private GameObject _popUpScrollContent;
	[Bind]
	private TextMeshProUGUI _popUpHeaderText;
	[Bind]
	private TextMeshProUGUI _popUpActionButtonText;
	[Bind]
	private Button _popUpCloseButton;
	[Bind]
	private Button _popUpActionButton;
		
	[Bind]
	private Button _popUpRewardActionButton;
	[Bind]
	private TextMeshProUGUI _popUpRewardActionButtonText;
	[Bind]
	private TextMeshProUGUI _popUpRewardHeaderText;

	/// <summary>
	/// Each callback is set to null right after use, so it runs at most once per showing.
	/// </summary>
	private Action _closeButtonAction;
	private Action _actionButtonAction;

	private Profile _profile;
	private ILocalizationManager _locale;

	/// <summary>
	/// When this equals the pack passed to ShowRewardPopUpEx, that reward pop-up closes at once and
	/// this field is reset.
	/// </summary>
	private ItemPack _skipItemPackBoughtFromPopUp;
	/// <summary>
	/// Set by both reward Show methods. flyRewards reads it and then nulls it, so the icons fly
	/// only on the first close.
	/// </summary>
	private ItemPack _rewardsItemPack;
	/// <summary>
	/// Boosts fly from this object instead of their rows when the close is a quick close.
	/// </summary>
	private GameObject _boostPressedObject;

	public void SetBoostAnimationObj(GameObject obj) {
		this._boostPressedObject = obj;
	}

	protected override void Setup()
	{
		_profile = StaticSingleton<ResourceManager>.Instance.Profile;
		_locale = _profile.LocalizationManager;

		// Dismissing a buy pop-up also drops its buy callback, so onBuy cannot fire on a later
		// action press.
		_popUpCloseButton.onClick.AddGameListener(() =>
		{
			onPopUpCloseButton();
			_actionButtonAction = null;
			_closeButtonAction = null;
		});
		_popUpActionButton.onClick.AddGameListener(onPopUpActionButton);		

		// The reward panel's button uses the same handler as the info action button. Its text and
		// header are set once here and are not changed by ShowRewardPopUpEx.
		_popUpRewardActionButton.onClick.AddGameListener(onPopUpActionButton);		
		_popUpRewardActionButtonText.text = _locale.GetLocalizedString("Statistics.Continue");
		_popUpRewardHeaderText.SetLocalizedText("CountryVictoryWindow.Reward");
		_popUpRewardBakgroundImage.SetActive(false);

		_popUpToStoreBakgroundImage.SetActive(false);

		_popUpInfoBakgroundImage.SetActive(true);
	}

	public void showRateUsPopUp()  {
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(true);		
		_popUpInfoBakgroundImage.SetActive(false);
        var rateUsMessage = _locale.GetLocalizedString("RateUs.Message");
        // String.Format puts the markup-wrapped title into the {0} slot of the localized message.
        // If the message has no {0}, the argument is ignored.
        String RateUsMessageFull = String.Format(rateUsMessage, "<size=45>\"Vote Blitz!\"</color></size>");
        _popUpToStoreBakgroundImage.SetText("PopUpToStoreHeaderText", RateUsMessageFull, false);
        _popUpToStoreBakgroundImage.SetText("PopUpToStoreActionButtonText", "RateUs.Button");

        var closeButton = _popUpToStoreBakgroundImage.Find("PopUpToStoreCloseButton").GetComponent<Button>();
        // These buttons are looked up again on every call, so their old listeners are removed
        // first. Without that, handlers would pile up on each showing.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => {                        
            HelperUI.ClosePopUp(null);                                                  
        });

        var actionButton = _popUpToStoreBakgroundImage.Find("PopUpToStoreActionButton").GetComponent<Button>();
        actionButton.onClick.RemoveAllListeners();
        actionButton.onClick.AddListener(() => {
            HelperUI.ClosePopUp(null);
            // Closes the pop-up, then opens a market: URI built from the running app's identifier.
            Application.OpenURL("market://details?id=" + Application.identifier);
        });
        ShowPopUp();
	}

	public void showGeneralErrorPopUp() {
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(true);		
		_popUpInfoBakgroundImage.SetActive(false);        
        _popUpToStoreBakgroundImage.SetText("PopUpToStoreHeaderText", "Errors.General");
        _popUpToStoreBakgroundImage.SetText("PopUpToStoreActionButtonText", "Common.Close");

        var closeButton = _popUpToStoreBakgroundImage.Find("PopUpToStoreCloseButton").GetComponent<Button>();
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => {
            HelperUI.ClosePopUp(null);                        
        });

        var actionButton = _popUpToStoreBakgroundImage.Find("PopUpToStoreActionButton").GetComponent<Button>();
        actionButton.onClick.RemoveAllListeners();
        actionButton.onClick.AddListener(() => {
            HelperUI.ClosePopUp(null);
        });
        ShowPopUp();
	}


	
	/// <summary>
	/// Sets the panels back to the info layout for the next showing. The close path runs first,
	/// flying rewards and calling the close callback, and only then does the action callback run.
	/// </summary>
	private void onPopUpActionButton()
	{
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(false);
		_popUpInfoBakgroundImage.SetActive(true);		

		onPopUpCloseButton();
		if (_actionButtonAction != null)
		{
			_actionButtonAction();
		}
		_actionButtonAction = null;
	}

	/// <summary>
	/// index walks _objs in the order SetupItemPack added rows: one per candidate, one per boost,
	/// then the voices row.
	/// </summary>
	private void flyRewards(bool quickClose = false)
	{
		var index = 0;
		if (_rewardsItemPack != null)
		{
			foreach (var c in _rewardsItemPack.Candidates)
			{
				ViewManager.View<EffectUI>().FlyCandidateEffect(c.Name, _objs[index], null);
				index++;
			}
			foreach (var b in _rewardsItemPack.Boosts)
			{
				if (quickClose) {
					ViewManager.View<EffectUI>().FlyBoost(b.Count, _boostPressedObject, b.Name, null);
				} else {
					ViewManager.View<EffectUI>().FlyBoost(b.Count, _objs[index], b.Name, null);
				}
				index++;
			}
			// Only where SetupItemPack added a voices row: a combined pack with no voices has none.
			if (_rewardsItemPack.IsVoicesOnlyItemPack || _rewardsItemPack.IsVoicesItemPack && _rewardsItemPack.Voices > 0)
			{
				// Voice icons by threshold: 10 voices gives VoicePack_10, 600 gives VoicePack_2500
				// and 3000 gives VoicePack_10000.
				var texture = "VoicePack_10";
				if (_rewardsItemPack.Voices > 10000)
				{
					texture = "VoicePack_50000";
				}
				else if (_rewardsItemPack.Voices > 2500)
				{
					texture = "VoicePack_10000";
				}
				else if (_rewardsItemPack.Voices > 500)
				{
					texture = "VoicePack_2500";
				}
				else if (_rewardsItemPack.Voices > 10)
				{
					texture = "VoicePack_500";
				}
				ViewManager.View<EffectUI>().FlyVoices(_rewardsItemPack.Voices, _objs[index], texture);
				index++;
			}
			// Cleared so that a later close of a non-reward pop-up flies nothing.
			_rewardsItemPack = null;
		}
	}

	/// <summary>
	/// Rewards fly before the rows are destroyed, because the fly effects start from those rows.
	/// </summary>
	private void onPopUpCloseButton(bool quickClose = false)
	{
		flyRewards(quickClose);
		HelperUI.ClosePopUp(null);

		foreach (var obj in _objs)
		{
			UnityEngine.Object.Destroy(obj);
		}
		_objs.Clear();

		if (_closeButtonAction != null)
		{
			_closeButtonAction();
		}
		_closeButtonAction = null;
	}

	private void ShowPopUp()
	{
		_popUpCanvas.gameObject.ShowPopUp();
	}

	/// <summary>
	/// Reward rows go into the reward scroll and show either the name (candidates) or the count.
	/// Other rows go into the info scroll with icon, count, name and description.
	/// </summary>
	private void AddItem(string iconName, string name, string description, bool asReward = false, bool asCandidate = false, string count = "")
	{
		GameObject obj;
		if (asReward)
		{
			if (asCandidate)
			{
				obj = Instantiate("RewardCandidate");
				obj.SetText("RewardText", name);
			}
			else
			{
				obj = Instantiate("RewardVoiceOrBoost");
				obj.SetText("RewardText", count, false);
			}
			obj.transform.SetParent(_contentRewardsScroll.transform, false);
			obj.SetSprite("RewardImage", iconName);
		}
		else
		{
			obj = Instantiate("PopUpItemPrefab");
			obj.transform.SetParent(_popUpScrollContent.transform, false);
			obj.SetSprite("ContentImage", iconName);
			obj.SetText("ContentCountText", count, false);
			obj.SetText("ContentNameText", name);
			obj.SetText("ContentDescriptionText", description);
		}
		_objs.Add(obj);
	}

	/// <summary>
	/// A single info row for one candidate, with a Continue button and no action callback.
	/// </summary>
	public void ShowPopUp(CandidateStat stat, Action onClose)
	{
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(false);
		_popUpInfoBakgroundImage.SetActive(true);

		_closeButtonAction = onClose;
		AddItem(stat.Name, stat.Name.AsCandidateName(), stat.AsCandidateDescription(), false, false);
		_popUpHeaderText.SetLocalizedText(stat.AsCandidateName());
		_popUpActionButtonText.text = _locale.GetLocalizedString("Statistics.Continue");
		ShowPopUp();
	}

	public void ShowPopUp(BoostStat stat, Action onClose)
	{
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(false);
		_popUpInfoBakgroundImage.SetActive(true);

		_closeButtonAction = onClose;
		AddItem(stat.Name, stat.Name.AsBoostName(), stat.AsBoostDescription());
		_popUpHeaderText.SetLocalizedText(stat.AsBoostName());
		_popUpActionButtonText.text = _locale.GetLocalizedString("Statistics.Continue");
		ShowPopUp();
	}

	public void ShowBuyPopUp(ItemPack pack, Action onBuy, Action onClose)
	{
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(false);
		_popUpInfoBakgroundImage.SetActive(true);

		_actionButtonAction = onBuy;
		_closeButtonAction = onClose;
		SetupItemPack(pack);
		// Compared by reference. The stored one-time and free-voices offer packs get the free
		// label, and any other pack shows its store price.
		if (_profile.PersistentData.OneTimeOfferItemPack == pack || _profile.PersistentData.FreeVoicesOfferItemPack == pack)
		{
			_popUpActionButtonText.text = _locale.GetLocalizedString("OneTimeOffer.Getforfree");
		}
		else
		{
			_popUpActionButtonText.text = _profile.Store.LocalizedPrice(pack);
		}
		// Overwrites the header that SetupItemPack just set.
		_popUpHeaderText.SetText(string.Empty);
		ShowPopUp();
	}


    /// <summary>
    /// Fills the reward panel instead of the info panel. With andClose it shows the panel and then
    /// closes it at once as a quick close, so boosts fly from _boostPressedObject.
    /// </summary>
    public void ShowRewardPopUpEx(ItemPack pack, Action onClose, bool andClose = false)
    {
        _popUpRewardBakgroundImage.SetActive(true);
        _popUpToStoreBakgroundImage.SetActive(false);
        _popUpInfoBakgroundImage.SetActive(false);

        _closeButtonAction = onClose;
        _rewardsItemPack = pack;
        SetupItemPack(pack, true);
        ShowPopUp();
        if (andClose)
        {
            onPopUpCloseButton(true);
        }
        else if (_skipItemPackBoughtFromPopUp != null && _skipItemPackBoughtFromPopUp == pack)
        {
            onPopUpCloseButton();
            _skipItemPackBoughtFromPopUp = null;
        }
    }
	
	/// <summary>
	/// Uses the info panel for rewards, with a fixed Reward header and a Continue button.
	/// </summary>
	public void ShowRewardPopUp(ItemPack pack, Action onClose, bool andClose = false)
	{		
		_popUpRewardBakgroundImage.SetActive(false);
		_popUpToStoreBakgroundImage.SetActive(false);
		_popUpInfoBakgroundImage.SetActive(true);

		_closeButtonAction = onClose;
		_rewardsItemPack = pack;
		SetupItemPack(pack);
		_popUpActionButtonText.text = _locale.GetLocalizedString("Statistics.Continue");
		_popUpHeaderText.SetLocalizedText("CountryVictoryWindow.Reward");
		ShowPopUp();
		if (andClose)
		{
			onPopUpCloseButton(true);
		}
	}

	/// <summary>
	/// Header result: one boost gives the boost name, more than one boost gives an empty header, a
	/// voices-only or combined pack gives an empty header, and a candidate pack gives the candidate
	/// name. For example, a pack with two boosts and voices ends with an empty header.
	/// </summary>
	private void SetupItemPack(ItemPack pack, bool asReward = false)
	{
		var header = pack.Name.UnCountableName();
		foreach (var c in pack.Candidates)
		{
			// The dictionary indexer throws KeyNotFoundException if the pack names a candidate
			// that is not in the profile.
			var candidate = _profile.PersistentData.CandidatesDict[c.Name];
			AddItem(candidate.Name, candidate.Name.AsCandidateName(), candidate.Name.AsCandidateDescription(), asReward, true);
		}
		foreach (var b in pack.Boosts)
		{
			var itemName = b.Name.UnCountableName();
			// Single throws unless exactly one boost has the uncountable name.
			var boost = _profile.BoostManager.AllBoosts.Single(stat => stat.Name == itemName);
			AddItem(boost.Boost.Name, boost.Boost.Name.AsBoostName(), boost.AsBoostDescription(), asReward, false, "x" + b.Count);
		}
		if (pack.Boosts.Count == 1)
		{
			header = header.AsBoostName();
		}
		else if (pack.Boosts.Count > 1) {
			header = string.Empty;
		}
		if (pack.IsVoicesOnlyItemPack)
		{
			// For voices-only packs, the pack name itself is used as the icon sprite.
			AddItem(pack.Name, "Shop.Voices.Name", "Shop.Voices.Description", asReward, false, pack.Voices.ToString());
			header = string.Empty;
		}
		else if (pack.IsCombinedItemPack)
		{
			// The scale starts at VoicePack_500 here. For example, 3000 voices picks
			// VoicePack_10000 and 400 keeps VoicePack_500.
			var texture = "VoicePack_500";
			if (pack.Voices > 10000)
			{
				texture = "VoicePack_50000";
			}
			else if (pack.Voices > 2500)
			{
				texture = "VoicePack_10000";
			}
			else if (pack.Voices > 500)
			{
				texture = "VoicePack_2500";
			}
			// A combined pack with zero voices gets no voices row.
			if (pack.Voices > 0) {
				AddItem(texture, "Shop.Voices.Name", "Shop.Voices.Description", asReward, false, pack.Voices.ToString());	
			}
			header = string.Empty;
		} 
		else if (pack.IsCandidateItemPack)
		{
			header = header.AsCandidateName();
		}
		_popUpHeaderText.SetLocalizedText(header);
	}
}
