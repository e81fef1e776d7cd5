/*
 * Base class for the scene tests: every test gets a new instance, so the constructor gives it its
 * own temporary device and server folders, points the game at them through environment variables
 * and captures console output. It then seeds a campaign, a local level, an image and the server's
 * level store. Start builds the scene, Run feeds commands to Host and returns only what they
 * wrote, and Frames advances the player loop. Dispose undoes the console redirection and the
 * paid-store switch and deletes both folders. Tests may not run in parallel, since the
 * environment, console and static instances are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: its own device and server folders, a fresh scene from the start's builder, driven by the
/// start's commands; what the scripts log is caught.
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Four campaign levels across two seasons. c2's background, c2.png, is written to the device
    /// in the constructor, while c3's missing.png never is.
    /// </summary>
    protected const string CAMPAIGN = @"[
        { '_id': 'c1', 'name': 'First', 'status': 'CAMPAIGN', 'campaign': 'S01E01', 'bestScore': 10 },
        { '_id': 'c2', 'name': 'Jump', 'status': 'CAMPAIGN', 'campaign': 'S01E02', 'bestScore': 10,
          'pages': [ { 'backscreen': 'PAPER', 'background': 'c2.png' } ] },
        { '_id': 'c3', 'name': 'Climb', 'status': 'CAMPAIGN', 'campaign': 'S01E03', 'bestScore': 12,
          'pages': [ { 'background': 'missing.png' } ] },
        { '_id': 'c4', 'name': 'Ice', 'status': 'CAMPAIGN', 'campaign': 'S02E01', 'bestScore': 10 } ]";

    /// <summary>
    /// Server levels: w1 to w3 untested, two of them by the same author u2, r1 rejected, and p1 and
    /// p2 published, with p1 liked by u1.
    /// </summary>
    protected const string STORE = @"{ 'levels': [
        { 'level': { '_id': 'w1', 'name': 'Castle', 'status': 'UNTESTED', 'type': 'UNRATED', 'author': { 'ID': 'u1', 'name': 'Ana', 'year': 2010 } } },
        { 'level': { '_id': 'w2', 'name': 'Lake', 'status': 'UNTESTED', 'type': 'UNRATED', 'author': { 'ID': 'u2', 'name': 'Ben' } } },
        { 'level': { '_id': 'w3', 'name': 'Cave', 'status': 'UNTESTED', 'type': 'UNRATED', 'author': { 'ID': 'u2', 'name': 'Ben' } } },
        { 'level': { '_id': 'r1', 'name': 'Mess', 'status': 'REJECTED', 'type': 'UNRATED' } },
        { 'level': { '_id': 'p1', 'name': 'Volcano', 'status': 'PUBLISHED', 'type': 'PUBLISHED' }, 'likes': [ 'u1' ] },
        { 'level': { '_id': 'p2', 'name': 'Forest', 'status': 'PUBLISHED', 'type': 'PUBLISHED' } } ] }";

    readonly string device = Directory.CreateTempSubdirectory().FullName;
    readonly string server = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Kept before the constructor redirects the console, so Dispose can put it back.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        // Set before any scene is built, so that everything the game stores goes to this test's
        // folders.
        Environment.SetEnvironmentVariable("GAME_DEVICE_DATA", device);
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", server);
        Console.SetOut(output);
        Device("CAMPAIGN.json", CAMPAIGN);
        Device("LOCAL.json", "[ { '_id': 'l1', 'name': 'Home', 'status': 'LOCAL' } ]");
        Device("c2.png", "image");
        Server("server.json", STORE);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The paid switch is static; without this reset a paid store would carry over into the
        // next test.
        UnityPurchasing.AnswerPaid(false);
        Directory.Delete(device, true);
        Directory.Delete(server, true);
    }

    protected void Device(string file, string text)
    {
        File.WriteAllText(Path.Combine(device, file), text);
    }

    protected void Server(string file, string text)
    {
        File.WriteAllText(Path.Combine(server, file), text);
    }

    /// <summary>
    /// Reads server.json afresh on each call, so it shows what the game has written so far.
    /// </summary>
    protected JObject Store()
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(server, "server.json")));
    }

    protected JToken StoredLevel(string id)
    {
        // First throws if no level has that id.
        return Store()["levels"].First(e => (string)e["level"]["_id"] == id);
    }

    protected static string MyID
    {
        get { return Game.instance.gameData.user.ID; }
    }

    protected static GameFlowService Flow
    {
        get { return GameFlowService.instance; }
    }

    protected static T Get<T>() where T : Component
    {
        return (T)SceneBuilder.Find(typeof(T));
    }

    /// <summary>
    /// Calling it again within a test rebuilds the scene, while PlayerPrefs and both folders keep
    /// what the earlier scene stored.
    /// </summary>
    protected static void Start()
    {
        SceneBuilder.Build();
    }

    /// <summary>
    /// Runs the start's commands; answers what they printed and logged.
    /// </summary>
    protected string Run(params string[] lines)
    {
        // Cleared first, so the text returned holds only the output of these lines.
        output.GetStringBuilder().Clear();
        foreach (string line in lines)
            Host.Execute(line);
        return output.ToString();
    }

    protected static void Frames(int count, float seconds = Host.FRAME)
    {
        // Each frame advances the loop by seconds, Host.FRAME unless given.
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame(seconds);
    }
}
