/// <summary>
/// Where a currency change or an effect comes from. The effect lists in
/// Resources/GameSetting/EffectConfiguration give it as "effectSource" by value.
/// </summary>
public enum ActionSource
{
    Tap,
    EventCard,
    UFO,
    Spin,
    PremiumSpin,
    Task,
    Mail,
    Gift
}

/// <summary>
/// What an effect does; "effectType" in EffectConfiguration by value.
/// </summary>
public enum EffectType
{
    GainMainCurrency,
    GainPremiumCurrency,
    TapEffectPeriod,
    InvestmentEffectPeroid,
    LoseInvestment,
    LoseMainCurrency,
    AutoTap,
    DoubleDailyPremium,
    DoubleWeight,
    BonusEffect
}

public enum EncounterType
{
    UFO,
    Events,
    Mail
}

/// <summary>
/// An encounter goes Idle, Counting (to its spawn), Waiting (to be shown), Playing; EndProcessing
/// asks the EncounterController for a new cycle.
/// </summary>
public enum EncunterStatus
{
    Idle,
    Counting,
    Waiting,
    Playing,
    EndProcessing
}

public enum StoreProductType
{
    IAP,
    SuperCharge,
    Spin
}

/// <summary>
/// The main menu's pages; a page's value is its index in MenuController's buttons and animations.
/// </summary>
public enum MenuContent
{
    Hiden = -1,
    Investment,
    BaseUpgrade,
    Purchase,
    Casino
}

/// <summary>
/// The button group that holds the press (MainUIController); None when no button is down.
/// </summary>
public enum NowButton
{
    None,
    Setting,
    FortunePopUp
}

/// <summary>
/// What GPGSController does once signed in; SignIn only signs in.
/// </summary>
public enum GPGSAction
{
    Leaderboard,
    Achievement,
    SaveGame,
    LoadSave,
    SignIn
}
