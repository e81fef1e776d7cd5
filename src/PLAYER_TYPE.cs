/// <summary>
/// The characters, in the order the seasons bring them (GameFlowService.ranksPlayerType).
/// </summary>
public enum PLAYER_TYPE
{
    STICKMAN,
    GARCON,
    ANIMAL_BEAR,
    DROID,
    DINO,
    ANIMAL_DOG,
    ANIMAL_CAT,
    CHAT,
    ANIMAL_FOX,
    SKELETON,
    ANIMAL_PANDA,
    ANIMAL_PENG,
    ANIMAL_RABBIT,
    DINO3D,
    COUNT,
    INVALID
}
