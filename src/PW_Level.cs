using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A world: its pages and what is known of it. Its files (page backgrounds, thumbnail) lie in the device's
/// storage, Application.persistentDataPath.
/// </summary>
public class PW_Level
{
    public enum STATUS
    {
        LOCAL,
        UNTESTED,
        PUBLISHED,
        REJECTED,
        CAMPAIGN
    }

    /// <summary>
    /// The reasons a moderator rejects a world for, one button each in StateUnratedLevel.reasonList.
    /// </summary>
    public enum REJECT_REASON
    {
        UNPLAYABLE,
        NOT_DRAWN,
        OFFENSIVE,
        COPY
    }

    public string _id;
    public string name;
    public string description;
    public PW_User author = new PW_User();
    public DateTime createdAt;
    public STATUS status;
    public LIST_LEVEL_TYPE type;
    /// <summary>
    /// The campaign stage code, such as "S01E03"; null outside the campaign.
    /// </summary>
    public string campaign;
    public Level.DIFFICULTY difficulty;
    public int runs;
    public float bestScore;
    /// <summary>
    /// Negative until a first win.
    /// </summary>
    public float myBestScore = -1;
    public int myRating;
    public int likes;
    public bool myLike;
    public List<PW_Page> pages = new List<PW_Page>();

    [JsonIgnore]
    public float progress;
    [JsonIgnore]
    public Texture thumb;

    /// <summary>
    /// Writes the level back to its list on the device.
    /// </summary>
    public void SaveLevel()
    {
        PW_ListLevels list = Data.instance.FindListLevels(type);
        int index = list.levels.FindIndex(l => l._id == _id);
        if (index < 0)
            list.levels.Add(this);
        else
            list.levels[index] = this;
        Data.instance.SaveListLevels(list);
    }

    public bool IsLoaded()
    {
        return pages.TrueForAll(p => p.pageData != null);
    }

    public void LoadData()
    {
        foreach (PW_Page page in pages)
            page.LoadData();
    }

    public void ClearData()
    {
        foreach (PW_Page page in pages)
            page.pageData = null;
    }

    /// <summary>
    /// The meshes are built from the pages by the play screen; none are built outside it, so none to free.
    /// </summary>
    public void ClearMeshes()
    {
    }

    public PW_Page GetFirstPage()
    {
        return pages.Count > 0 ? pages[0] : null;
    }

    /// <summary>
    /// True when every page's background file is on the device.
    /// </summary>
    public bool IsInCache()
    {
        return pages.TrueForAll(p => File.Exists(p.FilePath()));
    }

    /// <summary>
    /// Loads the thumbnail file (_id + ".png") into thumb and the image.
    /// </summary>
    public void LoadThumb(RawImage image)
    {
        string path = Path.Combine(Application.persistentDataPath, _id + ".png");
        if (File.Exists(path))
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            thumb = texture;
            image.texture = thumb;
        }
        progress = 1;
    }
}
