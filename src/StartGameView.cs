/*
 * Fills the pre-game screen with the country flag, candidate portrait, level number and win goal,
 * and shows each boost as an owned panel with a count or as an empty panel. Setup() caches the
 * profile and the level label's format and subscribes to boost supply events, which refresh that
 * one boost while the main canvas is enabled. Setup(country, candidate, level) then fills the
 * screen.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StartGameView : View
{
	[MainCanvas]
	private Canvas _startGameMenuCanvas;

	[Bind("StartGame.Level")]
	private TextMeshProUGUI _startGameLevelText;

	[Bind("StartGame.LevelGoal")]
	private TextMeshProUGUI _startGameLevelGoalText;

	[Bind("StartGame.CountryFlag")]
	private Image _startGameCountryImage;

	[Bind("StartGame.FaceImage")]
	private Image _startGameCandidateImage;

	private Profile _profile;
	private string _startGameLevelMask;

	protected override void Setup()
	{
		_profile = ResourceManager.Instance.Profile;
		// The label's authored text is kept as a format string whose {0} receives the level
		// number.
		_startGameLevelMask = _startGameLevelText.text;
		// The count argument is ignored; SetupBoost re-reads the boost's own Count.
		_profile.BoostManager.BoostSupplied += (boost, count) => HandleBoostChanging(boost);
	}

	public void Setup(CountrySetting country, CandidateStat candidate, LevelStat level)
	{
		_startGameCountryImage.PutSprite(country.Name + "_Unlock");
		_startGameCandidateImage.PutSprite(candidate.Name);
		// The index from RealLevelIdx gets +1 for display, so 0 shows as 1.
		_startGameLevelText.text = string.Format(_startGameLevelMask, country.RealLevelIdx(level) + 1);
		_startGameLevelGoalText.text = level.Level.WinVotersCount.ToString();

		SetupBoosts();
	}

	private void SetupBoosts()
	{
		foreach (var boost in _profile.BoostManager.AllBoosts)
		{
			SetupBoost(boost);
		}
	}

	private void HandleBoostsChanging()
	{
		if (_startGameMenuCanvas.enabled)
		{
			SetupBoosts();
		}
	}

	private void HandleBoostChanging(BoostStat boost)
	{
		if (_startGameMenuCanvas.enabled)
		{
			SetupBoost(boost);
		}
	}

	private void SetupBoost(BoostStat boost)
	{
		// Each boost has two panels, StartGame<Name> and StartGame<Name>Empty; one is enabled and
		// the other disabled, depending on whether any are owned.
		var enough = boost.Count.IntValue > 0;
		
		var boostPanelName = "StartGame" + boost.Name;
		var boostPanelNameEmpty = "StartGame" + boost.Name + "Empty";
	
		HelperUI.SetEnabled(MainCanvas.gameObject, boostPanelName, enough);
		HelperUI.SetEnabled(MainCanvas.gameObject, boostPanelNameEmpty, !enough);

		var boostImage = GetChild<Image>(enough ? boostPanelName : boostPanelNameEmpty);
		
		if (boostImage == null)
		{
			return;
		}

		var button = boostImage.gameObject.GetComponent<Button>();

		if (enough)
		{
			if (button != null)
			{
				// Listeners are cleared first so that repeated refreshes do not stack tooltip
				// handlers.
				button.onClick.RemoveAllListeners();
				button.onClick.AddGameListener(() => TooltipView.Show(boostImage.gameObject, boost.Name.AsBoostDescription(), TooltipPositioning.Vertical));
			}
				
		}
		else
		{
			if (button != null)
			{
				button.onClick.RemoveAllListeners();
				button.onClick.AddGameListener(() => TooltipView.Show(boostImage.gameObject, "Not.Enough.Boosters", TooltipPositioning.Vertical));
			}
		}
		// Writes the count, as in x3, under the owned panel's name; when the count is zero that
		// panel is disabled and nothing is written.
		if (boost.Count.IntValue > 0)
		{
			HelperUI.SetText(_startGameMenuCanvas.gameObject, "StartGame" + boost.Name, "x" + boost.Count.IntValue, false);
		}
	}
}
