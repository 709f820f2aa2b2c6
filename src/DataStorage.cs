/*
 * Loads and saves the game's two data sets, the settings-like PersistentData and the player
 * progress GameStatData, as encrypted JSON strings in PlayerPrefs under separate keys. Load builds
 * a DataContext once and caches it: persistent data is read first because the default progress is
 * derived from it, then both are linked back to the context. Saving serializes each part
 * independently through ToCryptedJson, and loading reverses it through FromCryptedJson.
 */
using System.Linq;
using UnityEngine;

public class DataStorage
{
    protected static string SchemaVersionKey = "SchemaVersion";

    protected static string PersistentDataKey = "PersistentData_Crypted";
    protected static string GameStatDataKey = "GameStatData_Crypted";

    protected static int CurrentSchemaVersion = 1;

    private const string Password = "ENCRYPTION_PASSWORD_PLACEHOLDER";

    /// <summary>
    /// Cached result of the first Load; Save never replaces it, so later Load calls return this
    /// same instance.
    /// </summary>
    private DataContext _context;
    
    public DataStorage()
    {
    }

    public DataContext Load()
    {
        if (_context == null)
        {
            _context = new DataContext();

            _context.PersistentData = LoadPersistentData();
            // Must follow LoadPersistentData: default progress and the UnlockAll and
            // EnableTutorial flags all come from the persistent data.
            _context.GameStatData = LoadGameStatData(_context.PersistentData);

            // Runs last so every stat object, including freshly created defaults, points back to
            // the finished context.
            ResolveLinks(_context);
        }

        return _context;
    }

    public void Save(DataContext context)
    {
        Save(context.PersistentData);
        Save(context.GameStatData);
    }
    
    public virtual void Save(PersistentData persistentData)
    {
        string jsonData = ToCryptedJson(persistentData);

        PlayerPrefs.SetString(PersistentDataKey, jsonData);
    }

    public virtual void Save(GameStatData gameStatData)
    {
        // SetToUnsafe runs before serialization and ClearUnsafe right after, so whatever it places
        // on the object goes into the JSON; LoadGameStatData mirrors this with LoadFromUnsafe then
        // ClearUnsafe.
        gameStatData.SetToUnsafe();

        string jsonData = ToCryptedJson(gameStatData);

        gameStatData.ClearUnsafe();

        PlayerPrefs.SetString(GameStatDataKey, jsonData);
    }
    
    public virtual PersistentData LoadPersistentData()
    {
        string jsonData = PlayerPrefs.GetString(PersistentDataKey);
        if (jsonData == string.Empty)
        {
            // Bundled fallback used only when nothing is saved yet; it goes through
            // FromCryptedJson too, so it must be encrypted with the same password.
            var textAsset = Resources.Load<TextAsset>("persistent_data");
            jsonData = textAsset != null ? textAsset.text : "";
        }

        PersistentData res = jsonData != string.Empty ? FromCryptedJson<PersistentData>(jsonData) : CreateDefaultPersistentData();
        
        // Setting lists are always replaced with current GameDefaults, whatever was stored or
        // bundled; only the remaining fields such as UnlockAll, EnableTutorial and Levels survive
        // from saved data.
        GameDefaults gameDefaults = new GameDefaults();
        res.Candidates = gameDefaults.CandidateSettings;
        res.Countries = gameDefaults.CountrySettings;
        res.ItemPacks = gameDefaults.ItemPacks;
        res.RewardItemPacks = gameDefaults.RewardItemPacks;
        res.Tutorials = gameDefaults.Tutorials;
        res.Boosts = gameDefaults.BoostSettings;
        res.Voices = gameDefaults.Voices;
        res.MysteryBoxesSettings = gameDefaults.MysteryBoxForAll;
        res.OneTimeOfferItemPack = gameDefaults.OneTimeOfferItemPack;
        res.FreeVoicesOfferItemPack = gameDefaults.FreeVoicesOfferItemPack;
        res.PostLevelCarouselItems = gameDefaults.PostLevelCarouselItems;
        res.PostCountryCarouselItems = gameDefaults.PostCountryCarouselItems;
        res.LastChanceVoices = gameDefaults.LastChanceVoices;
        res.VeryLastChanceVoices = gameDefaults.VeryLastChanceVoices;
        res.VeryLastChancePrices = gameDefaults.VeryLastChancePrices;
        
        // Applied after the overwrite above, so it marks the fresh default lists; nothing is
        // persisted unless Save is called.
        if (res.UnlockAll)
        {
            res.Candidates.ForEach(cand => cand.IsOpenedByDefault = true);
            res.Countries.ForEach(country => country.IsOpenedByDefault = true);
        }

        return res;
    }

