// Stand-in for the game's server (GoogleCloudInterface is the game's client of it): the server can't be had,
// so this does its work on its own store, server.json in the folder named by the setting GAME_SERVER_DATA
// (by default server-data under the working directory). Each request answers on a later frame with
// SendMessage to the current screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class GoogleCloudInterface : MonoBehaviour
{
    public static GoogleCloudInterface instance;

    public class Entry
    {
        public PW_Level level;
        public Dictionary<string, Level.DIFFICULTY> votes = new Dictionary<string, Level.DIFFICULTY>();
        public List<string> likes = new List<string>();
    }

    public class Store
    {
        public List<Entry> levels = new List<Entry>();
        public Dictionary<string, PW_User> users = new Dictionary<string, PW_User>();
        public Dictionary<string, string> wallets = new Dictionary<string, string>();

        static string FilePath
        {
            get { return Path.Combine(Folder, "server.json"); }
        }

        public static Store Load()
        {
            if (!File.Exists(FilePath))
                return new Store();
            return JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath));
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented, new StringEnumConverter()));
        }

        public Entry Find(string id)
        {
            return levels.Find(e => e.level._id == id);
        }
    }

    // The server's folder, from the setting GAME_SERVER_DATA.
    public static string Folder
    {
        get
        {
            string path = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Directory.GetCurrentDirectory(), "server-data");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    void Awake()
    {
        instance = this;
    }

    static string UserID
    {
        get { return Game.instance.gameData.user.ID; }
    }

    static void Answer(string method, bool success, object param1)
    {
        Process.stateProcess.gameObject.SendMessage(method, new PWEvent(success, param1), SendMessageOptions.DontRequireReceiver);
    }

    // The stored level as this user sees it: the likes counted, and the user's own like.
    static PW_Level ForUser(Entry entry)
    {
        entry.level.likes = entry.likes.Count;
        entry.level.myLike = entry.likes.Contains(UserID);
        return entry.level;
    }

    /// <summary>
    /// The level whose _id or stage is id, or null.
    /// </summary>
    public PW_Level FindLevel(string id)
    {
        Entry entry = Store.Load().levels.Find(e => e.level._id == id || e.level.campaign == id);
        return entry == null ? null : ForUser(entry);
    }

    public IEnumerator GetRandomLevelUnrated()
    {
        yield return null;
        List<Entry> left = Store.Load().levels.FindAll(e => e.level.status == PW_Level.STATUS.UNTESTED && !e.votes.ContainsKey(UserID));
        if (left.Count == 0)
            Answer("GetRandomLevelUnratedResult", false, null);
        else
            Answer("GetRandomLevelUnratedResult", true, ForUser(left[UnityEngine.Random.Range(0, left.Count)]));
        Answer("CountUnratedLevelResult", true, left.Count);
    }

    public IEnumerator GetRandomLevel(LIST_LEVEL_TYPE type)
    {
        yield return null;
        List<Entry> list = Store.Load().levels.FindAll(e => e.level.type == type);
        if (list.Count == 0)
            Answer("GetRandomLevelResult", false, null);
        else
            Answer("GetRandomLevelResult", true, ForUser(list[UnityEngine.Random.Range(0, list.Count)]));
    }

    public IEnumerator SetVote(PW_Level level, Level.DIFFICULTY difficulty)
    {
        yield return null;
        Store store = Store.Load();
        Entry entry = store.Find(level._id);
        if (entry != null)
        {
            entry.votes[UserID] = difficulty;
            store.Save();
        }
        Answer("SetVoteResult", entry != null, null);
    }

    public IEnumerator SetLike(PW_Level level, bool like)
    {
        yield return null;
        Store store = Store.Load();
        Entry entry = store.Find(level._id);
        if (entry != null)
        {
            entry.likes.Remove(UserID);
            if (like)
                entry.likes.Add(UserID);
            store.Save();
            level.myLike = like;
            level.likes = entry.likes.Count;
        }
        Answer("OnSaveLikeResult", entry != null, level);
    }

    /// <summary>
    /// A moderator's rejection: the world leaves the unrated board, with its reason in the description.
    /// </summary>
    public IEnumerator RejectLevel(PW_Level level)
    {
        yield return null;
        Store store = Store.Load();
        Entry entry = store.Find(level._id);
        if (entry != null)
        {
            entry.level.status = PW_Level.STATUS.REJECTED;
            entry.level.description = level.description;
            store.Save();
        }
        Answer("OnRejectLevelResult", entry != null, null);
    }

    /// <summary>
    /// The world waits on the unrated board, untested, by this user.
    /// </summary>
    public IEnumerator PublishLevel(PW_Level level)
    {
        yield return null;
        Store store = Store.Load();
        store.levels.RemoveAll(e => e.level._id == level._id);
        Entry entry = new Entry();
        entry.level = JsonConvert.DeserializeObject<PW_Level>(JsonConvert.SerializeObject(level));
        entry.level.status = PW_Level.STATUS.UNTESTED;
        entry.level.type = LIST_LEVEL_TYPE.UNRATED;
        entry.level.author = Game.instance.gameData.user;
        entry.level.createdAt = DateTime.Now;
        store.levels.Add(entry);
        store.Save();
        Debug.Log("Published " + level.name);
    }

    public IEnumerator SaveUser()
    {
        yield return null;
        Store store = Store.Load();
        store.users[UserID] = Game.instance.gameData.user;
        store.Save();
    }

    public IEnumerator SaveUserWallet()
    {
        yield return null;
        Store store = Store.Load();
        store.wallets[UserID] = GameFlowService.instance.ToString();
        store.Save();
    }
}
