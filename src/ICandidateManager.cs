/*
 * Candidate progress per country. Queries return settings and opened stats, whether a candidate
 * may play in a country, and its opening cost and item pack there. A candidate is opened either as
 * native or premium, or for one country, and Opened reports the candidate and country stats.
 * Presidents are counted per candidate, per country and overall, and further queries cover premium
 * candidates that are still closed.
 */
using System;
using System.Collections.Generic;

public interface ICandidateManager
{
	event Action<CandidateStat, CountryStat> Opened;

	CandidateStat GetCandidate(string name);

	LevelStat GetFirstIncompletedLevel(string candidateName, string countryName);

	List<CandidateStat> GetAllOpenedCandidates();

	List<CandidateSetting> GetCandidatesForSession(string countryName);

	CandidateStat OpenNativeOrPremiumCandidate(string candidateName);

	CandidateStat OpenCandidateForCountry(string candidateName, string countryName, bool canNotify = false);

	List<CandidateStat> GetAllCandidatesForCountry(string name);

	bool IsPremiumCandidate(string candidateName);

	bool IsNativeCandidateForCountry(string candidateName, string countryName);

	bool CanCandidatePlayInCountry(string candidateName, string countryName);

	ItemPack GetCandidateOpeningItemPackForCountry(string candidateName, string countryName);

	Cost GetCandidateOpeningCostForCountry(string candidateName, string countryName);

	int PresidentsCountForCandidate(string candidateName);

	int PresidentsCountForCountry(string countryName);

	int OverallPresidents();

	bool HasClosedPremiumCandidates();

	List<CandidateSetting> GetClosedPremiumCandidates();
}
