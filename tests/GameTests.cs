/*
 * Exercises the game's scripts on the engine classes this program supplies: most tests load a
 * scene, which destroys whatever the previous test left live, build just the objects under test,
 * drive them with SendMessage, Input and Host.Frame, and assert on text, transforms, scene names
 * and saved scores. PlayerPrefs, the host's clock, its started set and Input are static and
 * outlive each test, so each test sets the scores it depends on itself. Scores reach disk through
 * ScoreSaver under Application.dataPath, which the constructor moves for every test.
 */
using System;
using System.IO;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The scripts joined as the engine joins them: objects built with AddComponent, messages sent and
/// frames run through the stand-in. One class, so tests that share the engine's state run in turn.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test writes its scores into its own empty
    /// temporary folder.
    /// </summary>
    public GameTests()
    {
        Application.dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Assets");
    }

    /// <summary>
    /// Puts the score in PlayerPrefs and then has ScoreSaver write that key to the JSON file, so a
    /// script reading either source sees it.
    /// </summary>
    static void Saved(string key, int score)
    {
        PlayerPrefs.SetInt(key, score);
        ScoreSaver.SaveScoreToJson(key);
    }

    /// <summary>
    /// Returns the collider so it can be passed straight to OnTriggerEnter2D, or its object used as
    /// a collision partner.
    /// </summary>
    static Collider2D Thing(string tag, float x = 0, float y = 0, bool trigger = false)
    {
        var thing = new GameObject(tag) { tag = tag };
        thing.transform.position = new Vector3(x, y, 0);
        var collider = thing.AddComponent<Collider2D>();
        collider.isTrigger = trigger;
        return collider;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    /// <summary>
    /// Both streams go to one writer, so errors logged through Debug.LogError are caught too;
    /// finally restores them even when the action throws.
    /// </summary>
    static string Output(Action act)
    {
        TextWriter console = Console.Out, errors = Console.Error;
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        try { act(); }
        finally { Console.SetOut(console); Console.SetError(errors); }
        return output.ToString();
    }

    /// <summary>
    /// Loading game_1 clears the live objects; the frame starts ScoreManager, which the tests show
    /// fills scoreTMP from the saved score.
    /// </summary>
    static ScoreManager SortScene()
    {
        SceneManager.LoadScene("game_1");
        var manager = new GameObject().AddComponent<ScoreManager>();
        manager.scoreTMP = manager.gameObject.AddComponent<TextMeshProUGUI>();
        Host.Frame();
        return manager;
    }

    /// <summary>
    /// The frame starts ObjectBehavior before any message is sent to it.
    /// </summary>
    static GameObject Item(string tag)
    {
        GameObject item = Thing(tag).gameObject;
        item.AddComponent<Rigidbody2D>();
        item.AddComponent<ObjectBehavior>();
        Host.Frame();
        return item;
    }

    /// <summary>
    /// The zone is a new trigger at the origin; the down, enter and up order is the one the host's
    /// Drag uses, without moving the mouse.
    /// </summary>
    static void Drop(GameObject item, string zone)
    {
        item.SendMessage("OnMouseDown");
        item.SendMessage("OnTriggerEnter2D", Thing(zone, trigger: true));
        item.SendMessage("OnMouseUp");
    }

    /// <summary>
    /// The camera has noise but no FollowPlayerYOnly, so it stays put; the frame starts every
    /// component.
    /// </summary>
    static SlideMover Player()
    {
        SceneManager.LoadScene("Level_1");
        var player = new GameObject().AddComponent<SlideMover>();
        player.scoreText = player.gameObject.AddComponent<TextMeshProUGUI>();
        player.Panel = new GameObject().AddComponent<Animator>();
        GameObject camera = new GameObject();
        camera.AddComponent<CinemachineCamera>();
        camera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        camera.AddComponent<CameraShake>();
        Host.Frame();
        return player;
    }

    [Fact]
    public void MenuStartPrintsBothSavedScores()
    {
        // Both keys are saved, so the one frame in which Scripts starts must print each of them.
        Saved("DEL_THE_G__SCORE", 4);
        Saved("SORT_TRASH__SCORE", 7);
        SceneManager.LoadScene("main");
        new GameObject().AddComponent<Scripts>();
        string printed = Output(() => Host.Frame());
        Assert.Contains("Del the G score: 4", printed);
        Assert.Contains("sort the trash score: 7", printed);
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesSaveTheSortScoreOnlyFromGame1AndQuit()
    {
        var buttons = new GameObject().AddComponent<Scripts>();
        PlayerPrefs.SetInt("SORT_TRASH__SCORE", 5);
        buttons.Game_2();
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        buttons.Menu();
        // Menu left Level_1, so no sort score was written and the fresh folder gives 0.
        Assert.Equal(0, ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
        buttons.Game_1();
        Assert.Equal("game_1", SceneManager.GetActiveScene().name);
        buttons.Menu();
        // This time Menu left game_1, so the 5 in PlayerPrefs reached the file.
        Assert.Equal(5, ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        buttons.EXIT();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SpawnerPlacesAPrefabEveryOneToTwoSecondsAndNoneFromAnEmptyList()
    {
        SceneManager.LoadScene("game_1");
        var prefab = new GameObject("Can", prefab: true) { tag = "Can" };
        prefab.AddComponent<Collider2D>();
        var spawner = new GameObject().AddComponent<Move>();
        spawner.objectPrefabs = new[] { prefab };
        spawner.spawnPosition = new GameObject().transform;
        spawner.spawnPosition.position = new Vector3(3, 4, 0);
        var empty = new GameObject().AddComponent<Move>();
        empty.objectPrefabs = new GameObject[0];
        // 45 frames of 0.02 s are 0.9 s, short of the one-second minimum, so nothing is live yet.
        Frames(45);
        Assert.Empty(Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None));
        // 305 frames in all are 6.1 s: spawns one to two seconds apart give between 3 (at 2, 4 and
        // 6 s) and 6 (each second).
        Frames(260);
        // Only clones have a Collider2D: the empty spawner adds nothing, and the prefab stays off
        // the live list.
        Collider2D[] spawned = Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None);
        Assert.InRange(spawned.Length, 3, 6);
        // Clones keep the prefab's tag, take the spawn point's position and have no body to move
        // them.
        Assert.All(spawned, c => Assert.Equal(("Can", new Vector3(3, 4, 0)), (c.tag, c.transform.position)));
    }

    [Fact]
    public void ItemFollowsTheMouseAndScoresInItsOwnBin()
    {
        Saved("SORT_TRASH__SCORE", 0);
        ScoreManager manager = SortScene();
        GameObject item = Item("Can");
        item.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(2, 3, 0);
        Host.Frame();
        // The held item sits at the mouse after one frame.
        Assert.Equal(new Vector3(2, 3, 0), item.transform.position);
        Drop(item, "Can");
        // A destroyed object compares equal to null, so this checks that the item was destroyed.
        Assert.True(item == null);
        Assert.Equal("Score: 1", manager.scoreTMP.text);
    }

    [Fact]
    public void WrongBinAndOutCostAPointButGarbageLeavesThroughOutFree()
    {
        Saved("SORT_TRASH__SCORE", 5);
        ScoreManager manager = SortScene();
        GameObject wrong = Item("Can"), lost = Item("Glass"), garbage = Item("Garbage");
        Drop(wrong, "Bottle");
        lost.SendMessage("OnTriggerEnter2D", Thing("Out", trigger: true));
        garbage.SendMessage("OnTriggerEnter2D", Thing("Out", trigger: true));
        Assert.True(wrong == null && lost == null && garbage == null);
        // 5, less one for the wrong bin and one for the Glass lost through Out, with the garbage
        // free, gives 3.
        Assert.Equal("Score: 3", manager.scoreTMP.text);
    }

    [Fact]
    public void OnlyOneItemIsDraggedAtOnceAndOneDroppedOnGroundSlidesLeft()
    {
        SortScene();
        GameObject held = Item("Can"), other = Item("Glass");
        held.SendMessage("OnMouseDown");
        other.SendMessage("OnMouseDown");
        Input.mousePosition = new Vector3(0, 5, 0);
        Host.Frame();
        // The second pick-up was ignored while another item is held, so the other item stays at y
        // 0 while the mouse is at y 5.
        Assert.Equal(0, other.transform.position.y);
        Drop(held, "Ground");
        Frames(10);
        // The held item was at x 0, the mouse's x, so this is a leftward move of 0.3 over 10
        // frames of 0.02 s.
        Assert.Equal(-0.3, held.transform.position.x, 3);
    }

    [Fact]
    public void SortScoreStartsFromTheSaveAndMenuSavesTheScoreShownAfterAGainAndAPenalty()
    {
        Saved("SORT_TRASH__SCORE", 3);
        ScoreManager manager = SortScene();
        Assert.Equal("Score: 3", manager.scoreTMP.text);
        Drop(Item("Can"), "Can");
        // Entered again without Menu, as after a quit: the point kept in PlayerPrefs stays.
        Assert.Equal("Score: 4", (manager = SortScene()).scoreTMP.text);
        Drop(Item("Glass"), "Bottle");
        // 4, less one for the Glass dropped in the Bottle bin.
        Assert.Equal("Score: 3", manager.scoreTMP.text);
        new GameObject().AddComponent<Scripts>().Menu();
        // Menu from this scene saved the 3 that was shown.
        Assert.Equal(3, ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
    }

    [Fact]
    public void PlayerSlidesUntilAWallTurnsOnAKeyAndDropsKeysMidSlide()
    {
        SlideMover player = Player();
        Thing("Garbage", 2, 0, trigger: true);
        // The stub's Cast blocks on a solid square centred under one unit from the moved player,
        // so this wall stops the rightward slide near x 4, and the Garbage trigger at x 2 does
        // not.
        Thing("Wall", 5.05f, 0);
        // This wall stops the slide up near y 2.
        Thing("Wall", 4, 3.05f);
        Frames(50);
        Assert.Equal(4, player.transform.position.x, 2);
        Input.keysDown.Add(KeyCode.UpArrow);
        Frames(5);
        // Left arrives while the player is still sliding up, and the assertions below show it is
        // dropped.
        Input.keysDown.Add(KeyCode.LeftArrow);
        Frames(25);
        Assert.Equal(4, player.transform.position.x, 2);
        Assert.Equal(2, player.transform.position.y, 2);
    }

    [Fact]
    public void GarbageScoresAndShakesAndHugeShakeShakesHarder()
    {
        Saved("DEL_THE_G__SCORE", 2);
        SlideMover player = Player();
        var noise = Object.FindObjectsByType<CinemachineBasicMultiChannelPerlin>(FindObjectsSortMode.None)[0];
        Collider2D garbage = Thing("Garbage", trigger: true), huge = Thing("HugeShake", trigger: true);
        player.SendMessage("OnTriggerEnter2D", garbage);
        Frames(5);
        Assert.True(garbage.gameObject == null);
        // One point on top of the saved 2, both shown and kept in PlayerPrefs.
        Assert.Equal(("Score: 3", 3), (player.scoreText.text, PlayerPrefs.GetInt("DEL_THE_G__SCORE")));
        Assert.Equal(0.5 * 2 / 3, noise.AmplitudeGain, 3);
        player.SendMessage("OnTriggerEnter2D", huge);
        Frames(5);
        Assert.True(huge.gameObject == null);
        Assert.Equal("Score: 3", player.scoreText.text);
        // HugeShake adds no point but leaves a stronger shake than Garbage did.
        Assert.Equal(0.8, noise.AmplitudeGain, 3);
        // Entered again without an exit, as after a quit: the point kept in PlayerPrefs stays.
        Assert.Equal("Score: 3", Player().scoreText.text);
    }

    [Theory]
    [InlineData("Main", "main")]
    [InlineData("NextScene", "Level_2")]
    public void ExitSavesTheScoreFadesAndLoadsItsSceneAfterTheFade(string exit, string scene)
    {
        SlideMover player = Player();
        PlayerPrefs.SetInt("DEL_THE_G__SCORE", 6);
        // The exit is a solid object tagged with the exit's name; the save and the fade trigger
        // happen at once.
        player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Thing(exit).gameObject });
        Assert.Equal(6, ScoreSaver.LoadScoreFromJson("DEL_THE_G__SCORE"));
        Assert.Equal("FadeOut", player.Panel.trigger);
        Frames(70);
        // 70 frames are 1.4 s: the scene is still Level_1 while the fade runs.
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Frames(6);
        // By 76 frames, 1.52 s, the exit's scene is loaded.
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ShakeFadesLinearlyToZeroAndWithoutNoiseOnlyLogsAnError()
    {
        SceneManager.LoadScene("Level_1");
        GameObject camera = new GameObject();
        camera.AddComponent<CinemachineCamera>();
        var noise = camera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        camera.AddComponent<CameraShake>().Shake(1, 0.5f);
        Frames(10);
        // 0.6 after 0.2 s, and 0 once 0.6 s have passed, fit a straight fall from 1 to 0 over 0.5
        // s.
        Assert.Equal(0.6, noise.AmplitudeGain, 3);
        Frames(20);
        Assert.Equal(0, noise.AmplitudeGain);

        GameObject bare = new GameObject();
        bare.AddComponent<CinemachineCamera>();
        // Debug.LogError writes to Console.Error, which Output also captures.
        string logged = Output(() => bare.AddComponent<CameraShake>().Shake(1, 0.5f));
        // A frame after a shake with no noise component runs without throwing.
        Frames(1);
        Assert.Contains("Missing CinemachineBasicMultiChannelPerlin", logged);
    }

    [Fact]
    public void CameraKeepsFixedXAndTakesThePlayersYAfterItMoves()
    {
        SceneManager.LoadScene("Level_1");
        var player = new GameObject().AddComponent<Rigidbody2D>();
        player.linearVelocity = new Vector2(0, 5);
        var follow = new GameObject().AddComponent<FollowPlayerYOnly>();
        follow.player = player.transform;
        follow.fixedX = 2;
        // The host moves bodies by their velocity before Update and LateUpdate, so the follower
        // sees the new y in the same frame.
        Host.Frame();
        Assert.True(player.transform.position.y > 0);
        Assert.Equal(new Vector3(2, player.transform.position.y, 0), follow.transform.position);
    }

    [Fact]
    public void SaveKeepsTheOtherKeyAndLoadGivesZeroWithoutFileOrKey()
    {
        // No file exists yet in this test's folder.
        Assert.Equal(0, ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
        Saved("DEL_THE_G__SCORE", 2);
        // A file holding only the other key still gives 0.
        Assert.Equal(0, ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE"));
        Saved("SORT_TRASH__SCORE", 5);
        Saved("SORT_TRASH__SCORE", 6);
        // The second save overwrote the first, and saving one key left the other in place.
        Assert.Equal((2, 6), (ScoreSaver.LoadScoreFromJson("DEL_THE_G__SCORE"), ScoreSaver.LoadScoreFromJson("SORT_TRASH__SCORE")));
    }
}
