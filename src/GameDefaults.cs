/*
 * Supplies the game's built-in configuration as field initializers: levels, candidates, boosts,
 * countries, shop packs, carousel and reward tables, tutorials and per-country mystery-box tables,
 * plus one static list of grid layouts. Constructing a GameDefaults evaluates every instance
 * initializer, so each instance gets new lists built from the same literals. Entries link to each
 * other by repeated strings (boost, candidate and country names) and by integer positions (Levels
 * reads GeometrySettings by index, and the countries list level numbers 0 to 99). A rename or
 * reorder must therefore be repeated at every use. The static GeometrySettings list is ready
 * before any instance initializer reads it, so declaring it last is harmless.
 */
using System.Collections.Generic;

/// <summary>
/// Only public fields, plus private static builders for the tables. Each list field is created per
/// instance, so adding to or replacing one instance's lists does not touch another instance's
/// lists. GeometrySettings is the exception: it is static and shared by every instance.
/// </summary>
public class GameDefaults
{
    /// <summary>
    /// Instance field that starts at 1000 on every new GeometryDefaults object. Nothing in this
    /// class reads or changes it, so users see 1000 unless a caller assigns another value after
    /// construction.
    /// </summary>
    public int Voices = 1000;

    /// <summary>
    /// One LevelSetting per layout, in order: entry i takes GeometrySettings[i] for i from 0 to 99,
    /// so there are exactly 100 levels. GeometrySettings must keep at least 100 entries, or the
    /// list indexer throws ArgumentOutOfRangeException while a GameDefaults is being constructed.
    /// Inserting a layout in the middle of GeometrySettings shifts every later level's layout by
    /// one position. The five countries below list level numbers 0 to 99 with no gaps or overlaps,
    /// which matches these 100 entries.
    /// </summary>
    public List<LevelSetting> Levels = new List<LevelSetting>()
    {
        new LevelSetting {Geometry = GeometrySettings[0]},
        new LevelSetting {Geometry = GeometrySettings[1]},
        new LevelSetting {Geometry = GeometrySettings[2]},
        new LevelSetting {Geometry = GeometrySettings[3]},
        new LevelSetting {Geometry = GeometrySettings[4]},
        new LevelSetting {Geometry = GeometrySettings[5]},
        new LevelSetting {Geometry = GeometrySettings[6]},
        new LevelSetting {Geometry = GeometrySettings[7]},
        new LevelSetting {Geometry = GeometrySettings[8]},
        new LevelSetting {Geometry = GeometrySettings[9]},
        new LevelSetting {Geometry = GeometrySettings[10]},
        new LevelSetting {Geometry = GeometrySettings[11]},
        new LevelSetting {Geometry = GeometrySettings[12]},
        new LevelSetting {Geometry = GeometrySettings[13]},
        new LevelSetting {Geometry = GeometrySettings[14]},
        new LevelSetting {Geometry = GeometrySettings[15]},
        new LevelSetting {Geometry = GeometrySettings[16]},
        new LevelSetting {Geometry = GeometrySettings[17]},
        new LevelSetting {Geometry = GeometrySettings[18]},
        new LevelSetting {Geometry = GeometrySettings[19]},
        new LevelSetting {Geometry = GeometrySettings[20]},
        new LevelSetting {Geometry = GeometrySettings[21]},
        new LevelSetting {Geometry = GeometrySettings[22]},
        new LevelSetting {Geometry = GeometrySettings[23]},
        new LevelSetting {Geometry = GeometrySettings[24]},
        new LevelSetting {Geometry = GeometrySettings[25]},
        new LevelSetting {Geometry = GeometrySettings[26]},
        new LevelSetting {Geometry = GeometrySettings[27]},
        new LevelSetting {Geometry = GeometrySettings[28]},
        new LevelSetting {Geometry = GeometrySettings[29]},
        new LevelSetting {Geometry = GeometrySettings[30]},
        new LevelSetting {Geometry = GeometrySettings[31]},
        new LevelSetting {Geometry = GeometrySettings[32]},
        new LevelSetting {Geometry = GeometrySettings[33]},
        new LevelSetting {Geometry = GeometrySettings[34]},
        new LevelSetting {Geometry = GeometrySettings[35]},
        new LevelSetting {Geometry = GeometrySettings[36]},
        new LevelSetting {Geometry = GeometrySettings[37]},
        new LevelSetting {Geometry = GeometrySettings[38]},
        new LevelSetting {Geometry = GeometrySettings[39]},
        new LevelSetting {Geometry = GeometrySettings[40]},
        new LevelSetting {Geometry = GeometrySettings[41]},
        new LevelSetting {Geometry = GeometrySettings[42]},
        new LevelSetting {Geometry = GeometrySettings[43]},
        new LevelSetting {Geometry = GeometrySettings[44]},
        new LevelSetting {Geometry = GeometrySettings[45]},
        new LevelSetting {Geometry = GeometrySettings[46]},
        new LevelSetting {Geometry = GeometrySettings[47]},
        new LevelSetting {Geometry = GeometrySettings[48]},
        new LevelSetting {Geometry = GeometrySettings[49]},
        new LevelSetting {Geometry = GeometrySettings[50]},
        new LevelSetting {Geometry = GeometrySettings[51]},
        new LevelSetting {Geometry = GeometrySettings[52]},
        new LevelSetting {Geometry = GeometrySettings[53]},
        new LevelSetting {Geometry = GeometrySettings[54]},
        new LevelSetting {Geometry = GeometrySettings[55]},
        new LevelSetting {Geometry = GeometrySettings[56]},
        new LevelSetting {Geometry = GeometrySettings[57]},
        new LevelSetting {Geometry = GeometrySettings[58]},
        new LevelSetting {Geometry = GeometrySettings[59]},
        new LevelSetting {Geometry = GeometrySettings[60]},
        new LevelSetting {Geometry = GeometrySettings[61]},
        new LevelSetting {Geometry = GeometrySettings[62]},
        new LevelSetting {Geometry = GeometrySettings[63]},
        new LevelSetting {Geometry = GeometrySettings[64]},
        new LevelSetting {Geometry = GeometrySettings[65]},
        new LevelSetting {Geometry = GeometrySettings[66]},
        new LevelSetting {Geometry = GeometrySettings[67]},
        new LevelSetting {Geometry = GeometrySettings[68]},
        new LevelSetting {Geometry = GeometrySettings[69]},
        new LevelSetting {Geometry = GeometrySettings[70]},
        new LevelSetting {Geometry = GeometrySettings[71]},
        new LevelSetting {Geometry = GeometrySettings[72]},
        new LevelSetting {Geometry = GeometrySettings[73]},
        new LevelSetting {Geometry = GeometrySettings[74]},
        new LevelSetting {Geometry = GeometrySettings[75]},
        new LevelSetting {Geometry = GeometrySettings[76]},
        new LevelSetting {Geometry = GeometrySettings[77]},
        new LevelSetting {Geometry = GeometrySettings[78]},
        new LevelSetting {Geometry = GeometrySettings[79]},
        new LevelSetting {Geometry = GeometrySettings[80]},
        new LevelSetting {Geometry = GeometrySettings[81]},
        new LevelSetting {Geometry = GeometrySettings[82]},
        new LevelSetting {Geometry = GeometrySettings[83]},
        new LevelSetting {Geometry = GeometrySettings[84]},
        new LevelSetting {Geometry = GeometrySettings[85]},
        new LevelSetting {Geometry = GeometrySettings[86]},
        new LevelSetting {Geometry = GeometrySettings[87]},
        new LevelSetting {Geometry = GeometrySettings[88]},
        new LevelSetting {Geometry = GeometrySettings[89]},
        new LevelSetting {Geometry = GeometrySettings[90]},
        new LevelSetting {Geometry = GeometrySettings[91]},
        new LevelSetting {Geometry = GeometrySettings[92]},
        new LevelSetting {Geometry = GeometrySettings[93]},
        new LevelSetting {Geometry = GeometrySettings[94]},
        new LevelSetting {Geometry = GeometrySettings[95]},
        new LevelSetting {Geometry = GeometrySettings[96]},
        new LevelSetting {Geometry = GeometrySettings[97]},
        new LevelSetting {Geometry = GeometrySettings[98]},
        new LevelSetting {Geometry = GeometrySettings[99]},
    };

