/// <summary>
/// Analytics hooks for level start and finish, intermediate and shop ad videos, country and
/// candidate unlocks, boost use, store purchases with cost and currency, and last-chance tries.
/// </summary>
public interface IAnalytics
{
	void LevelStarted(ChosenLevel level);

	void LevelFinished(ISession session, IAdReward reward);

	void IntermediateAdVideoCompleted(int levelId);

	void IntermediateAdVideoSkipped(int levelId);

	void ShopAdVideoCompleted();

	void CountryUnlocked(string countryName, string candidateName);

	void CandidateUnlocked(string candidateName);

	void BoostConsumed(string boostName, ChosenLevel level);

	void StoreItemBought(string itemName, Cost cost, Currency currency);

	void UseLastChance(int tryNumber);
}
