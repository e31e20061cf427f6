/*
 * Plays the example through the Play harness: xUnit builds a new RuleTests, and so a new Play with
 * its own save folder and seed 7, for each test. A test seeds PlayerPrefs, drives the host with
 * text commands such as load, wait, click, touch, hit and key, then checks PlayerPrefs counters,
 * scene objects and the text that show prints. PlayerPrefs, Console and GameObject.Find are shared
 * static state, so the assembly turns test parallelization off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, played through the example's scenes.</summary>
public class RuleTests
{
    /// <summary>
    /// Marking all of these done uses up the kill and near-miss missions, so their slot has no
    /// mission left to take.
    /// </summary>
    private static readonly string[] KillAndTouchMissions =
        { "killFish3", "perfectFish3", "killUrchins3", "perfectShark2", "killShark2", "perfectTonno5", "killPiranha3", "perfectTentacolo5" };

    private readonly Play play = new Play();

    [Fact]
    public void EachSlotTakesTheFirstMissionNotDoneOrAchievementCompletedWhenItsKindRunsOut()
    {
        PlayerPrefs.SetString("distance100", "done");
        foreach (string mission in KillAndTouchMissions)
        {
            PlayerPrefs.SetString(mission, "done");
        }
        // The prefs are written first, so the restarted host and the Start load pick the mission
        // slots from them.
        play.Restart();
        play.Do("load Start", "wait 0.1");
        // With distance100 done, the distance slot moves on to distance500, the exhausted
        // kill/touch slot shows AchievementCompleted, and the pearl slot keeps pearl10.
        Assert.Equal(new[] { "distance500", "AchievementCompleted", "pearl10" }, Play.Missions.Select(m => m.GetAchievementName()));

        string paused = play.Do("click pauseButton", "show");
        // The exhausted slot's row in the pause view prints an empty progress line and a bar line
        // with no value.
        Assert.Contains("mission1Progress: \n", paused);
        Assert.Contains("mission1Bar\n", paused);
    }

    [Fact]
    public void ARunZeroesTheCountersOfSingleMissionSlotsAndKeepsCumulativeOnes()
    {
        PlayerPrefs.SetString("distance100", "done");
        play.Do("load Start", "wait 0.1");
        var counters = new Dictionary<string, int> { ["distance"] = 77, ["killFish"] = 2, ["perfectShark"] = 1, ["pearlCollected"] = 5, ["beerCollected"] = 1 };
        foreach (var counter in counters)
        {
            PlayerPrefs.SetInt(counter.Key, counter.Value);
        }
        // On this second load, distance, killFish and perfectShark keep 77, 2 and 1, while
        // pearlCollected and beerCollected drop to 0.
        play.Do("load Start", "wait 0.1");
        Assert.Equal(new[] { 77, 2, 1, 0, 0 }, counters.Keys.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void EachNearMissIsCountedUnderItsEnemysCounterUnlessTheSailorDiesFirst()
    {
        play.StartRun();
        foreach (string enemy in new[] { "pescePiccolo", "squalo", "tonno", "tentacolo", "piranha" })
        {
            // The wait after each near miss lets it be counted before the next one.
            play.Do("touch enemyClose " + enemy, "wait 0.1");
        }
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "perfectFish", "perfectShark", "perfectTonno", "perfectTentacolo" }.Select(PlayerPrefs.GetInt));
        // Piranha has no perfect counter among the four checked, but it still adds to
        // NumberPerfect, which gives 5.
        Assert.Equal(5, PlayerPrefs.GetInt("NumberPerfect"));

        // A near miss followed by an urchin hit in the same step still raises perfectShark to 2,
        // but NumberPerfect stays at 5.
        play.Do("touch enemyClose squalo", "touch enemy riccio", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("perfectShark"));
        Assert.Equal(5, PlayerPrefs.GetInt("NumberPerfect"));
    }

    [Fact]
    public void EachKillIsCountedUnderItsEnemysCounterAndThrowsTheEnemyUp()
    {
        play.StartRun();
        play.Do("touch beer", "wait 0.1");
        // After the beer, the sailor's horizontal speed lies between 5 and 5.01.
        Assert.InRange(Play.Sailor.GetComponent<Rigidbody2D>().velocity.x, 5f, 5.01f);
        foreach (string enemy in new[] { "squalo", "riccio", "piranha", "tonno", "pipistrello" })
        {
            play.Do("touch enemy " + enemy);
        }
        // A touched enemy is thrown up: a squalo at 12.5, a pipistrello at 2.
        Assert.Equal(12.5f, Play.Get<Rigidbody2D>("squalo").velocity.y);
        Assert.Equal(2f, Play.Get<Rigidbody2D>("pipistrello").velocity.y);

        // A hit gives pescePalla the "hit" trigger and an upward speed above 12.5, and gives
        // pescePiccolo gravityScaling 8 with its collider turned off.
        play.Do("hit enemy pescePalla", "hit enemy pescePiccolo");
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "killFish", "killShark", "killUrchins", "killPiranha" }.Select(PlayerPrefs.GetInt));
        Assert.Equal("hit", Play.Get<Animator>("pescePalla").trigger);
        Assert.True(Play.Get<Rigidbody2D>("pescePalla").velocity.y > 12.5f);
        Assert.Equal(8f, Play.Get<Enemy_controller>("pescePiccolo").gravityScaling);
        Assert.False(Play.Get<BoxCollider2D>("pescePiccolo").enabled);
    }

    [Fact]
    public void NoJumpAfterLeavingWindOrAJellyfishBounceUntilTheSailorLands()
    {
        play.StartRun();
        Rigidbody2D body = Play.Sailor.GetComponent<Rigidbody2D>();
        // Space pressed inside the wind, and again just after leaving it, never lifts the vertical
        // speed to 10.
        play.Do("touch wind", "wait 0.5", "key Space", "wait 0.1");
        Assert.True(body.velocity.y < 10);
        play.Do("leave wind", "wait 0.1", "key Space", "wait 0.05");
        Assert.True(body.velocity.y < 10);
        // After a jellyfish bounce, a second Space lowers the vertical speed instead of raising
        // it; landing on ponte1 brings back a jump above 15.
        play.Do("wait 3", "touch medusa", "wait 0.5", "key Space", "wait 0.05");
        float rising = body.velocity.y;
        play.Do("key Space", "wait 0.05");
        Assert.True(body.velocity.y < rising);
        play.Do("wait 0.5", "hit platform ponte1", "key Space", "wait 0.05");
        Assert.True(body.velocity.y > 15);
        // The ponte sound shows only while the sailor is on the platform.
        Assert.Matches("sounds: .*ponte", play.Do("show"));
        Assert.DoesNotMatch("sounds: .*ponte", play.Do("leave platform", "show"));
    }

    [Fact]
    public void ChunksComeFromTheBandOfTheDistanceAndNeverTwiceInARow()
    {
        play.StartRun();
        var loaded = new List<(int chunk, int distance)>();
        while (Play.Player.distance < 160)
        {
            // Every SceneN line printed during a wait is recorded with the distance at that
            // moment.
            foreach (Match scene in Regex.Matches(play.Do("wait 0.1"), @"^Scene(\d+)$", RegexOptions.Multiline))
            {
                loaded.Add((int.Parse(scene.Groups[1].Value), Play.Player.distance));
            }
        }
        Assert.True(loaded.Count > 6);
        // Loads within 1 of the band edges 40 and 150 are skipped, since they may fall on either
        // side; at a distance of 100 the chunk must be 4 to 6.
        foreach (var (chunk, distance) in loaded.Where(l => Math.Abs(l.distance - 40) > 1 && Math.Abs(l.distance - 150) > 1))
        {
            Assert.InRange(chunk, distance < 40 ? 1 : distance < 150 ? 4 : 7, distance < 40 ? 3 : distance < 150 ? 6 : 9);
        }
        // Zip pairs each load with the next one, so two loads in a row can never share a chunk.
        Assert.DoesNotContain(loaded.Zip(loaded.Skip(1)), pair => pair.First.chunk == pair.Second.chunk);
    }

    [Fact]
    public void TheChestCountsDownFromADayAndAClockSetBackRestartsTheDay()
    {
        DateTime now = DateTime.Now;
        // Counts seconds from the year's start as the full earlier months, plus Day whole days,
        // plus the time of day.
        int seconds = Enumerable.Range(1, now.Month - 1).Sum(m => DateTime.DaysInMonth(now.Year, m) * 86400) + now.Day * 86400 + now.Hour * 3600 + now.Minute * 60 + now.Second;
        PlayerPrefs.SetInt("LastRewardTime", seconds - 3725);
        play.Do("wait 0.1", "click rewardButton");
        // A reward taken 3725 s (1h 2m 5s) ago leaves 86400 − 3725 = 82675 s, or 22h 57m 55s; 54 s
        // is allowed for a tick.
        Assert.Matches("^22h 57m 5[45]s$", Play.Text("timerTextUI"));
        Assert.Null(GameObject.Find("rewardContainer"));
        Assert.Null(GameObject.Find("chestReady"));

        // A stored time 5000 s in the future acts as a clock set back: the timer restarts at a
        // full day and LastRewardTime becomes now.
        PlayerPrefs.SetInt("LastRewardTime", seconds + 5000);
        play.Do("load Shop", "wait 0.1");
        Assert.Matches("^23h 59m 5[89]s$", Play.Text("timerTextUI"));
        Assert.InRange(PlayerPrefs.GetInt("LastRewardTime"), seconds, seconds + 1);
    }

    [Fact]
    public void TheEndScreenPaysEachDoneMissionOnceAndResetsOnlyTheirSlots()
    {
        PlayerPrefs.SetInt("killFish", 2);
        play.StartRun();
        play.Do(Enumerable.Repeat("touch pearl", 10).ToArray());
        // The beer kill raises killFish from 2 to 3, and floor off lets the sailor fall, which
        // ends the run in the Achievement scene.
        play.Do("touch beer", "touch enemy pescePiccolo", "wait 2", "floor off", "wait 3");
        int distance = PlayerPrefs.GetInt("distance");
        Assert.True(distance > 0);
        Assert.Equal("Achievement", Play.Scene);
        play.Do("wait 12");
        Assert.Equal("GameOver", Play.Scene);
        // The 10 collected pearls plus 10 and 15 paid for the two done missions, killFish3 and
        // pearl10.
        Assert.Equal(10 + 10 + 15, Play.Info.totalPearl);
        Assert.Equal(new[] { "distance100", "perfectFish3", "chest3" }, Play.Missions.Select(m => m.GetAchievementName()));
        // Only the done slots are reset: distance keeps its value, while killFish and
        // pearlCollected go to 0.
        Assert.Equal(new[] { distance, 0, 0 }, new[] { "distance", "killFish", "pearlCollected" }.Select(PlayerPrefs.GetInt));
    }

    /// <summary>The lines of the characters that the level chunks hold.</summary>
    public static readonly Dictionary<string, string[]> ChunkLines = new Dictionary<string, string[]>
    {
        ["Barca2"] = new[] { "This damn octopus" },
        ["littleBarca"] = new[] { "Ehy, get out of my boat!", "Mmmmmm, there's nothing to fish here" },
        ["RainFish"] = new[] { "Damn, it's a fish rain", "It's pouring fishes, go away sailor!" },
        ["Hackab"] = new[] { "I'm gonna catch you sooner or later Moby Dick!", "I will kill that whale, I swear" }
    };

    [Fact]
    public void EveryCharacterSaysOneOfItsOwnLines()
    {
        play.Do("load Start");
        float x = 4;
        foreach (string character in ChunkLines.Keys)
        {
            GameObject made = new GameObject(character);
            // x starts at 4 and rises by 4 before each use, so the characters stand at 8, 12, 16
            // and 20.
            made.transform.position = new Vector3(x += 4, 0, 0);
            made.AddComponent<Animator>();
            made.AddComponent<Dialogue_controller>().awakeDistance = 3;
        }
        play.Do("wait 0.1", "click closeTutorial", "wait 4");
        foreach (string character in ChunkLines.Keys)
        {
            // Stopping 2.5 short of each character puts the sailor inside its awakeDistance of 3.
            play.RunTo(GameObject.Find(character).transform.position.x - 2.5f);
            Assert.Contains(Play.Text("dialogueMessageText"), ChunkLines[character]);
            // Every character but RainFish also makes the hello sound.
            Assert.Equal(character != "RainFish", play.Do("show").Contains("hello"));
        }
    }
}