    /// <summary>
    /// Eighteen candidates: the first eight set IsPremium to true and the remaining ten leave it at
    /// its default. Each of the eight premium names has a PremiumCandidateItemPack in ItemPacks.
    /// Each of the ten others appears in exactly one country's NativeCandidates, two per country. A
    /// newly added candidate is therefore tied to no country or pack until it is added there as
    /// well.
    /// </summary>
    public List<CandidateSetting> CandidateSettings = new List<CandidateSetting>()
    {
        new CandidateSetting {Name = "Mark", IsPremium = true},
        new CandidateSetting {Name = "Chak", IsPremium = true},
        new CandidateSetting {Name = "Dwayne", IsPremium = true},
        new CandidateSetting {Name = "MotherOfDragons", IsPremium = true},
        new CandidateSetting {Name = "Raper", IsPremium = true},
        new CandidateSetting {Name = "Plutin", IsPremium = true},
        new CandidateSetting {Name = "Kim", IsPremium = true},
        new CandidateSetting {Name = "Dump", IsPremium = true},
        new CandidateSetting {Name = "Nueto"},
        new CandidateSetting {Name = "Capibar"},
        new CandidateSetting {Name = "Kani"},
        new CandidateSetting {Name = "Gala"},
        new CandidateSetting {Name = "Norahoi"},
        new CandidateSetting {Name = "Nali"},
        new CandidateSetting {Name = "Tereza"},
        new CandidateSetting {Name = "Klarkson"},
        new CandidateSetting {Name = "Medved"},
        new CandidateSetting {Name = "Stalin"},
    };

