// Each test loads a scene and types lines through the example host, as a player would, then reads the scene.
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state (Time, Console.Out, EditorApplication.isPlaying, EventSystem.current,
/// ScoreHandler.Instance, AudioHandler.Instance), which is why the assembly attribute above turns
/// off parallel runs; every test starts by loading a scene so that state is reset in place.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds P1's horizontal axis at 1 for a 120-step span, which the tests treat as walking P1
    /// from its start onto Spawn1; the pickup tests send it just before "1 kL2".
    /// </summary>
    const string P1ToSpawn1 = "120 Horizontal=1";

    /// <summary>
    /// Runs once before the first test, so the scenes are registered before any call to Load.
    /// </summary>
    static GameTests() => Scenes.Register();

    /// <summary>
    /// Resets the clock, time scale and play flag before loading, because an earlier test can leave
    /// timeScale at 0 (the end panel) or isPlaying false (Quit).
    /// </summary>
    static void Load(int scene)
    {
        Time.time = 0f;
        Time.timeScale = 1f;
        EditorApplication.isPlaying = true;
        Engine.LoadScene(scene);
    }

    /// <summary>The game with only Noce in the pool, so every spawn is known, after its first frame.</summary>
    static void StartGame()
    {
        // Trimming the pool has to happen before the first frame, since the spawn test shows both
        // positions fill on that first "1" step.
        Load(1);
        Find<CollectibleSpriteFactory>("CollectibleSpriteFactory").collectiblesRandomList.RemoveAll(prefab => prefab.name != "Noce");
        Type("1");
    }

    /// <summary>
    /// Swaps Console.Out for a buffer so the test can read sound and screen lines; the finally
    /// block restores the old writer even when the action or an assertion throws, so later tests do
    /// not write into this buffer.
    /// </summary>
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Feeds each line to Program.Handle in order and fails with that line as the message if Handle
    /// returns false; returns everything printed meanwhile.
    /// </summary>
    static string Type(params string[] lines) => Output(() => Array.ForEach(lines, line => Assert.True(Program.Handle(line), line)));

    /// <summary>
    /// Only exact lines count, so a line for one sound never matches a query for another.
    /// </summary>
    static int Count(string output, string sound) => output.Split('\n').Count(line => line == "sound: " + sound);

    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Null-conditional, so it yields null rather than throwing when nothing is selected.
    /// </summary>
    static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    static Vector3 At(string player) => GameObject.Find(player).transform.position;

    static string State(string player) => Find<Animator>(player).state;

    static void AssertAt(string player, float x, float y)
    {
        // Positions are compared within 0.01 on each axis; z is not checked.
        Assert.Equal(x, At(player).x, 0.01f);
        Assert.Equal(y, At(player).y, 0.01f);
    }

    [Fact]
    public void MainMenuOpensAndClosesCreditsAndPlays()
    {
        Load(0);
        Assert.Equal("Tutorial", Selected);
        Type("click Credits");
        Assert.NotNull(GameObject.Find("CreditsPanel"));
        Assert.Equal("Back", Selected);
        // A click that names no button, plus a frame, must not clear the selection while the
        // credits panel is open.
        Type("click", "1");
        Assert.Equal("Back", Selected);
        Type("click Back", "click", "1");
        Assert.Null(GameObject.Find("CreditsPanel"));
        Assert.Equal("Tutorial", Selected);
        // Pressing Play shows the game's timer text only after the following frame.
        Type("click Play", "1");
        Assert.NotNull(GameObject.Find("TimerText"));
    }

    [Fact]
    public void MainMenuLoadsTheTutorialAndQuits()
    {
        Load(0);
        // Submit presses the selected Tutorial button; the slide appears after the next frame.
        Type("submit", "1");
        Assert.NotNull(GameObject.Find("Slide1"));
        Load(0);
        // Reloading the menu first puts the selection back on its initial button; Quit prints a
        // line containing "Quit" and clears isPlaying, which the next Load sets again.
        Assert.Contains("Quit", Type("click Quit"));
        Assert.False(EditorApplication.isPlaying);
    }

    [Fact]
    public void TutorialShowsEachSlideThenGoesBackToTheMenu()
    {
        Load(2);
        // Each submit presses the currently selected button, so the selection walks Next2, Next3,
        // then Back as the slides advance.
        foreach (var (slide, button) in new[] { ("Slide2", "Next2"), ("Slide3", "Next3"), ("Slide4", "Back") })
        {
            Type("submit", "1");
            Assert.NotNull(GameObject.Find(slide));
            Assert.Equal(button, Selected);
        }
        Assert.Null(GameObject.Find("Slide3"));
        Assert.Null(GameObject.Find("Next3"));
        // A click on nothing keeps Back selected, so the final submit can still return to the
        // menu.
        Type("click", "1");
        Assert.Equal("Back", Selected);
        Type("submit", "1");
        Assert.NotNull(GameObject.Find("MainMenu"));
    }

    [Fact]
    public void EachPlayerMovesOnItsOwnAxes()
    {
        StartGame();
        // Sixty steps on P1's own axis end at (-5, -5) with three footstep sounds; one idle step
        // afterwards returns the animator to Idle.
        string output = Type("60 Horizontal=1", "1");
        AssertAt("P1", -5f, -5f);
        Assert.Equal(3, Count(output, "footsteps"));
        Assert.Equal("Run Ani", State("P1"));
        Type("1");
        Assert.Equal("Idle", State("P1"));

        // Drives only P2's axes and the second pair's; P1 staying at (-5, -5) shows none of them
        // reach P1.
        Type("60 HorizontalP2=-1 G2VerticalP1=-1 G2HorizontalP2=-1 G2VerticalP2=1", "1");
        AssertAt("P1", -5f, -5f);
        AssertAt("P2", 15f, -5f);
        AssertAt("MP1", -10f, 0f);
        // MP2 moved on both axes, so only its distance from (20, 5) is checked.
        Assert.Equal(5f, (At("MP2") - new Vector3(20f, 5f, 0f)).magnitude, 0.01f);
        Assert.Equal(-1f, GameObject.Find("P2").transform.localScale.x);

        // Escape pauses, and while paused neither P2's position nor its left-facing flip changes.
        Type("1 Escape", "10 HorizontalP2=1");
        Assert.Equal(-1f, GameObject.Find("P2").transform.localScale.x);
        AssertAt("P2", 15f, -5f);
    }

    [Fact]
    public void SpawnPositionsFillFromTheWeightedPoolAndRefill()
    {
        Load(1);
        var pool = Find<CollectibleSpriteFactory>("CollectibleSpriteFactory").collectiblesRandomList;
        // Three Noce entries to one Mela weight the draw three to one.
        Assert.Equal(new[] { "Noce", "Noce", "Noce", "Mela" }, pool.Select(prefab => prefab.name));
        Type("1");
        foreach (string name in new[] { "Spawn1", "Spawn2" })
        {
            var position = Find<CollectibleSpawnPosition>(name);
            Assert.False(position.free);
            Assert.Contains(position.heldCollectible.collectibleType, new[] { CollectibleType.Noce, CollectibleType.Mela });
        }
        var spawn1 = Find<CollectibleSpawnPosition>("Spawn1");
        Type(P1ToSpawn1, "1 kL2");
        Assert.True(spawn1.free);
        // Spawn1 empties on pickup and is filled again within 61 steps, with the new item parented
        // under the position.
        Type("61");
        Assert.False(spawn1.free);
        Assert.Same(spawn1.transform, spawn1.heldCollectible.transform.parent);
    }

    [Fact]
    public void PickingUpHoldsTheItemAndPausesInputs()
    {
        StartGame();
        string output = Type(P1ToSpawn1, "1 kL2");
        Assert.Equal(1, Find<Pickup>("P1").collectedIndex);
        Assert.Equal(1, Count(output, "pickUp"));
        Assert.Equal("Pick Up Items", State("P1"));
        var held = GameObject.Find("P1").GetComponentInChildren<CollectibleSprites>();
        Assert.Equal(CollectibleType.Noce, held.collectibleType);
        Assert.Equal(At("P1").y + 1f, held.transform.position.y, 0.01f);

        float x = At("P1").x;
        // Steps 29 and 32 after the pickup make 61, so by the "1 L2=-1" step Spawn1 holds a new
        // item; during the first 29, input is paused and P1 does not move.
        Type("29 Horizontal=1");
        Assert.Equal(x, At("P1").x);
        Type("32", "1 L2=-1");
        Assert.Equal(2, Find<Pickup>("P1").collectedIndex);
        Assert.Equal("Pick Up more Items Ani", State("P1"));
    }

    [Fact]
    public void PickingUpStopsAtTheCarryLimitAndOnAnEmptyPosition()
    {
        StartGame();
        var pickup = Find<Pickup>("P1");
        // The second "1 kL2" hits an empty Spawn1, so the count stays at 1.
        Type(P1ToSpawn1, "1 kL2", "1 kL2");
        Assert.Equal(1, pickup.collectedIndex);
        // Three more refill-and-pickup rounds stop at 3 rather than 4, and the refused pickup
        // leaves Spawn1 full.
        Type("61", "1 kL2", "61", "1 kL2", "61", "1 kL2");
        Assert.Equal(3, pickup.collectedIndex);
        Assert.False(Find<CollectibleSpawnPosition>("Spawn1").free);
    }

    [Fact]
    public void DroppingScoresInTheRightBasketAndResetsTheComboInAWrongOne()
    {
        StartGame();
        var combo = Find<UIBasketComboBar>("ComboG1");
        // Two pickups, then a walk right to basket A, where the first item is dropped.
        Type(P1ToSpawn1, "1 kL2", "61", "1 kL2", "31", "120 Horizontal=1");
        string output = Type("1 L1");
        Assert.Equal(1, Find<Pickup>("P1").collectedIndex);
        Assert.Equal("Drop Items When Full Ani", State("P1"));
        Assert.Equal(1, Count(output, "itemDropped"));
        Assert.Equal(1, Count(output, "comboUp"));
        Assert.True(Find<ParticleSystem>("BasketA").isPlaying);
        Assert.Equal(1, combo.actualMultiplier);
        Assert.Equal("2", Find<Text>("ScoreG1").text);

        // The walk up reaches basket B, the wrong basket for the remaining item: points are lost,
        // the multiplier resets and the score falls from 2 to 1.
        output = Type("30", "120 Vertical=1", "1 L1");
        Assert.Equal(0, Find<Pickup>("P1").collectedIndex);
        Assert.Equal("Drop Last Item Ani", State("P1"));
        Assert.Equal(1, Count(output, "losingPoints"));
        Assert.False(Find<ParticleSystem>("BasketB").isPlaying);
        Assert.Equal(0, combo.actualMultiplier);
        Assert.Equal("1", Find<Text>("ScoreG1").text);
    }

    [Fact]
    public void DroppingNeedsAnItemAndABasket()
    {
        StartGame();
        // P2 starts empty-handed, so a drop does nothing.
        Assert.Equal(0, Count(Type("120 HorizontalP2=-1", "1 R1"), "itemDropped"));
        // A further 120 steps left reach a spawn; away from a basket, R1 keeps the item.
        Type("120 HorizontalP2=-1", "1 kR2", "30");
        Assert.Equal(0, Count(Type("1 R1"), "itemDropped"));
        Assert.Equal(1, Find<Pickup>("P2").collectedIndex);
    }

    [Fact]
    public void ComboBarRunsDownHidesAndResets()
    {
        StartGame();
        Type(P1ToSpawn1, "1 kL2", "31", "120 Horizontal=1", "1 L1", "1");
        Assert.Equal("2x", Find<Text>("ComboG1").text);
        // Ninety steps after the drop the bar is still drawn at about half full.
        Type("90");
        Assert.True(Find<Image>("ComboFillG1").enabled);
        Assert.Equal(0.5f, Find<Image>("ComboFillG1").fillAmount, 0.05f);
        // Once the bar has run down it is no longer in the printed screen, yet the label still
        // reads 2x until the reset ten steps later plays losingPoints.
        string screen = Type("85");
        Assert.DoesNotContain("ComboFillG1", screen);
        Assert.DoesNotContain("ComboBackgroundG1", screen);
        Assert.Equal("2x", Find<Text>("ComboG1").text);
        Assert.Equal(1, Count(Type("10"), "losingPoints"));
        Assert.Equal("1x", Find<Text>("ComboG1").text);
    }

    [Fact]
    public void ComboLevelStopsAtTheLastMultiplier()
    {
        StartGame();
        var combo = Find<UIBasketComboBar>("ComboG1");
        // Four correct scores are added straight to the bar, with their sounds captured and thrown
        // away; the level stops at multiplier 2.
        Output(() =>
        {
            for (int drop = 0; drop < 4; drop++)
            {
                combo.AddScore(true, 1f, PlayerInput.Player2);
            }
        });
        Type("1");
        Assert.Equal(2, combo.actualMultiplier);
        Assert.Equal("3x", Find<Text>("ComboG1").text);
        Assert.Equal("11", Find<Text>("ScoreG1").text);
    }

    [Fact]
    public void BumpingKnocksBackAndFumblesByTheChanceForTheItemsHeld()
    {
        StartGame();
        Type(P1ToSpawn1, "1 kL2", "61");
        // P1 holds one item and must fumble; P2 holds none and, at a chance of 0, must not even on the lowest draw.
        Scenes.Set(Find<Movement>("P1"), "fumbleChance", new[] { 0, 100, 0, 0 });
        Scenes.Set(Find<Movement>("P2"), "fumbleChance", new[] { 0, 100, 100, 100 });
        // Searches for the first seed whose first two draws in the range 0–99 are both 0.
        int seed = 0;
        while (Draws(seed) != (0, 0))
        {
            seed++;
        }
        // Draws consumed the sequence while searching, so the chosen seed is set again to restart
        // it.
        UnityEngine.Random.InitState(seed);
        // P2 walks into P1: one bump sound each, and only P1 fumbles, dropping its item, losing
        // points and being pushed left.
        string output = Type("240 HorizontalP2=-1");
        Assert.Equal(2, Count(output, "bump"));
        Assert.Equal(1, Count(output, "fumble"));
        Assert.Equal(1, Count(output, "losingPoints"));
        Assert.Equal(0, Find<Pickup>("P1").collectedIndex);
        Assert.Null(GameObject.Find("P1").GetComponentInChildren<CollectibleSprites>());
        Assert.Equal("Fumble Ani", State("P1"));
        Assert.Equal("Bump Ani", State("P2"));
        Assert.True(At("P1").x < -0.5f);
        // P2's inputs stay paused after the bump and return within 30 steps.
        Assert.False(Find<Pickup>("P2").inputsEnabled);
        Type("30");
        Assert.True(Find<Pickup>("P2").inputsEnabled);
    }

    /// <summary>
    /// Gives the first two values drawn from the given seed, in draw order.
    /// </summary>
    static (int, int) Draws(int seed)
    {
        UnityEngine.Random.InitState(seed);
        return (UnityEngine.Random.Range(0, 100), UnityEngine.Random.Range(0, 100));
    }

    [Fact]
    public void EachPairScoresIntoItsOwnTotal()
    {
        StartGame();
        // P2 picks up and scores in the first pair's basket, raising ScoreG1.
        Type("240 HorizontalP2=-1", "1 kR2", "30", "120 HorizontalP2=1", "1 R1");
        // The second pair's P1 picks up with its trigger axis and drops into a basket that costs
        // that pair a point.
        Type("120 G2HorizontalP1=1", "1 G2L2=-1", "30", "120 G2HorizontalP1=1", "1 G2L1");
        Assert.Equal("2", Find<Text>("ScoreG1").text);
        Assert.Equal("-1", Find<Text>("ScoreG2").text);
    }

    [Fact]
    public void TimerRunsOutToTheEndPanelAndBackToTheMenu()
    {
        StartGame();
        // Cuts the match to two seconds so that 60 steps show 1 and two more 60-step spans end it.
        Scenes.Set(Find<Timer>("Timer"), "maxTime", 2f);
        Output(() =>
        {
            // Scores are added directly and their sounds discarded; the end panel must copy these
            // totals.
            ScoreHandler.Instance.AddScoreP1(3f);
            ScoreHandler.Instance.AddScoreP2(-1f);
        });
        Type("60");
        Assert.Equal("1", Find<Text>("TimerText").text);
        Assert.Null(GameObject.Find("EndPanel"));
        Assert.Equal(1, Count(Type("60", "60"), "timeUp"));
        Assert.NotNull(GameObject.Find("EndPanel"));
        Assert.Equal("3", Find<Text>("FinalScoreG1").text);
        Assert.Equal("-1", Find<Text>("FinalScoreG2").text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("MainMenuButton", Selected);
        // Submit on MainMenuButton restores timeScale at once; the menu appears only after one
        // more step.
        Type("submit");
        Assert.Equal(1f, Time.timeScale);
        Type("1");
        Assert.NotNull(GameObject.Find("MainMenu"));
    }

    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        StartGame();
        Type("1 Escape");
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.Equal("Resume", Selected);
        // While paused, 120 steps leave the timer at 120; after Resume, 60 steps take it to 119.
        Type("120");
        Assert.Equal("120", Find<Text>("TimerText").text);
        Type("click Resume", "60");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Equal("119", Find<Text>("TimerText").text);
        // JoystickButton7 opens the pause panel as Escape does.
        Type("1 JoystickButton7");
        Assert.NotNull(GameObject.Find("PausePanel"));
    }

    [Fact]
    public void EachSoundPlaysItsOwnClip()
    {
        StartGame();
        AudioHandler audio = AudioHandler.Instance;
        string output = Output(() =>
        {
            audio.PlayTimeUp();
            audio.PlayFootsteps();
            audio.PlayBump();
            audio.PlayPickUp();
            audio.PlayItemDropped();
            audio.PlayFumble();
            audio.PlayComboUp();
            audio.PlayLosingPoints();
        });
        string[] clips = { "timeUp", "footsteps", "bump", "pickUp", "itemDropped", "fumble", "comboUp", "losingPoints" };
        // Each play call prints one sound line in call order; RemoveEmptyEntries drops the empty
        // piece after the final newline.
        Assert.Equal(clips.Select(clip => "sound: " + clip), output.Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }
}
