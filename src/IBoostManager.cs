/*
 * Boosts are handled by name: chosen or reset, consumed, and supplied with a count, and each of
 * these raises its own event. Lists give the chosen, available and full sets, and two checks say
 * whether a choice is allowed.
 */
using System;
using System.Collections.Generic;

public interface IBoostManager
{
	event Action<BoostStat> BoostChosen;
	event Action<BoostStat> BoostUnChosen;
	event Action<BoostStat> BoostConsumed;
	event Action<BoostStat> BoostEnded;
	event Action<BoostStat, int> BoostSupplied;

	List<BoostStat> ChosenBoost { get; }

	List<BoostStat> AvailableBoosts { get; }

	List<BoostStat> AllBoosts { get; }

	BoostStat GetAvailableBoost(string name);

	bool CanChooseBoost();

	bool CanBoostBeChosen(string name);

	void ChooseBoost(string name);

	void ResetBoost(string name);

	void ConsumeBoost(string name);

	void SupplyBoost(string name, int count);
}