    /// <summary>
    /// Three boosts with identical settings, LifeTimeInWaves 4 and PurchaseCost Cost.InDollars(2f),
    /// that differ only in Name.
    /// </summary>
    public List<BoostSetting> BoostSettings = new List<BoostSetting>()
    {
        new BoostSetting
        {
            // These Name strings are repeated verbatim in ItemPacks, PostLevelCarouselItems,
            // CreateRewardItemPacks (two of the three) and the BoostPack lists of MegaPack and
            // StartPack. Renaming a boost needs the same edit in each of those places, since the
            // links are plain strings.
            Name = "BoostVoteWithFamily", LifeTimeInWaves = 4, PurchaseCost = Cost.InDollars(2f),
        },
        new BoostSetting
        {
            Name = "BoostGoldBribeCIK", LifeTimeInWaves = 4, PurchaseCost = Cost.InDollars(2f),
        },
        new BoostSetting
        {
            Name = "BoostGoldTimeModerator", LifeTimeInWaves = 4, PurchaseCost = Cost.InDollars(2f),
        },
    };

    /// <summary>
    /// Five countries whose Levels arrays cover 0–9, 10–24, 25–44, 45–69 and 70–99. The counts grow
    /// by five each time (10, 15, 20, 25, 30), and together they cover 0 to 99 exactly once. The
    /// Name values double as the keys of RewardItemPacks and MysteryBoxForAll. Each
    /// NativeCandidates array names two non-premium entries from CandidateSettings.
    /// </summary>
    public List<CountrySetting> CountrySettings = new List<CountrySetting>()
    {
        new CountrySetting
        {
            // Mexico is the only country with IsOpenedByDefault set to true; the other four set it
            // to false explicitly. Levels entries 0 to 9 hold the single 1x2 layout, three 2x2
            // layouts and six 3x3 layouts.
            Name = "Mexico",
            NativeCandidates = new[] {"Nueto", "Capibar"},
            Levels = new[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9},
            IsOpenedByDefault = true,
        },
        new CountrySetting
        {
            Name = "Afghanistan",
            NativeCandidates = new[] {"Gala", "Kani"},
            Levels = new[] {10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24},
            IsOpenedByDefault = false,
        },
        new CountrySetting
        {
            Name = "Spain",
            NativeCandidates = new[] {"Norahoi", "Nali"},
            Levels = new[]
            {
                25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44,
            },
            IsOpenedByDefault = false,
        },
        new CountrySetting
        {
            Name = "England",
            NativeCandidates = new[] {"Klarkson", "Tereza"},
            Levels = new[]
            {
                45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65,
                66, 67, 68, 69,
            },
            IsOpenedByDefault = false,
        },
        new CountrySetting
        {
            Name = "Russia",
            NativeCandidates = new[] {"Medved", "Stalin"},
            Levels = new[]
            {
                70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90,
                91, 92, 93, 94, 95, 96, 97, 98, 99,
            },
            IsOpenedByDefault = false,
        }
    };

