/// <summary>
/// Sound effect names that SoundManager.PlaySound turns into clip file names, for example
/// ButtonPress becomes Button_press_sound, so renaming a member changes which clip it loads.
/// </summary>
public enum SoundType
{
    ButtonPress,
    Purchasing,
    MapSelect,
    CountryTouch,
    GoodwillPurchasing,
    LevelTouch,
    EstimateTouch,
    DeniedLevnelTouch,
    ChallengeTouch,
    BoosterTouch,
    LoseGameMusic,
    WinGameMusic,
    BadAnswerTouch,
    Success,
    Bridge,
    LeveEndShteandMusic,
    MeGood,
    MeBad,
    BoostPick,
    DebuffPick,
    Timer,
    Button,
    Booster,
    Carousel,
    Gift,
    RoulettePressButton,
    RouletteInstantWin,
    RouletteGetVotes,
    RouletteTic
}
