/// <summary>
/// Builds the player profile and owns all game services. It loads saved data first, then constructs
/// each manager with a reference back to itself, and finally wires the managers' events to
/// analytics, leaderboard reporting and screen-sleep control. Saving goes through the storage held
/// here. Callers either write immediately with SavePersistentData or SaveGameStatData, or get a
/// shared, reference-counted ProfileSaver from GetSaver that schedules a deferred save when
/// disposed.
/// </summary>
public class Profile
{
    ProfileSaver _saver;

    DataStorage _storage;
    DataContext _context;

    public Profile(DataStorage storage = null)
    {
        // Binding before the managers exist is fine, because each binding is a lambda that reads
        // the property only when the container resolves it.
        InitializeIocContainer();
        // Storage must load before the managers are built. SocializationManager's constructor
        // reads GameStatData and CandidateManager, so CandidateManager must also be created before
        // it.
        InitializeStorage(storage);

        BoostManager = new BoostManager(this);
        CandidateManager = new CandidateManager(this, _context);
        LevelManager = new LevelManager(this);
        AccountManager = new AccountManager(this);
        Store = new Store(this);
        Tutorial = new Tutorial(this, _context);
        LocalizationManager = new LocalizationManager(this);
        SocializationManager = new SocializationManager(this);
        AdManager = new AdManager(this);
        Analytics = new Analytics();
        // SessionManager receives the container and passes it to each Session, which resolves the
        // bindings made above.
        SessionManager = new SessionManager(this, IocContainer);
        SuddenRewardManager = new SuddenRewardManager(this);
        LastChance = new LastChance(this);

        SoundManager = new SoundManager(this);
        SoundManager.PlayMusic(MusicType.Menu);

        // Runs last because it subscribes to events on managers that must already exist.
        SetupEvents();
    }

    public PersistentData PersistentData { get; private set; }
    public GameStatData GameStatData { get; private set; }

    public IBoostManager BoostManager { get; private set; }

    public ICandidateManager CandidateManager { get; private set; }

    public ILevelManager LevelManager { get; private set; }

    public IAccountManager AccountManager { get; private set; }

    public IStore Store { get; private set; }

    public ITutorial Tutorial { get; private set; }

    public ILocalizationManager LocalizationManager { get; private set; }

    public ISocializationManager SocializationManager { get; private set; }

    public IAdManager AdManager { get; private set; }

    public ISoundManager SoundManager { get; private set; }

    public IAnalytics Analytics { get; private set; }

    public ISessionManager SessionManager { get; private set; }

    public SimpleContainer IocContainer { get; private set; }

    public ISuddenRewardManager SuddenRewardManager { get; private set; }

    public ILastChance LastChance { get; private set; }

    public void SavePersistentData()
    {
        _storage.Save(PersistentData);
    }

    public void SaveGameStatData()
    {
        _storage.Save(GameStatData);
    }

    /// <summary>
    /// Shares one saver among nested users. If a live saver exists, its count goes up; once the
    /// last user disposes it, a new one is created on the next call. Each caller must dispose what
    /// it gets, or the save never triggers.
    /// </summary>
    public ProfileSaver GetSaver()
    {
        if (_saver == null || _saver.IsDisposed)
        {
            _saver = new ProfileSaver(_storage, GameStatData);
        }
        else
        {
            _saver.AddRef();
        }

        return _saver;
    }



    void InitializeStorage(DataStorage storage)
    {
        // A null argument means a fresh DataStorage; a supplied one replaces it.
        _storage = storage ?? new DataStorage();

        _context = _storage.Load();

        PersistentData = _context.PersistentData;
        GameStatData = _context.GameStatData;
    }

    void InitializeIocContainer()
    {
        IocContainer = new SimpleContainer();
        // Each binding resolves to the property's current value at resolution time, not at binding
        // time.
        IocContainer.Bind(() => BoostManager);
        IocContainer.Bind(() => PersistentData);
        IocContainer.Bind(() => AccountManager);
        IocContainer.Bind<IContentFactory>(() =>
        {
            return new ContentFactory(IocContainer);
        });
    }

    void SetupEvents()
    {
        SessionManager.SessionStarted += (session) => 
        {
            Analytics.LevelStarted(session.ChosenLevel);
            ScreenHelper.DisableScreenSleep();
        };

        SessionManager.SessionFinished += (session, reward) =>
        {
            Analytics.LevelFinished(session, reward);
            ScreenHelper.EnableScreenSleep();
        };

        SessionManager.NewCountryOpened += CountryUnlocked;

        CandidateManager.Opened += (stat, c) =>
        {
            SocializationManager.ReportPresidentshipCountProgress(CandidateManager.OverallPresidents());
            Analytics.CandidateUnlocked(stat.Name);
        };

        BoostManager.BoostConsumed += BoostConsumed;

        Store.Purchased += Purhased;

        LastChance.Triggered += (_, tryIdx) =>
        {
            Analytics.UseLastChance(tryIdx);
        };
    }

    void CountryUnlocked(CountrySetting newCountry, CandidateSetting candidate)
    {
        Analytics.CountryUnlocked(newCountry.Name, candidate.Name);
    }

    void BoostConsumed(BoostStat boostStat)
    {
        ChosenLevel currentLevel = LevelManager.GetLastChosenLevel();
        Analytics.BoostConsumed(boostStat.Name, currentLevel);
    }


    /// <summary>
    /// Sends analytics only for successful purchases that were not paid in Goodwill.
    /// </summary>
    void Purhased(ItemPack itemPack, PurchaseResult purchaseResult, Currency currency)
    {
        if (purchaseResult != PurchaseResult.Success || currency == Currency.Goodwill)
        {
            return;
        }
        Analytics.StoreItemBought(itemPack.Name, itemPack.Cost, currency);
    }
}