    /// <summary>
    /// Built by the same VoicesItemPack factory as the shop packs, reusing the name VoicePack_10
    /// with 0, 10, 200f and 30 as the remaining arguments. The name VoicePack_10 is passed with
    /// third arguments ranging from 3 to 1500 across this class, so the name alone does not tell
    /// these packs apart.
    /// </summary>
    public ItemPack OneTimeOfferItemPack =
        ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 10, 200f, 30);

    /// <summary>
    /// Differs from OneTimeOfferItemPack only in the third and fourth arguments, 5 and 0f instead
    /// of 10 and 200f.
    /// </summary>
    public ItemPack FreeVoicesOfferItemPack =
        ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 5, 0f, 30);

    /// <summary>
    /// Ten LastChanceVoice pairs in ascending order of the first value, where the second value
    /// falls by 100 per step: (1, 1000) through (10, 100). In other words, second = 1100 − 100 ×
    /// first; for example, first 4 gives 1100 − 400 = 700.
    /// </summary>
    public List<LastChanceVoice> LastChanceVoices = new List<LastChanceVoice>()
    {
        new LastChanceVoice(1, 1000),
        new LastChanceVoice(2, 900),
        new LastChanceVoice(3, 800),
        new LastChanceVoice(4, 700),
        new LastChanceVoice(5, 600),
        new LastChanceVoice(6, 500),
        new LastChanceVoice(7, 400),
        new LastChanceVoice(8, 300),
        new LastChanceVoice(9, 200),
        new LastChanceVoice(10, 100),
    };

    /// <summary>
    /// Five pairs whose first value starts at 0, with second = 625 × (5 − first): 3125, 2500, 1875,
    /// 1250, 625. For example, first 3 gives 625 × 2 = 1250. Unlike LastChanceVoices, the step here
    /// is 625 rather than 100.
    /// </summary>
    public List<LastChanceVoice> VeryLastChanceVoices = new List<LastChanceVoice>()
    {
        new LastChanceVoice(0, 3125),
        new LastChanceVoice(1, 2500),
        new LastChanceVoice(2, 1875),
        new LastChanceVoice(3, 1250),
        new LastChanceVoice(4, 625),
    };

    /// <summary>
    /// Four prices, from 20 to 50 in steps of 10. A caller reading this array by position must stay
    /// within indexes 0 to 3.
    /// </summary>
    public int[] VeryLastChancePrices = new[]
    {
        20, 30, 40, 50,
    };

    /// <summary>
    /// Nine entries: three single boosts built with the parameterless Cost constructor rather than
    /// InVoices or InDollars, and six VoicePack_10 packs with third arguments 3, 5, 7, 10, 15 and
    /// 20. The second CarouselItem arguments are 10, 2, 1, 362, 310, 270, 30, 10 and 5, which sum
    /// to 1000. The larger numbers sit on the smaller voice amounts. Changing one of them without
    /// offsetting another moves the total away from 1000.
    /// </summary>
    public List<CarouselItem> PostLevelCarouselItems = new List<CarouselItem>()
    {
        new CarouselItem(
            ItemPackFactory.BoostItemPack("BoostGoldTimeModerator", new Cost(), 1), 10
        ),
        new CarouselItem(
            ItemPackFactory.BoostItemPack("BoostVoteWithFamily", new Cost(), 1), 2
        ),
        new CarouselItem(
            ItemPackFactory.BoostItemPack("BoostGoldBribeCIK", new Cost(), 1), 1
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 3, 0f, 30), 362
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 5, 0f, 30), 310
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 7, 0f, 30), 270
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 10, 0f, 30), 30
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 15, 0f, 30), 10
        ),
        new CarouselItem(
            ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 20, 0f, 30), 5
        ),
    };

    /// <summary>
    /// Nine entries, all VoicePack_10 packs. Five have third argument 1000, with second
    /// CarouselItem arguments 200, 200, 200, 200 and 196. Three have 1250 and one has 1500, each
    /// with 1. The second arguments total 800 + 196 + 4 = 1000, the same total as
    /// PostLevelCarouselItems. Identical packs stay as separate rows, so the list keeps nine
    /// entries.
    /// </summary>
    public List<CarouselItem> PostCountryCarouselItems = new List<CarouselItem>()
    {
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1000, 0f, 30), 200),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1000, 0f, 30), 200),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1000, 0f, 30), 200),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1000, 0f, 30), 200),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1000, 0f, 30), 196),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1250, 0f, 30), 1),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1250, 0f, 30), 1),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1250, 0f, 30), 1),
        new CarouselItem(ItemPackFactory.VoicesItemPack("VoicePack_10", 0, 1500, 0f, 30), 1),
    };

    /// <summary>
    /// Shop catalogue in groups: three boosts at Cost.InVoices 20, 30 and 40; three candidate
    /// unlocks passed through Hide(), whose return value is what the list stores; eight premium
    /// candidate packs; four voice packs; four all-boost bundles; and two CombiItemPack entries. Of
    /// the premium packs, five cost InVoices(2000) with third argument 0 and three cost
    /// InDollars(3.99f) with 1000, one pack per IsPremium name. The ItemType flags are combined
    /// with |. MegaPack gives 250 of each boost and passes null for candidates. StartPack gives 10
    /// of each boost plus one premium candidate, with 0 where MegaPack passes 50000.
    /// </summary>
    public List<ItemPack> ItemPacks = new List<ItemPack>()
    {
        ItemPackFactory.BoostItemPack("BoostGoldTimeModerator", Cost.InVoices(20), 1),
        ItemPackFactory.BoostItemPack("BoostVoteWithFamily", Cost.InVoices(30), 1),
        ItemPackFactory.BoostItemPack("BoostGoldBribeCIK", Cost.InVoices(40), 1),
        ItemPackFactory.UnlockCandidateSingleItemPack("Candidate_1", Cost.InVoices(1000)).Hide(),
        ItemPackFactory.UnlockCandidateSingleItemPack("Candidate_2", Cost.InVoices(1000)).Hide(),
        ItemPackFactory.UnlockCandidateSingleItemPack("CitizenChanging", Cost.InVoices(1000))
            .Hide(),
        ItemPackFactory.PremiumCandidateItemPack("Mark", Cost.InVoices(2000), 0),
        ItemPackFactory.PremiumCandidateItemPack("Chak", Cost.InVoices(2000), 0),
        ItemPackFactory.PremiumCandidateItemPack("Dwayne", Cost.InVoices(2000), 0),
        ItemPackFactory.PremiumCandidateItemPack("MotherOfDragons", Cost.InVoices(2000), 0),
        ItemPackFactory.PremiumCandidateItemPack("Raper", Cost.InVoices(2000), 0),
        ItemPackFactory.PremiumCandidateItemPack("Plutin", Cost.InDollars(3.99f), 1000),
        ItemPackFactory.PremiumCandidateItemPack("Kim", Cost.InDollars(3.99f), 1000),
        ItemPackFactory.PremiumCandidateItemPack("Dump", Cost.InDollars(3.99f), 1000),

        ItemPackFactory.VoicesItemPack("VoicePack_500", 0.99f, 500, 0f, 30),
        ItemPackFactory.VoicesItemPack("VoicePack_2500", 3.99f, 2500, 20f, 30),
        ItemPackFactory.VoicesItemPack("VoicePack_10000", 13.99f, 10000, 30f, 30),
        ItemPackFactory.VoicesItemPack("VoicePack_50000", 49.99f, 40000, 38f, 30),

        ItemPackFactory.AllBoostsItemPack(0.99f, 5, 0),
        ItemPackFactory.AllBoostsItemPack(1.99f, 15, 26f),
        ItemPackFactory.AllBoostsItemPack(3.99f, 30, 26f),
        ItemPackFactory.AllBoostsItemPack(12.99f, 100, 28f),
        ItemPackFactory.CombiItemPack(
            ItemType.Boost | ItemType.Voices,
            "MegaPack",
            Cost.InDollars(99.99f),
            new List<BoostPack>
            {
                new BoostPack {Name = "BoostGoldTimeModerator", Count = 250},
                new BoostPack {Name = "BoostVoteWithFamily", Count = 250},
                new BoostPack {Name = "BoostGoldBribeCIK", Count = 250},
            },
            null,
            50000,
            30
        ),
        ItemPackFactory.CombiItemPack(
            ItemType.Boost | ItemType.Candidate,
            "StartPack",
            Cost.InDollars(0.99f),
            new List<BoostPack>
            {
                new BoostPack {Name = "BoostGoldTimeModerator", Count = 10},
                new BoostPack {Name = "BoostVoteWithFamily", Count = 10},
                new BoostPack {Name = "BoostGoldBribeCIK", Count = 10},
            },
            new List<CandidateItemDefinition>
            {
                new CandidateItemDefinition {Name = "Chak"},
            },
            0,
            79f
        ),
    };

    /// <summary>
    /// Five country keys, each mapped to its own list from a separate CreateRewardItemPacks call,
    /// so adding to one country's list leaves the others unchanged. The keys repeat the
    /// CountrySettings names. The dictionary collection initializer calls Add, so a repeated key
    /// would throw ArgumentException when a GameDefaults is constructed.
    /// </summary>
    public Dictionary<string, List<ItemPack>> RewardItemPacks =
        new Dictionary<string, List<ItemPack>>
        {
            {"Mexico", CreateRewardItemPacks()},
            {"Afghanistan", CreateRewardItemPacks()},
            {"Spain", CreateRewardItemPacks()},
            {"England", CreateRewardItemPacks()},
            {"Russia", CreateRewardItemPacks()},
        };

    /// <summary>
    /// Eight tutorial entries with only Name set. The names are plain strings, so any code matching
    /// on them depends on the exact spelling used here.
    /// </summary>
    public List<TutorialSetting> Tutorials = new List<TutorialSetting>()
    {
        new TutorialSetting {Name = "ChooseTheCountry"},
        new TutorialSetting {Name = "UnlockTheCandidate"},
        new TutorialSetting {Name = "ChooseTheCandidate"},
        new TutorialSetting {Name = "ChooseTheLevel"},
        new TutorialSetting {Name = "PressFirstCandidateInGame"},
        new TutorialSetting {Name = "PressFirstBoostInGame"},
        new TutorialSetting {Name = "PressFirstMysteryBoxInGame"},
        new TutorialSetting {Name = "ChooseTheUnlockedCountry"},
    };

    /// <summary>
    /// Maps each of the five country names to a MysteryBoxesSettings whose Content comes from that
    /// country's builder method; Content is the only property set. As with RewardItemPacks, Add
    /// semantics make a duplicated key throw during construction. A country left out of this
    /// dictionary has no entry at all, rather than a default one.
    /// </summary>
    public Dictionary<string, MysteryBoxesSettings> MysteryBoxForAll =
        new Dictionary<string, MysteryBoxesSettings>
        {
            {
                "Mexico",
                new MysteryBoxesSettings
                {
                    Content = CreareMysteryBoxContentForMexico(),
                }
            },
            {
                "Afghanistan",
                new MysteryBoxesSettings
                {
                    Content = CreareMysteryBoxContentForAfghanistan(),
                }
            },
            {
                "Spain",
                new MysteryBoxesSettings
                {
                    Content = CreareMysteryBoxContentForSpain(),
                }
            },
            {
                "England",
                new MysteryBoxesSettings
                {
                    Content = CreareMysteryBoxContentForEngland(),
                }
            },
            {
                "Russia",
                new MysteryBoxesSettings
                {
                    Content = CreareMysteryBoxContentForRussia(),
                }
            },
        };

    /// <summary>
    /// Builds a new list on every call, which is why each RewardItemPacks key gets an independent
    /// list. The method is static because an instance field initializer cannot call instance
    /// members.
    /// </summary>
    private static List<ItemPack> CreateRewardItemPacks()
    {
        // Two single boosts made with the parameterless Cost constructor, plus one VoicesItemPack
        // named VoicePack_500 with third argument 10, while the ItemPacks entry of the same name
        // passes 500. BoostGoldBribeCIK is the one boost not included.
        return new List<ItemPack>
        {
            ItemPackFactory.BoostItemPack("BoostGoldTimeModerator", new Cost(), 1),
            ItemPackFactory.BoostItemPack("BoostVoteWithFamily", new Cost(), 1),
            ItemPackFactory.VoicesItemPack("VoicePack_500", 0, 10, 0f, 30),
        };
    }

    /// <summary>
    /// Mexico's table has eight entries whose Weight values add up to 1000: 100 + 5 + 35 + 30 + 15
    /// + 10 + 5 + 800. All five country tables keep this total of 1000.
    /// </summary>
    private static List<MysteryBoxDefinition> CreareMysteryBoxContentForMexico()
    {
        // Rows can share Content and Name and differ only in Value, as the five AddVoice rows do
        // with Values 1 to 5. Each stays a separate row, so a lookup by Name alone cannot single
        // one of them out.
        return new List<MysteryBoxDefinition>()
        {
            new MysteryBoxDefinition
            {
                // Each of the five tables starts with SpeedDownTimeBoost at Value 2. Its Weight
                // drops country by country: 100 here, then 80, 60, 40 and 35.
                Content = MysteryBoxContent.SpeedDownTimeBoost,
                Value = 2,
                Weight = 100,
                Name = "SpeedDownBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidateBoost,
                Value = 2,
                Weight = 5,
                Name = "OwnCandidateBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 1,
                Weight = 35,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 2,
                Weight = 30,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 3,
                Weight = 15,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 4,
                Weight = 10,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 5,
                Weight = 5,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 1,
                Weight = 800,
                Name = "huyator_1",
            },
        };
    }

    /// <summary>
    /// Afghanistan's table adds a second OwnCandidate row with Value 2 to the Mexico layout, giving
    /// nine rows. The weights again total 1000: 80 + 4 + 52 + 40 + 16 + 11 + 7 + 690 + 100.
    /// </summary>
    private static List<MysteryBoxDefinition> CreareMysteryBoxContentForAfghanistan()
    {
        // Compared with Mexico, weight moves off SpeedDownTimeBoost (100 to 80), OwnCandidateBoost
        // (5 to 4) and the Value 1 OwnCandidate row (800 to 690). It goes to the AddVoice rows,
        // which rise from 95 to 126 in total, and to the new Value 2 row at 100.
        return new List<MysteryBoxDefinition>()
        {
            new MysteryBoxDefinition
            {
                // SpeedDownTimeBoost keeps Value 2 in every table; only its weight changes between
                // countries.
                Content = MysteryBoxContent.SpeedDownTimeBoost,
                Value = 2,
                Weight = 80,
                Name = "SpeedDownBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidateBoost,
                Value = 2,
                Weight = 4,
                Name = "OwnCandidateBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 1,
                Weight = 52,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 2,
                Weight = 40,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 3,
                Weight = 16,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 4,
                Weight = 11,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 5,
                Weight = 7,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 1,
                Weight = 690,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 2,
                Weight = 100,
                Name = "huyator_1",
            },
        };
    }

    /// <summary>
    /// Spain's table has ten rows, adding a Value 3 OwnCandidate row. The weights total 1000: 60 +
    /// 4 + 70 + 31 + 16 + 11 + 8 + 650 + 100 + 50.
    /// </summary>
    private static List<MysteryBoxDefinition> CreareMysteryBoxContentForSpain()
    {
        // The AddVoice Value 1 weight rises to 70 from Afghanistan's 52, while Value 2 falls to 31
        // from 40. The three OwnCandidate rows split 800 of the 1000 among Values 1, 2 and 3 (650
        // + 100 + 50).
        return new List<MysteryBoxDefinition>()
        {
            new MysteryBoxDefinition
            {
                // At 60, SpeedDownTimeBoost is the third step down of its weight, after 100 and
                // 80.
                Content = MysteryBoxContent.SpeedDownTimeBoost,
                Value = 2,
                Weight = 60,
                Name = "SpeedDownBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidateBoost,
                Value = 2,
                Weight = 4,
                Name = "OwnCandidateBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 1,
                Weight = 70,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 2,
                Weight = 31,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 3,
                Weight = 16,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 4,
                Weight = 11,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 5,
                Weight = 8,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 1,
                Weight = 650,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 2,
                Weight = 100,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 3,
                Weight = 50,
                Name = "huyator_1",
            },
        };
    }

    /// <summary>
    /// England uses the same ten-row layout as Spain. The weights total 1000: 40 + 3 + 80 + 50 + 18
    /// + 13 + 9 + 647 + 90 + 50.
    /// </summary>
    private static List<MysteryBoxDefinition> CreareMysteryBoxContentForEngland()
    {
        // The OwnCandidate rows total 647 + 90 + 50 = 787, and OwnCandidateBoost drops to 3. Most
        // of the freed weight goes to AddVoice, whose five rows now total 170, up from Spain's
        // 136.
        return new List<MysteryBoxDefinition>()
        {
            new MysteryBoxDefinition
            {
                // At 40, SpeedDownTimeBoost is the fourth step down of its weight across the
                // countries.
                Content = MysteryBoxContent.SpeedDownTimeBoost,
                Value = 2,
                Weight = 40,
                Name = "SpeedDownBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidateBoost,
                Value = 2,
                Weight = 3,
                Name = "OwnCandidateBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 1,
                Weight = 80,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 2,
                Weight = 50,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 3,
                Weight = 18,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 4,
                Weight = 13,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 5,
                Weight = 9,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 1,
                Weight = 647,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 2,
                Weight = 90,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 3,
                Weight = 50,
                Name = "huyator_1",
            },
        };
    }

    /// <summary>
    /// Russia uses the same ten-row layout as Spain and England. The weights total 1000: 35 + 3 +
    /// 100 + 57 + 20 + 15 + 10 + 640 + 70 + 50.
    /// </summary>
    private static List<MysteryBoxDefinition> CreareMysteryBoxContentForRussia()
    {
        // AddVoice gets its largest share of the five tables here: 100 + 57 + 20 + 15 + 10 = 202,
        // against 95 for Mexico. The OwnCandidate rows fall to 640 + 70 + 50 = 760.
        return new List<MysteryBoxDefinition>()
        {
            new MysteryBoxDefinition
            {
                // SpeedDownTimeBoost reaches its lowest weight, 35, in this last table.
                Content = MysteryBoxContent.SpeedDownTimeBoost,
                Value = 2,
                Weight = 35,
                Name = "SpeedDownBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidateBoost,
                Value = 2,
                Weight = 3,
                Name = "OwnCandidateBoost",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 1,
                Weight = 100,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 2,
                Weight = 57,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 3,
                Weight = 20,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 4,
                Weight = 15,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.AddVoice,
                Value = 5,
                Weight = 10,
                Name = "VoicePack_10",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 1,
                Weight = 640,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 2,
                Weight = 70,
                Name = "huyator_1",
            },
            new MysteryBoxDefinition
            {
                Content = MysteryBoxContent.OwnCandidate,
                Value = 3,
                Weight = 50,
                Name = "huyator_1",
            },
        };
    }

    /// <summary>
    /// Static layout table read by index from the Levels initializer; its static initializer has
    /// run by the time Levels reads it. It holds exactly 100 entries, grouped by blank lines into
    /// 4, 8, 15, 18, 25 and 30, so the last two groups sit at positions 45–69 and 70–99. Skip
    /// numbers stay within 1 to Row × Column, that is 1–4 for 2x2 and 1–9 for 3x3. The first entry,
    /// 1x2, is the only non-square layout. Some patterns recur, such as {1, 3, 5, 7, 9} at
    /// positions 4 and 72.
    /// </summary>
    public static List<GeometryInfo> GeometrySettings = new List<GeometryInfo>()
    {
        #region 2 2

        new GeometryInfo {Row = 1, Column = 2},
        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {2, 4}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {1}},
        new GeometryInfo {Row = 2, Column = 2},

        #endregion

        #region 3 3

        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {1, 3, 5, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {4, 5, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {1, 2, 4, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {2, 3, 6, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {3, 4, 5, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new[] {1, 5, 9}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new[] {1, 3}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new[] {2}},

        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 4, 6, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 5, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5, 6, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 4, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5, 7, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 5, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 6, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 4, 6, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 6, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 3}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 5, 8}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {1, 2}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {3}},

        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 4, 6, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 4, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 7, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 5, 6, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 4, 6, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 4, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 6, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 4, 5}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 6, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 4, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5}},

        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {2, 3}},
        new GeometryInfo {Row = 2, Column = 2, Skip = new [] {4}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 4, 6, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 6, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 4, 6, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 4, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 4, 5, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 3, 5}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 5, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 5, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {7, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 4}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 5, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 5}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 5}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2}},

        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 3, 7, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 6, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 5, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 4, 6, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 5, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 3, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 3, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 4, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 5, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {2, 4, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {7, 8, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 2, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 6, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3, 5}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {6, 7, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 5, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5, 8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4, 6}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {3, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 3}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 7}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {7, 9}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {8}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {1}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {4}},
        new GeometryInfo {Row = 3, Column = 3, Skip = new [] {5}},
        new GeometryInfo {Row = 3, Column = 3},

        #endregion
    };
}
