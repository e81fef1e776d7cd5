using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// The level lists on the device: one JSON file a LIST_LEVEL_TYPE (CAMPAIGN.json, ...), an array of PW_Level.
/// </summary>
public class Data : MonoBehaviour
{
    public static Data instance;

    Dictionary<LIST_LEVEL_TYPE, PW_ListLevels> lists = new Dictionary<LIST_LEVEL_TYPE, PW_ListLevels>();

    void Awake()
    {
        instance = this;
    }

    static string FilePath(LIST_LEVEL_TYPE type)
    {
        return Path.Combine(Application.persistentDataPath, type + ".json");
    }

    /// <summary>
    /// Reads the list from the device when asked to reload or when it wasn't read yet.
    /// </summary>
    public PW_ListLevels LoadListLevels(LIST_LEVEL_TYPE type, bool reload = true)
    {
        PW_ListLevels list;
        if (reload || !lists.TryGetValue(type, out list))
        {
            list = new PW_ListLevels();
            list.type = type;
            if (File.Exists(FilePath(type)))
                list.levels = JsonConvert.DeserializeObject<List<PW_Level>>(File.ReadAllText(FilePath(type)));
            foreach (PW_Level level in list.levels)
                level.type = type;
            lists[type] = list;
        }
        return list;
    }

    public PW_ListLevels FindListLevels(LIST_LEVEL_TYPE type)
    {
        return LoadListLevels(type, false);
    }

    public void SaveListLevels(PW_ListLevels list)
    {
        File.WriteAllText(FilePath(list.type), JsonConvert.SerializeObject(list.levels, Formatting.Indented, new StringEnumConverter()));
    }
}