    public virtual GameStatData LoadGameStatData(PersistentData persistentData)
    {
        string jsonData = PlayerPrefs.GetString(GameStatDataKey);

        GameStatData res = jsonData != string.Empty ? FromCryptedJson<GameStatData>(jsonData) : CreateDefaultGameStatData(persistentData);
        // Counterpart of the SetToUnsafe/ClearUnsafe pair in Save.
        res.LoadFromUnsafe();
        res.ClearUnsafe();

        if (!persistentData.EnableTutorial)
        {
            res.TutorialOff = true;
        }

        if (persistentData.UnlockAll)
        {
            // Only stats that already exist are completed; countries and levels absent from
            // progress are not created here.
            res.Candidates.ForEach(cand => cand.CountryStats.ForEach(country => country.LevelStats.ForEach(level => level.IsCompleted = true)));
        }

        return res;
    }

    protected static PersistentData CreateDefaultPersistentData()
    {
        // Fills only some setting lists; LoadPersistentData sets the rest, including Tutorials
        // which CreateDefaultGameStatData reads, right after this returns.
        PersistentData res = new PersistentData();

        GameDefaults gameDefaults = new GameDefaults();
        res.Candidates = gameDefaults.CandidateSettings;
        res.Boosts = gameDefaults.BoostSettings;
        res.Levels = gameDefaults.Levels;
        res.Countries = gameDefaults.CountrySettings;
        res.Voices = gameDefaults.Voices;

        return res;
    }

    protected static GameStatData CreateDefaultGameStatData(PersistentData persistentData)
    {
        GameStatData res = new GameStatData();
        res.OpenedCountries = persistentData.Countries.Where(country => country.IsOpenedByDefault).Select(country => country.Name).ToList();
        // Every boost starts with a count of one.
        res.Boosts = persistentData.Boosts.Select(boost => new BoostStat() { Name = boost.Name, CountUnsafe = 1 }).ToList();
        res.Tutorials = persistentData.Tutorials.Select(tutorial => new TutorialStat() { Name = tutorial.Name }).ToList();

        res.VoicesUnsafe = persistentData.Voices;
        
        // Example: candidate A is open by default, country X is open with A native and country Y
        // is closed; A gets one CountryStat for X with one LevelStat per level id in X.Levels. A
        // candidate with no matching open country is left out entirely.
        foreach (CandidateSetting candidate in persistentData.Candidates.Where(cand => cand.IsOpenedByDefault))
        {
            CandidateStat candidateStat = new CandidateStat() { Name = candidate.Name };

            foreach (CountrySetting country in persistentData.Countries.Where(country => country.IsOpenedByDefault && country.NativeCandidates.Contains(candidate.Name)))
            {
                CountryStat countryStat = new CountryStat() { Name = country.Name };
                countryStat.LevelStats = country.Levels.Select(level => new LevelStat() { LevelId = level }).ToList();
                candidateStat.CountryStats.Add(countryStat);
            }

            if (candidateStat.CountryStats.Any())
                res.Candidates.Add(candidateStat);
        }

        return res;
    }
   
    private static void ResolveLinks(DataContext context)
    {
        context.PersistentData.Countries.ForEach(country => country.DataContext = context);
        context.GameStatData.Boosts.ForEach(boost => boost.DataContext = context);
        context.GameStatData.Tutorials.ForEach(tutorial => tutorial.DataContext = context);

        foreach (CandidateStat candidate in context.GameStatData.Candidates)
        {
            candidate.DataContext = context;

            foreach (CountryStat country in candidate.CountryStats)
            {
                country.DataContext = context;
                country.LevelStats.ForEach(levelStat => levelStat.DataContext = context);
            }
        }
    }

    private string ToCryptedJson(object obj)
    {
        string json = JsonUtility.ToJson(obj);
        json = Aes.Encrypt(json, Password);

        return json;
    }

    private T FromCryptedJson<T>(string json)
    {
        var decrypted = Aes.Decrypt(json, Password);
        return JsonUtility.FromJson<T>(decrypted);
    }
}
