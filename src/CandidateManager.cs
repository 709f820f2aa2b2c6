/*
 * Tracks which candidates the player has opened and in which countries, keeping one stat per
 * candidate in the game stats and one CountryStat per country under it. Settings in the persistent
 * data supply the candidate, country and level lists. The opening methods create missing stats,
 * with one LevelStat per country level, and may raise Opened. The listing methods order candidates
 * for a session or a country screen. The pricing methods pick an item pack for unlocking a
 * candidate. The closed premium candidates are cached in a field, which is cleared whenever a
 * premium candidate is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CandidateManager : ICandidateManager
{
    public event Action<CandidateStat, CountryStat> Opened;

    /// <summary>
    /// Null means stale: GetClosedPremiumCandidates rebuilds it from stats and settings on its next
    /// call.
    /// </summary>
    private List<CandidateSetting> _closedPremiumCandidates;

    private readonly Profile _profile;
    private readonly DataContext _context;

    public CandidateManager(Profile profile, DataContext context)
    {
        _profile = profile;
        _context = context;
    }

    public CandidateStat GetCandidate(string name)
    {
        return _profile.GameStatData.Candidates
            .SingleOrDefault(candidate => candidate.Name == name);
    }

    /// <summary>
    /// Throws when the candidate has no stat or no stat for that country. Returns null when every
    /// level is completed.
    /// </summary>
    public LevelStat GetFirstIncompletedLevel(string candidateName, string countryName)
    {
        var candidate = GetCandidate(candidateName);
        var countryStat = candidate.CountryStats.Single(country => country.Name == countryName);
        return countryStat.LevelStats.FirstOrDefault(level => !level.IsCompleted);
    }

    /// <summary>
    /// Returns the stored list itself, so changes to it change the profile data.
    /// </summary>
    public List<CandidateStat> GetAllOpenedCandidates()
    {
        return _profile.GameStatData.Candidates;
    }

    /// <summary>
    /// Settings are collected in filter order, and each filter adds only settings not yet present.
    /// First come natives of this country, then natives of this or any earlier country in the
    /// settings list, then premium candidates not in the ignored list, then premium ones in it. For
    /// example, a native of the first country appears in a third country's list before any premium
    /// candidate.
    /// </summary>
    public List<CandidateSetting> GetCandidatesForSession(string countryName)
    {
        var nativeCandidates = _profile.PersistentData.CountriesDict[countryName].NativeCandidates;
        var ignoredList = new []{"Plutin", "Dump", "Kim"};


        int countryIndex = _profile.PersistentData.Countries.FindIndex(country => country.Name == countryName);
        // The count is index + 1, so the range includes the country itself; for the first country
        // it holds only that one.
        var prevCountries = _profile.PersistentData.Countries.GetRange(0, countryIndex + 1);

        Func<CandidateSetting, bool>[] filters = new Func<CandidateSetting, bool>[]
        {
            (cand) => nativeCandidates.Contains(cand.Name),
            (cand) => prevCountries.Any(country => country.NativeCandidates.Contains(cand.Name)),
            (cand) => cand.IsPremium && !ignoredList.Contains(cand.Name),
            (cand) => cand.IsPremium && ignoredList.Contains(cand.Name)
        };

        var candidates = new List<CandidateSetting>(_profile.PersistentData.Candidates.Count);
        foreach (var filter in filters)
        {
            candidates.AddRange(_profile.PersistentData.Candidates.Where((cand) => !candidates.Contains(cand) && filter(cand)));
        }

        var lastPlayedLevel = _profile.LevelManager.GetLastChosenLevel();
        // The candidate of the last chosen level is appended at the end unless it is native here
        // or is already listed.
        if(lastPlayedLevel != null && !nativeCandidates.Contains(lastPlayedLevel.Candidate.Name) && !candidates.Contains(lastPlayedLevel.Candidate.Candidate))
            candidates.Add(lastPlayedLevel.Candidate.Candidate);

        return candidates;
    }
    
    /// <summary>
    /// "PremiumCandidate" stands for the cheapest closed premium candidate, since that list is
    /// sorted by ascending dollar cost; First throws when none is closed. A premium candidate is
    /// opened with no country stats and notified with a null country. Any other name must be native
    /// to exactly one country, and it is opened there with notification.
    /// </summary>
    public CandidateStat OpenNativeOrPremiumCandidate(string candidateName)
    {
        if (candidateName == "PremiumCandidate")
        {
            List<CandidateSetting> closedPremiumCandidates = GetClosedPremiumCandidates();
            return OpenNativeOrPremiumCandidate(closedPremiumCandidates.First().Name);
        }
        if (IsPremiumCandidate(candidateName))
        {
            CandidateStat candidate = GetCandidate(candidateName);

            if (candidate == null)
            {
                // The new stat makes this candidate no longer closed, so the cache is dropped.
                _closedPremiumCandidates = null;
                using (var saver = _profile.GetSaver())
                {
                    candidate = new CandidateStat()
                    {
                        DataContext = _context,
                        Name = candidateName,
                    };

                    saver.AddIf(ref _profile.GameStatData.Candidates, (_) => false, candidate);

                    NotifyCandidateOpened(candidate, null);

                    return candidate;
                }
            }
            return candidate;
        }

        string countryName = _profile.PersistentData.Countries
            .Single(country => country.NativeCandidates.Contains(candidateName)).Name;

        return OpenCandidateForCountry(candidateName, countryName, true);
    }

    /// <summary>
    /// Returns the existing candidate, adding only what is missing. Level stats follow the order of
    /// the country setting's level ids. Opened fires only if something was added and canNotify is
    /// true; the default of false keeps CanCandidatePlayInCountry silent.
    /// </summary>
    public CandidateStat OpenCandidateForCountry(string candidateName, string countryName, bool canNotify = false)
    {
        var isChanged = false;

        CandidateStat candidate = GetCandidate(candidateName);

        if (candidate == null)
        {
            using (var saver = _profile.GetSaver())
            {
                candidate = new CandidateStat()
                {
                    DataContext = _context,
                    Name = candidateName,
                };

                saver.AddIf(ref _profile.GameStatData.Candidates, (_) => false, candidate);

                isChanged = true;
            }

            // Runs after the stat is added, so the rebuilt closed premium list will leave this
            // candidate out.
            if (candidate.Candidate.IsPremium)
            {
                _closedPremiumCandidates = null;
            }
        }

        var country = candidate.CountryStats.SingleOrDefault(stat => stat.Name == countryName);
        if (country == null)
        {
            // An unknown country name makes Find return null, and the next line throws.
            var countrySetting = _profile.PersistentData.Countries.Find(setting => setting.Name == countryName);
            country = new CountryStat()
            {
                DataContext = _context,
                Name = countrySetting.Name,
            };

            country.LevelStats = countrySetting.Levels.Select(level => new LevelStat() {DataContext = _context, LevelId = level}).ToList();

            using (var saver = _profile.GetSaver())
            {
                saver.AddIf(ref candidate.CountryStats, (_) => false, country);

                isChanged = true;
            }
        }

        if (isChanged && canNotify)
        {
            NotifyCandidateOpened(candidate, country);
        }

        return candidate;
    }

    private void NotifyCandidateOpened(CandidateStat candidate, CountryStat country)
    {
        if (Opened != null)
            Opened(candidate, country);
    }

    /// <summary>
    /// Result order: opened premium candidates, then opened natives in native-list order. Next come
    /// non-native opened candidates that completed some country: first those that already have a
    /// stat here, then the rest. Last are placeholder stats for unopened natives, then for unopened
    /// premium candidates. Placeholders are new objects that are never added to the profile.
    /// </summary>
    public List<CandidateStat> GetAllCandidatesForCountry(string name)
    {
        var nativeCandidates = _profile.PersistentData.CountriesDict[name].NativeCandidates;

        var candidates = GetAllOpenedCandidates();

        var openedOtherCandidatesInCountry = new List<CandidateStat>();
        var openedOtherCandidates = new List<CandidateStat>();
        // Candidates without any completed country are left out of both groups.
        foreach (var candidate in candidates.Where(cand => !nativeCandidates.Contains(cand.Name)))
        {
            if (!candidate.HasAnyCompletedCountry)
                continue;

            if (candidate.CountryStats.Any(country => country.Name == name))
            {
                openedOtherCandidatesInCountry.Add(candidate);
            }
            else
            {
                openedOtherCandidates.Add(candidate);
            }
        }

        var openedNativeCandidates = new List<CandidateStat>();
        var notOpenedNativeCandidates = new List<CandidateStat>();
        foreach (var nativeCandidate in nativeCandidates)
        {
            var openedNativeCandidate = candidates.SingleOrDefault(cand => cand.Name == nativeCandidate);
            if (openedNativeCandidate != null)
                openedNativeCandidates.Add(openedNativeCandidate);
            else
                notOpenedNativeCandidates.Add(new CandidateStat(){Name = nativeCandidate, DataContext = _context});
        }


        var openedPremiumCandidates = new List<CandidateStat>();
        var notOpenedPremiumCandidates = new List<CandidateStat>();
        foreach (var candidateSetting in _profile.PersistentData.Candidates.Where(cand => cand.IsPremium))
        {
            var candidate = candidates.SingleOrDefault(cand => cand.Name == candidateSetting.Name);
            if (candidate != null)
                openedPremiumCandidates.Add(candidate);
            else
                notOpenedPremiumCandidates.Add(new CandidateStat() {Name = candidateSetting.Name, DataContext = _context});
        }
            

        var mergedCandidates = new List<CandidateStat>();
        mergedCandidates.AddRange(openedPremiumCandidates);
        mergedCandidates.AddRange(openedNativeCandidates);
        mergedCandidates.AddRange(openedOtherCandidatesInCountry);
        mergedCandidates.AddRange(openedOtherCandidates);
        mergedCandidates.AddRange(notOpenedNativeCandidates);
        mergedCandidates.AddRange(notOpenedPremiumCandidates);

        // Distinct keeps the first occurrence. An opened premium, non-native candidate with a
        // completed country is collected twice, and it stays in the premium group.
        return mergedCandidates.Distinct().ToList();
    }

    public bool IsPremiumCandidate(string candidateName)
    {
        return _profile.PersistentData.Candidates.Find(candidate => candidate.Name == candidateName && candidate.IsPremium) != null;
    }

    public bool IsNativeCandidateForCountry(string candidateName, string countryName)
    {
        return NativeCandidateIdx(candidateName, countryName) != -1;
    }

    /// <summary>
    /// As a side effect, an opened premium candidate with no stat for this country gets one
    /// created, without notification. Opened premium candidates can always play, others need a stat
    /// for the country, and unopened candidates cannot play.
    /// </summary>
    public bool CanCandidatePlayInCountry(string candidateName, string countryName)
    {
        var candidate = GetCandidate(candidateName);
        if (candidate != null && candidate.CountryStats.All(country => country.Name != countryName)
              && IsPremiumCandidate(candidateName))
        {
            candidate = OpenCandidateForCountry(candidateName, countryName);
        }

        if (candidate == null)
            return false;

        if (candidate.Candidate.IsPremium)
            return true;

        return candidate.CountryStats.Any(country => country.Name == countryName);
    }


    public Cost GetCandidateOpeningCostForCountry(string candidateName, string countryName)
    {
        ItemPack candidateOpeningItemPack = GetCandidateOpeningItemPackForCountry(candidateName, countryName);
        if (candidateOpeningItemPack == null)
        {
            return new Cost();
        }
        return candidateOpeningItemPack.Cost;
    }

    /// <summary>
    /// Returns null when the candidate can already play there. A premium candidate's pack is named
    /// after the candidate. Otherwise the native index picks the pack: 0 gives "Candidate_1", 1
    /// gives "Candidate_2" and -1 gives "CitizenChanging".
    /// </summary>
    public ItemPack GetCandidateOpeningItemPackForCountry(string candidateName, string countryName)
    {
        if (CanCandidatePlayInCountry(candidateName, countryName))
            return null;

        var candidate = _profile.PersistentData.Candidates.Find(cand => cand.Name == candidateName);
        if (candidate.IsPremium)
        {
            return _profile.PersistentData.ItemPacks.Single(itemPack => itemPack.Name == candidate.Name);
        }

        int idx = NativeCandidateIdx(candidateName, countryName);
        string packName = string.Empty;
        if (idx == -1)
        {
            packName = "CitizenChanging";
        }
        else if (idx == 0)
        {
            packName = "Candidate_1";
        }
        else if (idx == 1)
        {
            packName = "Candidate_2";
        }

        ItemPack itemPack = _profile.PersistentData.ItemPacks.Single(ipack => ipack.Name == packName);

        // Only the cost of the looked-up pack is reused; the returned pack is a new single unlock
        // pack built for this candidate and country.
        return ItemPackFactory.UnlockCandidateSingleItemPack(candidateName, countryName, itemPack.Cost);
    }

    /// <summary>
    /// Counts completed country stats, and 0 for a candidate without a stat.
    /// </summary>
    public int PresidentsCountForCandidate(string candidateName)
    {
        var candidateStat = GetCandidate(candidateName);
        return (candidateStat != null) ? candidateStat.CountryStats.Count(country => country.Completed) : 0;
    }

    public int PresidentsCountForCountry(string countryName)
    {
        // Sums over all candidates: two candidates each with a completed stat for this country
        // give 2.
        return _profile.GameStatData.Candidates.Sum(
            candidate => candidate.CountryStats.Count(country => country.Name == countryName && country.Completed));
    }

    public int OverallPresidents()
    {
        return _profile.GameStatData.Candidates.Sum(
            candidate => candidate.CountryStats.Count(country => country.Completed));
    }

    public bool HasClosedPremiumCandidates()
    {
        return GetClosedPremiumCandidates().Any();
    }

    /// <summary>
    /// The cached list itself is returned, so callers altering it alter the cache.
    /// </summary>
    public List<CandidateSetting> GetClosedPremiumCandidates()
    {
        if (_closedPremiumCandidates != null)
        {
            return _closedPremiumCandidates;
        }

        var candidates = _profile.GameStatData.Candidates.Select(candidate => candidate.Name).ToList();
        var closedPremiumCandidates = _profile.PersistentData.Candidates
            .Where(candidate => candidate.IsPremium && !candidates.Contains(candidate.Name))
            .ToList();

        // List.Sort is not stable, so candidates with equal dollar costs may come in any order,
        // and First in OpenNativeOrPremiumCandidate picks among them.
        closedPremiumCandidates.Sort((lhs, rhs) => Comparer<float>.Default.Compare(lhs.PurchaseCost.Dollars, rhs.PurchaseCost.Dollars));

        _closedPremiumCandidates = closedPremiumCandidates;

        return _closedPremiumCandidates;
    }

    /// <summary>
    /// Returns -1 when the candidate is not native to the country. Single throws unless exactly one
    /// country has that name.
    /// </summary>
    int NativeCandidateIdx(string candidateName, string countryName)
    {
        var country = _profile.PersistentData.Countries.Single(setting => setting.Name == countryName);
        return country.NativeCandidates.ToList().FindIndex(s => s == candidateName);
    }
}
