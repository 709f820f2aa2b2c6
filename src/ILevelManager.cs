/*
 * Chosen levels: records the chosen country, chooses a level by country, candidate and id, looks
 * up earlier choices, and announces finished levels with a first-completion flag.
 */
using System;

public interface ILevelManager
{
	event Action<ChosenLevel, bool> LevelFinished;

	void NotifyLevelFinished(ChosenLevel level, bool firstLevelCompletion);

	void SetCountryChosen(string countryName);

	ChosenLevel GetLastChosenLevel();

	ChosenLevel GetChosenLevelByCounty(string countyName);

	ChosenLevel GetChosenLevelByCandidate(string candidateName);

	ChosenLevel ChooseLevel(string countryName, string candidateName, int levelId);
}
