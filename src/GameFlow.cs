using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's saved state: diamonds, campaign progress, create slots and unlocks. ToString() is its JSON.
/// </summary>
public class GameFlow
{
    public int diamonds = 0;
    public int consumedDiamonds = 0;
    public int season = 1;
    public int episode = 1;
    public int createSlot = GameFlowService.CREATE_SLOT_DEFAULT;
    public Dictionary<string, bool> unlocks = new Dictionary<string, bool>();

    static readonly JsonSerializerSettings strict = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error };

    public override string ToString()
    {
        return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Answers false, keeping the state as it is, on text that isn't a GameFlow's JSON.
    /// </summary>
    public bool Load(string json)
    {
        GameFlow loaded;
        try
        {
            loaded = JsonConvert.DeserializeObject<GameFlow>(json, strict);
        }
        catch (JsonException)
        {
            return false;
        }

        if (loaded == null || loaded.unlocks == null)
            return false;

        diamonds = loaded.diamonds;
        consumedDiamonds = loaded.consumedDiamonds;
        season = loaded.season;
        episode = loaded.episode;
        createSlot = loaded.createSlot;
        unlocks = loaded.unlocks;
        return true;
    }

    public bool IsUnlocked(string name)
    {
        bool unlocked;
        return unlocks.TryGetValue(name, out unlocked) && unlocked;
    }
}
