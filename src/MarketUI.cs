/*
 * Builds the three market tabs (voices, boosts and candidates) from the profile's item packs.
 * Setup fills the tabs, subscribes to store purchases and wires the close button. Each tab's list
 * comes from a get...Offers method that filters packs and passes each one to getOfferObj.
 * getOfferObj picks a prefab from the pack's contents, fills its texts and sprite, and attaches
 * buy and info handlers. Purchases go through BuyMarketOffer, which prefers voices over dollars,
 * and a successful purchase of a pack holding candidates rebuilds only the candidates tab.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class MarketUI : View
{
	private Profile _profile;
	private GameUI _gameUi;

	[MainCanvas]
	private Canvas _marketCanvas;

	[Bind("MarketCanvas")]
	private MarketTabUIScript _shopScript;

	[Bind]
	private Button _marketCanvasCloseButton;

	/// <summary>
	/// Profile and GameUI are fetched before RefreshContent because every offer builder reads both
	/// fields.
	/// </summary>
	protected override void Setup()
	{
		_profile = StaticSingleton<ResourceManager>.Instance.Profile;
		_gameUi = SingletonBehaviour<GameUI>.instance;

		RefreshContent();

		_profile.Store.Purchased += onPurhased;

		_marketCanvasCloseButton.onClick.AddGameListener(() =>
		{
			HelperUI.ClosePopUp();
		});
	}

	/// <summary>
	/// Scroll indices map to tabs as 0 voices, 1 boosts and 2 candidates; onPurhased relies on the
	/// same index 2. Each call instantiates a fresh set of offer objects for every tab.
	/// </summary>
	public void RefreshContent()
	{
		_shopScript.GetScrollContent(0).SetupScroll(getVoicesOffers());
		_shopScript.GetScrollContent(1).SetupScroll(getBoostsOffers());
		_shopScript.GetScrollContent(2).SetupScroll(getCandidatesOffers());
	}

	/// <summary>
	/// Only successful purchases of packs with at least one candidate rebuild the candidates tab,
	/// since getCandidatesOffers leaves out packs whose name matches an opened candidate.
	/// </summary>
	private void onPurhased(ItemPack pack, PurchaseResult result, Currency currency)
	{
		if( result != PurchaseResult.Success )
			return;

		if( pack.Candidates != null && pack.Candidates.Count > 0 )
		{
			_shopScript.GetScrollContent(2).SetupScroll(getCandidatesOffers());
		}
	}

	public void OpenBoostTab()
	{
		_shopScript.OpenBoostTab();
	}

	public void OpenVoicesTab()
	{
		_shopScript.OpenVoicesTab();
	}

	public void onMarketUIShopButton()
	{
	}

	/// <summary>
	/// Voices take priority, so a pack payable both ways is bought in voices. The offer object goes
	/// to PopUpUI first so the boost animation can use it; dollar purchases skip that step. If
	/// neither check passes, nothing happens.
	/// </summary>
	void BuyMarketOffer(ItemPack pack, GameObject obj)
	{
		if( _profile.Store.CanBeBoughtByVoices(pack) )
		{
			ViewManager.View<PopUpUI>().SetBoostAnimationObj(obj);
			_profile.Store.BuyInVoices(pack);
		}
		else if( _profile.Store.CanBeBoughtByDollars(pack) )
		{
			_profile.Store.BuyInDollars(pack);
		}
	}

	/// <summary>
	/// Fills the parts shared by the offer prefabs. The profit label is the localized
	/// "Shop.Economy" text plus the percent on a new line, so a BenefitPercent of 20 ends in
	/// "\n20%". Its image is hidden at 0%. A null description hides the description object, and the
	/// optional action goes to SetSprite.
	/// </summary>
	void SetupDefaults(GameObject obj, ItemPack pack, Action action = null)
	{
		string percent = _profile.LocalizationManager.GetLocalizedString("Shop.Economy");
		percent += "\n" + pack.BenefitPercent.ToString() + "%";
		HelperUI.SetText(obj, "OfferProfitText", percent);
		HelperUI.SetGameObjectEnabled(obj, "OfferProfitImage", (pack.BenefitPercent != 0));
		if( pack.Description != null )
			HelperUI.SetText(obj, "OfferDescription", pack.Description, true);
		else
			HelperUI.SetGameObjectEnabled(obj, "OfferDescription", false);
		
		HelperUI.SetText(obj, "OfferCost", _profile.Store.LocalizedPrice(pack));
		HelperUI.SetSprite(obj, "OfferSprite", pack.Name, action);
		
	}

	/// <summary>
	/// Children are found by exact name with Single, which throws unless exactly one matches. Cost
	/// shows voices if positive, else the localized dollar price, else stays hidden. Voices packs
	/// with a first-buy addon show VoicesOnFirstBuy rather than Voices. Boost packs show the summed
	/// counts, so counts 2, 3 and 5 give "x10".
	/// </summary>
	void UpdateOfferObject(GameObject obj, ItemPack pack)
	{
		string spriteName = HelperUI.UnCountableName(pack.Name);

		var _offerSprite = obj.GetComponentsInChildren<Image>().Single(child => child.name == "OfferSprite");
		var _offerCount = obj.GetComponentsInChildren<TextMeshProUGUI>().Single(child => child.name == "OfferCount");
		var _offerCost = obj.GetComponentsInChildren<TextMeshProUGUI>().Single(child => child.name == "OfferCost");

		_offerSprite.PutSpriteToImage(spriteName);		
		_offerSprite.enabled = true;
		_offerCost.enabled = false;

		if( pack.Cost.Voices > 0 )
		{
			_offerCost.text = pack.Cost.Voices + " voices";
			_offerCost.enabled = true;
		}
		else if( pack.Cost.Dollars > 0 )
		{
			_offerCost.enabled = true;
			_offerCost.text = _profile.Store.LocalizedPrice(pack);
		}

		_offerCount.enabled = false;
		if( pack.IsVoicesItemPack )
		{
			if( pack.VoicesFirstBuyAddonPercent > 0 )
			{
				_offerCount.enabled = true;
				_offerCount.text = pack.VoicesOnFirstBuy.ToString();
			}
			else if( pack.Voices > 0 )
			{
				_offerCount.enabled = true;
				_offerCount.text = pack.Voices.ToString();
			}
		}
		else if( pack.IsBoostItemPack )
		{
			_offerCount.enabled = true;
			int boostsCount = pack.Boosts.Sum(item => item.Count);

			_offerCount.text = "x" + boostsCount;
		}
		else if( pack.IsCandidateItemPack )
		{
		}
	}

	GameObject getOfferObj(ItemPack pack)
	{
		GameObject obj;

		// A pack named "StartPack" is never shown as a market offer.
		if( pack.Name == "StartPack" )
			return null;

		if(pack.IsVoicesOnlyItemPack)
		{
			obj = Instantiate("VoicePrefabInStore");
			SetupDefaults(obj, pack, () =>
			{
				HelperUI.Find(obj, "OfferSprite").GetComponent<Image>().SetNativeSize();
			});
			HelperUI.SetText(obj, "OfferCount", pack.Voices.ToString());
		}
		else if( pack.Boosts.Count == 3 && pack.IsVoicesItemPack == false && pack.IsCandidateItemPack == false )//triple boosts in offer
		{
			obj = Instantiate("TripleBoostInStore");
			SetupDefaults(obj, pack);
			HelperUI.SetText(obj, "OfferCount", "x" + pack.Boosts[0].Count);
			HelperUI.SetText(obj, "OfferCount1", "x" + pack.Boosts[1].Count);
			HelperUI.SetText(obj, "OfferCount2", "x" + pack.Boosts[2].Count);
		}
		else if( pack.Boosts.Count == 1 )
		{
			// Description and cost overwrite what SetupDefaults wrote; 50 voices shows as
			// "<sprite=0> 50".
			obj = Instantiate("BoostSingleInStore");
			SetupDefaults(obj, pack);
			string boostName = pack.Boosts[0].Name.AsBoostName();
			HelperUI.SetText(obj, "OfferDescription", boostName, true);
			HelperUI.SetText(obj, "OfferCost", "<sprite=0> " + pack.Cost.Voices.ToString());
		}
		else if( pack.IsCandidateItemPack == true && pack.IsVoicesItemPack == false && pack.IsBoostItemPack == false )
		{
			obj = Instantiate("CandidateWithoutVoiceInStore");			
			SetupDefaults(obj, pack);
			string candidateName = pack.Candidates[0].Name.AsCandidateName();
			HelperUI.SetText(obj, "OfferDescription", candidateName, true);
		}
		else if( pack.IsCandidateItemPack == true && pack.IsVoicesItemPack == true && pack.IsBoostItemPack == false )
		{
			obj = Instantiate("CandidateWithVoiceInStore");
			SetupDefaults(obj, pack);
			string candidateName = pack.Candidates[0].Name.AsCandidateName();
			HelperUI.SetText(obj, "OfferDescription", candidateName, true);
			HelperUI.SetText(obj, "OfferAdditionalVoicesText", pack.Voices.ToString());
		}
		else if( pack.IsCandidateItemPack == true && pack.IsVoicesItemPack == false && pack.IsBoostItemPack == true )
		{
			// The sprite is set after SetupDefaults, so the candidate's sprite replaces the one
			// named after the pack.
			obj = Instantiate("StartPackInStore");
			SetupDefaults(obj, pack);
			string candidateName = pack.Candidates[0].Name.AsCandidateName();
			HelperUI.SetText(obj, "OfferDescription", candidateName, true);
			HelperUI.SetSprite(obj, "OfferSprite", pack.Candidates[0].Name);
		}
		else if( pack.Name == "MegaPack" )
		{
			obj = Instantiate("MegaPackInStore");
			SetupDefaults(obj, pack);

			HelperUI.SetText(obj, "OfferCount", pack.Voices.ToString());
			// The first boost count goes to OfferCount3, the second and third to OfferCount1 and
			// OfferCount2.
			HelperUI.SetText(obj, "OfferCount3", "x" + pack.Boosts[0].Count.ToString());
			HelperUI.SetText(obj, "OfferCount1", "x" + pack.Boosts[1].Count.ToString());
			HelperUI.SetText(obj, "OfferCount2", "x" + pack.Boosts[2].Count.ToString());
		}
		else
		{
			// Packs that fit no layout yield null, which every caller drops.
			return null;
		}

		// Both OfferBuyButton and OfferInfoButton must exist exactly once in the prefab, or Single
		// throws.
		Button _buyButton = obj.GetComponentsInChildren<Button>().Single(child => child.name == "OfferBuyButton");
		_buyButton.onClick.AddListener(() =>
		{
			BuyMarketOffer(pack, obj);
		});

		// Buying from the info popup also restores GameUI interactivity; the direct buy button
		// leaves it alone.
		Action onBuyAndClose = () =>
		{
			BuyMarketOffer(pack, obj);
			_gameUi.SetInteractable(true);
		};

		Button _infoButton = obj.GetComponentsInChildren<Button>().Single(child => child.name == "OfferInfoButton");
		_infoButton.onClick.AddListener(() =>
		{
			Action onClosePopUp = null;
			ViewManager.View<PopUpUI>().ShowBuyPopUp(pack, onBuyAndClose, onClosePopUp);
		});

		return obj;
	}

	List<GameObject> getVoicesOffers()
	{
		var objects = new List<GameObject>();

		// The free voices offer is refreshed first and, when present, heads the voices list. It is
		// GameUI's object rather than one built by getOfferObj.
		_gameUi.UpdateFreeVoicesOffer();
		if( _gameUi.FreeVoicesOfferObject != null )
		{
			objects.Add(_gameUi.FreeVoicesOfferObject);
		}

		foreach(var pack in _profile.PersistentData.ItemPacks)
		{
			if( pack.IsVoicesOnlyItemPack && !pack.Hidden )
			{
				var go = this.getOfferObj(pack);
				if(go != null)
					objects.Add(go);
			}
		}

		return objects;
	}

	List<GameObject> getBoostsOffers()
	{
		var objects = new List<GameObject>();

		foreach( var pack in _profile.PersistentData.ItemPacks )
		{
			if(pack.IsBoostItemPack && !pack.Hidden)
			{
				var go = this.getOfferObj(pack);
				if(go != null)
					objects.Add(go);
			}
		}

		return objects;
	}

	List<GameObject> getCandidatesOffers()
	{
		var objects = new List<GameObject>();

		List<CandidateStat> allCandidates = _profile.CandidateManager.GetAllOpenedCandidates();

		GameObject go;
		foreach( var item in _profile.PersistentData.ItemPacks )
		{
			// A candidate pack is offered only while no opened candidate has the pack's name;
			// SingleOrDefault throws if two opened candidates share that name.
			if(item.IsCandidateItemPack &&
			   allCandidates.SingleOrDefault(cand => cand.Name == item.Name) == null &&
			   !item.Hidden )

			{
				go = this.getOfferObj(item);
				if(go != null)
					objects.Add(go);
			}
		}

		// A coming-soon placeholder always closes the candidates list, so it is never empty.
		go = Instantiate("ComingSoonCandidateWithVoiceInStore");
      
		objects.Add(go);

		return objects;
	}

	void BoostEnded(GameObject obj, BoostStat stat)
	{
		HelperUI.SetText(obj, "ContentCountText", stat.Count.ToString());
	}

	void BoostSupplied(GameObject obj, BoostStat stat)
	{
		HelperUI.SetText(obj, "ContentCountText", stat.Count.ToString());
	}

	void BoostConsumed(GameObject obj, BoostStat stat)
	{
		HelperUI.SetText(obj, "ContentCountText", stat.Count.ToString());
	}

	/// <summary>
	/// Builds one tile per boost in the game stats, showing its sprite and count. A click turns off
	/// GameUI interaction and opens the boost popup, whose close turns it back on. Each
	/// BoostManager handler rewrites the tile's count from its own captured stat whenever any boost
	/// is consumed, supplied or ended.
	/// </summary>
	List<GameObject> getBoosts()
	{
		List<GameObject> objects = new List<GameObject>();

		List<BoostStat> allBoosts = _profile.GameStatData.Boosts;
		foreach( BoostStat stat in allBoosts )
		{
			GameObject obj = Instantiate("StoreBoostPrefab");
			obj.HideAll();
			
			HelperUI.SetSprite(obj, "ContentImage", stat.Boost.Name);
			HelperUI.SetText(obj, "ContentCountText", stat.Count.ToString());

			Action onClose = () =>
			{
				_gameUi.SetInteractable(true);
			};

			HelperUI.AddButtonAction( obj, () =>
			{
				_gameUi.SetInteractable(false);
				ViewManager.View<PopUpUI>().ShowPopUp(stat, onClose);
			});

			_profile.BoostManager.BoostConsumed += (booststat) => BoostConsumed(obj, stat);
			_profile.BoostManager.BoostSupplied += (booststat, count) => BoostSupplied(obj, stat);
			_profile.BoostManager.BoostEnded += (booststat) => BoostEnded(obj, stat);

			objects.Add(obj);
		}

		return objects;
	}

	/// <summary>
	/// Builds one tile per opened candidate, with the buy button hidden and the count off. A click
	/// opens the candidate popup only if the preview image carries a Button, and GameUI interaction
	/// stays off until the popup closes.
	/// </summary>
	List<GameObject> getCandidates()
	{
		List<GameObject> objects = new List<GameObject>();

		List<CandidateStat> candidates = _profile.CandidateManager.GetAllOpenedCandidates();
		foreach( CandidateStat stat in candidates )
		{
			GameObject obj = Instantiate("OfferPrefab");

			var previewImg = obj.GetComponentsInChildren<Image>().Single(child => child.name == "OfferSprite");
			previewImg.PutSpriteToImage(stat.Name);

			var _buyButton = obj.GetComponentsInChildren<Button>().Single(child => child.name == "OfferBuyButton");
			_buyButton.gameObject.SetActive(false);

			var _offerCount = obj.GetComponentsInChildren<Text>().Single(child => child.name == "OfferCount");
			_offerCount.enabled = false;

			if( previewImg.GetComponent<Button>() != null )
			{
				Action onClose = () => _gameUi.SetInteractable(true);
				previewImg.GetComponent<Button>().onClick.AddGameListener(() =>
				{
					_gameUi.SetInteractable(false);
					ViewManager.View<PopUpUI>().ShowPopUp(stat, onClose);
				});
			}

			objects.Add(obj);
		}

		return objects;
	}
}
