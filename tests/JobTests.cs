/*
 * Plays the game's scenes as a player would, through a Play helper that takes text commands such
 * as load, wait, click, key, touch, hit, leave, floor off and show. Each fact first sets Play.Info
 * or PlayerPrefs values, then sends commands and checks displayed texts, saved keys,
 * Time.timeScale, the current scene and the sailor's Rigidbody2D. The waits advance game seconds,
 * so the timings in the asserts are game time. Only the daily chest fact also sleeps on the wall
 * clock, for 2.1 real seconds. Play.Restart is used where a value must survive into a new session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job, played through the example's scenes as a player would.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so each fact starts with its own Play.
    /// </summary>
    private readonly Play play = new Play();

    [Fact]
    public void StartingARunShowsTheSaveFreezesForTheTutorialAndStartsAfterFourSeconds()
    {
        // The start screen should show these values: 12 pearls and a 50 m record. The saved
        // distance of 30 should be set back to 0 when a run begins.
        Play.Info.totalPearl = 12;
        Play.Info.maxDistance = 50;
        PlayerPrefs.SetInt("distance", 30);
        // The regex needs panelEnter followed by exactly one of five voice clips, so any one of
        // them passes.
        Assert.Matches("sounds: panelEnter, (landOh|allHands|weighAnchor|YoOhOh|pirateLaugh)", play.Do("load Start", "wait 0.1", "show"));
        play.Do("wait 5");

        Assert.Equal("12", Play.Text("pearlContainer"));
        Assert.Equal("50 m", Play.Text("maxDistanceText"));
        Assert.Equal(new[] { "distance100", "killFish3", "pearl10" }, Play.Missions.Select(m => m.GetAchievementName()));
        Assert.Equal(0, PlayerPrefs.GetInt("distance"));
        // Five seconds after loading, the tutorial still holds the game: the time scale is 0 and
        // the sailor has not left x 0.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Play.Sailor.transform.position.x);

        // Once the tutorial is closed, the run begins about four seconds later. At 3.9 s no
        // dialogue is shown, after one more second there is, and by then the sailor has passed x
        // 2.
        play.Do("click closeTutorial", "wait 3.9");
        Assert.Null(GameObject.Find("tutorialContainer"));
        Assert.Equal("", Play.Text("dialogueMessageText"));
        play.Do("wait 1");
        Assert.NotEqual("", Play.Text("dialogueMessageText"));
        Assert.True(Play.Sailor.transform.position.x > 2);
    }

    [Fact]
    public void TheSailorRunsFasterJumpsTwiceBouncesAndDrownsInTheSea()
    {
        Play.Info.maxDistance = 20;
        play.StartRun();
        Rigidbody2D body = Play.Sailor.GetComponent<Rigidbody2D>();
        // The starting run speed is 4, compared to two decimal places.
        Assert.Equal(4f, body.velocity.x, 2);
        // With a record of 20 m, passing 21 m must show New Record!.
        play.RunTo(21);
        Assert.Equal("New Record!", Play.Text("messageDistance"));
        Assert.Equal(Play.Player.distance + " m", Play.Text("distanceText"));

        // First a jump, then a double jump. The key gives over 8 upward speed, the JumpButton
        // click 0.2 s later lifts it past 10, and a third press adds nothing, so the speed only
        // falls.
        play.Do("key Space", "wait 0.1");
        Assert.True(body.velocity.y > 8);
        play.Do("wait 0.2", "click JumpButton", "wait 0.05");
        float second = body.velocity.y;
        Assert.True(second > 10);
        play.Do("key Space", "wait 0.05");
        Assert.True(body.velocity.y < second);
        // Two seconds later he is back on the floor at y 0, and a new jump works again.
        play.Do("wait 2");
        Assert.Equal(0, Play.Sailor.transform.position.y);
        play.Do("key Space", "wait 0.1");
        Assert.True(body.velocity.y > 10);
        play.Do("wait 2");

        // Wind lifts him above y 1. Bounces off the gabbiano and the medusa must give speeds over
        // 15 and over 25, and the gabbiano becomes a gravity subject.
        play.Do("touch wind", "wait 1");
        Assert.True(Play.Sailor.transform.position.y > 1);
        play.Do("leave wind", "wait 3");
        play.Do("key Space", "wait 0.5", "touch gabbiano");
        Assert.True(body.velocity.y > 15);
        Assert.True(Play.Get<Enemy_controller>("gabbiano").gravitySubject);
        play.Do("wait 3", "touch medusa");
        Assert.True(body.velocity.y > 25);

        // At 100 m the banner shows the distance between dashes, and the speed has grown from 4 to
        // between 4.3 and 4.4.
        play.RunTo(100);
        Assert.Equal("-  100 m  -", Play.Text("messageDistance"));
        Assert.InRange(body.velocity.x, 4.3f, 4.4f);
        // With the floor removed he falls into the sea, and the run ends in the Achievement scene.
        play.Do("wait 3", "floor off", "wait 3");
        Assert.Equal("Achievement", Play.Scene);
    }

    [Fact]
    public void PickUpsCountShowTheirTextAndPowerUpsEndAfterTheirDuration()
    {
        play.StartRun();
        play.Do("touch pearl");
        Assert.Equal("1", Play.Text("pearlContainer"));
        play.Do("touch pearlChest");
        // The count reads 1 plus whatever the chest gave. For example, a shown 7 means the chest
        // gave 6, which must be between 4 and 8.
        int chest = int.Parse(Play.Text("pearlContainer")) - 1;
        Assert.InRange(chest, 4, 8);
        Assert.True(Play.Get<Animator>("pearlChest").enabled);

        // One second after the beer, the upper power-up bar must be between 150 and 170 wide.
        Assert.Contains("text: INVINCIBLE", play.Do("touch beer", "wait 1", "show"));
        Assert.InRange(Play.Get<Image>("barraPowerUpSopra").rectTransform.sizeDelta.x, 150, 170);
        string shown = play.Do("touch walkOnWater", "touch lessGravity", "show");
        Assert.Contains("text: WATER WALKER", shown);
        Assert.Contains("text: LEVITATE", shown);
        Assert.True(Play.Player.invincible && Play.Player.walkOnWater && Play.Player.LessGravity);
        Assert.True(Play.Get<BoxCollider2D>("WalkOnWater").enabled);
        // Each kind of power-up saves a collected count, and each count is 1 here.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "beerCollected", "bootsCollected", "levitateCollected" }.Select(PlayerPrefs.GetInt));

        // The last two power-ups were taken 5.1 s earlier. By now all three have ended, the
        // WalkOnWater collider is off and the lower bar is gone.
        play.Do("wait 5.1");
        Assert.False(Play.Player.invincible || Play.Player.walkOnWater || Play.Player.LessGravity);
        Assert.False(Play.Get<BoxCollider2D>("WalkOnWater").enabled);
        Assert.Null(GameObject.Find("barraPowerUpSotto"));

        // A second beer 3 s after the first extends the effect. At 5.5 s after the first he is
        // still invincible and carries one BeerParticleRun clone, not two. At 8.1 s, which is 5.1
        // s after the second beer, the effect and the particle are gone.
        play.Do("touch beer", "wait 3", "touch beer", "wait 2.5");
        Assert.True(Play.Player.invincible);
        Assert.Single(Play.Sailor.GetComponentsInChildren<Transform>(), t => t.name == "BeerParticleRun(Clone)");
        play.Do("wait 2.6");
        Assert.False(Play.Player.invincible);
        Assert.DoesNotContain(Play.Sailor.GetComponentsInChildren<Transform>(), t => t.name == "BeerParticleRun(Clone)");
    }

    [Fact]
    public void EnemiesKillTheSailorUnlessHeIsInvincibleAndNearMissesAreCounted()
    {
        play.StartRun();
        // A near miss with the tuna counts once under perfectTonno and once in the NumberPerfect
        // total. The last Text on the Canvas must show one of four praise words.
        play.Do("touch enemyClose tonno", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("perfectTonno"));
        Assert.Equal(1, PlayerPrefs.GetInt("NumberPerfect"));
        Assert.Contains(GameObject.Find("Canvas").GetComponentsInChildren<Text>().Last().text, new[] { "GOOD!", "PERFECT!", "CLEAN!", "CLOSE!" });

        // While the beer lasts, a touched shark and an urchin that hits him both die instead of
        // him. Their kill counts rise and the urchin's color effect turns on.
        play.Do("touch beer", "touch enemy squalo", "hit enemy riccio", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("killShark"));
        Assert.Equal(1, PlayerPrefs.GetInt("killUrchins"));
        Assert.True(Play.Get<Enemy_controller>("squalo").dead && Play.Get<Enemy_controller>("riccio").dead);
        Assert.True(Play.Get<_2dxFX_Color>("riccio").enabled);

        // After 5 s the beer has run out, so the piranha kills him: speed 0, collider off, and
        // GameOver a second later. The piranha is not counted as killed.
        play.Do("wait 5", "touch enemy piranha", "wait 0.5");
        Assert.Equal(0, Play.Player.maxSpeed);
        Assert.False(Play.Sailor.GetComponent<BoxCollider2D>().enabled);
        play.Do("wait 1");
        Assert.Equal("GameOver", Play.Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("killPiranha"));
    }

    [Fact]
    public void MissionsReachedDuringARunAreMarkedDoneAndShownOneAfterAnother()
    {
        // killFish starts at 2, so one kill reaches the KILL 3 FISH mission. Ten pearls reach
        // pearl10, and both missions are saved as done.
        PlayerPrefs.SetInt("killFish", 2);
        play.StartRun();
        play.Do(Enumerable.Repeat("touch pearl", 10).ToArray());
        play.Do("touch beer", "touch enemy pescePiccolo", "wait 0.1");
        Assert.Equal("done", PlayerPrefs.GetString("pearl10"));
        Assert.Equal("done", PlayerPrefs.GetString("killFish3"));
        Assert.Equal("done", Play.Missions[1].GetStatus());
        // Finished missions are announced one at a time: the pearl banner first with its reward of
        // 10, gone after 2.6 s, then the fish banner 0.5 s later.
        Assert.Equal("COLLECT 10 PEARLS IN ONE RUN", Play.Text("achievementCompleted"));
        Assert.Equal("10", Play.Text("achievementCompletedReward"));
        play.Do("wait 2.6");
        Assert.Null(GameObject.Find("achievementCompletedContainer"));
        play.Do("wait 0.5");
        Assert.Equal("KILL 3 FISH", Play.Text("achievementCompleted"));
    }

    [Fact]
    public void LevelChunksLoadEndToEndAndPassedOnesAreUnloaded()
    {
        play.StartRun();
        // At the start there are two scenes, the main scene and one chunk.
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
        play.RunTo(65);
        // Index 0 is skipped, so only chunk scenes are read. At 65 m their roots sit at x 40 and
        // 60, 20 apart, and no earlier chunk is still loaded.
        var chunks = Enumerable.Range(1, UnityEngine.SceneManagement.SceneManager.sceneCount - 1)
            .Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects()[0].transform.position.x).ToArray();
        Assert.Equal(new[] { 40f, 60f }, chunks);
        // The camera stays 2 units ahead of the sailor, compared to zero decimal places.
        Assert.Equal(Play.Sailor.transform.position.x + 2, GameObject.Find("Main Camera").transform.position.x, 0);
    }

    [Fact]
    public void RainStartsAtARainCreatorWithLightningStopsAndComesBackByItself()
    {
        play.StartRun();
        // A rain creator starts the rain and a lightning clone. After 8 s the rain has stopped and
        // seagulls sound again.
        play.Do("touch rainCreator", "wait 0.1");
        Assert.True(Play.Get<ParticleSystem>("RainParticle").isEmitting);
        Assert.Contains("rain", play.Do("show"));
        Assert.NotNull(GameObject.Find("Fulmine(Clone)"));
        play.Do("wait 8");
        Assert.False(Play.Get<ParticleSystem>("RainParticle").isEmitting);
        Assert.Contains("sounds: seagulls", play.Do("show"));
        // The rain must come back without help within 60 game seconds, checked each second.
        for (int i = 0; i < 60 && !Play.Get<ParticleSystem>("RainParticle").isEmitting; i++)
        {
            play.Do("wait 1");
        }
        Assert.True(Play.Get<ParticleSystem>("RainParticle").isEmitting);
    }

    [Fact]
    public void PauseFreezesTimeShowsTheMissionsAndLeavesForTheShopOrTheMenu()
    {
        play.StartRun();
        // The pause menu reads this saved 25 against the 100 m mission. It shows 25-100, and the
        // bar, a quarter of the way, is 50 wide and 12 high.
        PlayerPrefs.SetInt("distance", 25);
        string paused = play.Do("click pauseButton", "show");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("mission0Name: RUN 100 M IN ONE RUN", paused);
        Assert.Contains("mission0Progress: 25-100", paused);
        Assert.Contains("mission0Bar 50x12", paused);
        // The jump button is not shown while paused.
        Assert.DoesNotContain("JumpButton", paused);
        play.Do("click pauseButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenuContiner"));

        // Turning music off pauses the AudioListener. After Restart, Play.Info.audio is still
        // false, so the setting is saved.
        play.Do("click musicButton");
        Assert.True(AudioListener.pause);
        Assert.Contains("sound off", play.Do("show"));
        // Going to the shop from the pause menu sets the time scale back to 1.
        play.Do("click pauseButton", "click shop");
        Assert.Equal("Shop", Play.Scene);
        Assert.Equal(1, Time.timeScale);
        play.Do("load Start", "wait 0.1", "click pauseButton", "click menu");
        Assert.Equal("MainMenu", Play.Scene);

        play.Restart();
        Assert.False(Play.Info.audio);
    }

    [Fact]
    public void TheEndOfARunIsSavedAndReadAgainAtTheNextStart()
    {
        play.StartRun();
        // Three pearls and a fall end the run in GameOver and write playerinfo.dat in the data
        // folder.
        play.Do("touch pearl", "touch pearl", "touch pearl", "floor off", "wait 3");
        Assert.Equal("GameOver", Play.Scene);
        Assert.True(File.Exists(Path.Combine(play.folder, "playerinfo.dat")));

        // After Restart the totals are read back, and the start screen shows the 3 pearls.
        play.Restart();
        Assert.Equal(3, Play.Info.totalPearl);
        Assert.Equal(3, Play.Info.sessionPearl);
        Assert.True(Play.Info.currentDistance > 0);
        play.Do("load Start", "wait 0.1");
        Assert.Equal("3", Play.Text("pearlContainer"));
    }

    [Fact]
    public void TheEndScreenPaysADoneMissionCountingUpThenSwapsItAndGoesToGameOver()
    {
        play.StartRun();
        play.Do(Enumerable.Repeat("touch pearl", 10).ToArray());
        // Ten pearls finish the pearl mission, and 2.5 s after the fall the end screen shows it
        // with the run's 10 pearls.
        play.Do("floor off", "wait 2.5");
        Assert.Equal("Achievement", Play.Scene);
        Assert.Equal("COLLECT 10 PEARLS IN ONE RUN", Play.Text("mission2Name"));
        Assert.Equal("10", Play.Text("pearlText"));
        // The reward of 10 is already in totalPearl at 20, while the text counts up: between 11
        // and 19 after 1.5 s, and 20 one second later.
        play.Do("wait 1.5");
        Assert.Equal(20, Play.Info.totalPearl);
        Assert.InRange(int.Parse(Play.Text("pearlText")), 11, 19);
        play.Do("wait 1");
        Assert.Equal("20", Play.Text("pearlText"));
        // The paid mission is then replaced by OPEN 3 PEARL CHESTS at 0-3, and GameOver follows
        // 1.5 s later.
        play.Do("wait 1.5");
        Assert.Equal("OPEN 3 PEARL CHESTS", Play.Text("mission2Name"));
        Assert.Equal("0-3", Play.Text("mission2Progress"));
        play.Do("wait 1.5");
        Assert.Equal("GameOver", Play.Scene);
    }

    [Fact]
    public void TheDailyChestGivesPearlsOnceThenCountsDownUntilDue()
    {
        // Clicking the chest and then rewardButton opens the reward container. The next chest
        // click claims 20 to 29 pearls and stores LastRewardTime.
        play.Do("wait 0.1", "click chest", "click rewardButton");
        Assert.NotNull(GameObject.Find("rewardContainer"));
        play.Do("click chest");
        int claimed = PlayerPrefs.GetInt("LastRewardTime");
        Assert.InRange(Play.Info.totalPearl, 20, 29);
        Assert.Equal(Play.Info.totalPearl.ToString(), Play.Text("pearls"));
        play.Do("wait 1.5");
        Assert.Null(GameObject.Find("rewardContainer"));
        Assert.Equal("NEXT TREASURE IN:", Play.Text("displayText"));
        // The countdown starts from 24 hours less the few seconds that have passed, so it shows
        // 23h 59m and 56 to 59 seconds.
        Assert.Matches("^23h 59m 5[6-9]s$", Play.Text("timerTextUI"));

        // Within the day, rewardButton opens nothing. After Restart the claim time and pearls are
        // unchanged, and the timer may show a few seconds less.
        play.Do("click rewardButton", "wait 1");
        Assert.Null(GameObject.Find("rewardContainer"));
        int pearls = Play.Info.totalPearl;
        play.Restart();
        Assert.Equal(pearls, Play.Info.totalPearl);
        play.Do("wait 0.1", "click rewardButton", "click chest");
        Assert.Equal(claimed, PlayerPrefs.GetInt("LastRewardTime"));
        Assert.Matches("^23h 59m 5[0-9]s$", Play.Text("timerTextUI"));
        Assert.Equal(pearls, Play.Info.totalPearl);

        // The shop's resetTime brings the countdown to 0 or 1 seconds. After 2.1 real seconds, the
        // next claim adds another 20 to 29 pearls, shown under pearlsMain.
        play.Do("load Shop", "wait 0.1", "click resetTime", "wait 1");
        Assert.Matches("^0h 0m [01]s$", Play.Text("timerTextUI"));
        Thread.Sleep(2100);
        play.Do("wait 1", "click rewardButton", "click chest");
        Assert.Equal(Play.Info.totalPearl.ToString(), Play.Text("pearlsMain"));
        Assert.InRange(Play.Info.totalPearl - pearls, 20, 29);
    }

    [Fact]
    public void CloudsDriftLeftAndWrapAheadOfTheSailor()
    {
        // A cloud starts left of x 10. After the sailor passes 6 beyond it, the cloud must appear
        // again 15 to 25 ahead of him, at a height of 3 to 5.
        play.Do("load Start", "wait 2");
        Assert.True(play.Shown("cloud").x < 10);
        play.Do("click closeTutorial", "wait 4");
        play.RunTo(play.Shown("cloud").x + 6);
        play.Do("wait 0.1");
        Vector2 cloud = play.Shown("cloud");
        Assert.InRange(cloud.x - play.Shown("sailor").x, 15, 25);
        Assert.InRange(cloud.y, 3, 5);
    }

    [Fact]
    public void ACharacterSaysOneLineAsTheSailorNears()
    {
        // Between 31 and 33 m a character says one of its three lines, which was not shown at 31
        // m, and the Barca animator gets the jump trigger.
        play.StartRun();
        play.RunTo(31);
        string before = Play.Text("dialogueMessageText");
        play.RunTo(33);
        string[] lines = { "Oh, nice to see ya there sailor!", "It's a good day to go fishing some cods!", "Today the sun is shining, guess i'll take a break" };
        Assert.Contains(Play.Text("dialogueMessageText"), lines);
        Assert.DoesNotContain(before, lines);
        Assert.Equal("jump", Play.Get<Animator>("Barca").trigger);

        // Every 0.1 s up to 160 m the dialogue text is collected. At least two characters of
        // RuleTests.ChunkLines must have had a line heard.
        var heard = new HashSet<string>();
        while (Play.Player.distance < 160)
        {
            play.Do("wait 0.1");
            heard.Add(Play.Text("dialogueMessageText"));
        }
        Assert.True(RuleTests.ChunkLines.Count(character => character.Value.Any(heard.Contains)) >= 2);
    }
}
