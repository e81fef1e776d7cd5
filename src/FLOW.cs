/// <summary>
/// Everything the player unlocks or buys with diamonds, by name in GameFlow.unlocks.
/// </summary>
public enum FLOW
{
    INVALID,
    SEASON,
    CREATE,
    CREATE_SLOT,
    PUBLISH,
    NEXT_STAGE,
    DRAW,
    COLOR,
    VIBRATE,
    TRANSLATE,
    ROTATE,
    NO_ADVERT,
    EASY,
    NORMAL,
    HARD,
    CHOOSE_CHARACTER,
    FULL_VERSION,
    BS_CUSTOM,
    BS_UNI,
    BS_ABSTRACT,
    BS_PAPER,
    BS_DECO,
    BS_BOARD,
    BS_ROSE
}
