using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A page of a world: its backscreen and its background image file in the device's storage.
/// </summary>
public class PW_Page
{
    /// <summary>
    /// In the order of Game.backscreenList.
    /// </summary>
    public enum BACKSCREEN_TYPE
    {
        DEFAULT,
        _CUSTOM,
        _UNI,
        PAPER,
        DECO,
        BOARD,
        ROSE,
        ABSTRACT
    }

    /// <summary>
    /// What LoadData reads of the page's files.
    /// </summary>
    public class PageData
    {
        public Texture2D textureBackground;
    }

    public BACKSCREEN_TYPE backscreen;
    public string background;

    [JsonIgnore]
    public PageData pageData;

    public string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, background);
    }

    public void LoadData()
    {
        pageData = new PageData();
        if (File.Exists(FilePath()))
        {
            pageData.textureBackground = new Texture2D(2, 2);
            pageData.textureBackground.LoadImage(File.ReadAllBytes(FilePath()));
        }
    }
}
