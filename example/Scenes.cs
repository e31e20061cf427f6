/*
 * Builds the objects each scene needs in code, with their scripts' fields wired, whenever Host
 * reports a scene loaded. Fill picks the builder by scene name: the chest screen for MainMenu and
 * Shop, the run for Start, the end screen for Achievement and a chunk root for names starting with
 * Scene. RegisterAssets and MakeAudioManager run once before the first scene, and the chest screen
 * loads the PearlText registered there. Make, Ui and Button are shared builders, and MissionRows
 * makes the three rows that the pause menu and end screen both take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes each scene's objects, as the scene files would, with the field values their scripts need;
/// the speeds, sizes and chunk bands are this host's own plain choice. Art and sound are blank
/// placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One Sound is made per name, with a clip of the same name lasting 1 second, so an unlooped
    /// sound counts as playing for one unscaled second after Play.
    /// </summary>
    private static readonly string[] SoundNames =
    {
        "panelEnter", "panelExit", "rain", "seagulls", "thunder", "hello", "trumpet", "doblon", "chestDaily",
        "landOh", "allHands", "weighAnchor", "YoOhOh", "pirateLaugh", "jump", "caduta", "ponte", "death", "hit",
        "boing", "powerUp", "pearl"
    };
    /// <summary>
    /// These loop, so they count as playing until stopped.
    /// </summary>
    private static readonly string[] LoopingSounds = { "rain", "seagulls", "ponte" };
    /// <summary>
    /// Chunk scenes that carry a character, and which one; any other Scene name gets only its root.
    /// </summary>
    private static readonly Dictionary<string, string> ChunkCharacters = new Dictionary<string, string>
    {
        ["Scene1"] = "Barca2", ["Scene2"] = "littleBarca", ["Scene4"] = "RainFish", ["Scene5"] = "Hackab"
    };

    public static Sprite Blank() => new Sprite { rect = new Rect(0, 0, 140, 140) };

    public static void RegisterAssets()
    {
        // The +1 text the chest screen loads as PearlAmountText; each effect below gets an
        // Animator.
        GameObject pearlText = Make("PearlText");
        Ui<Text>("text", pearlText.transform).text = "+1";
        Resources.Register("ParticlePrefab/PearlText", pearlText);
        foreach (string name in new[] { "PearlRing", "PearlRingMedio", "PearlParticle", "BeerParticle", "BeerParticleRun", "Fulmine" })
        {
            GameObject effect = Make(name);
            effect.AddComponent<Animator>();
            Resources.Register("ParticlePrefab/" + name, effect);
        }
    }

    /// <summary>The sounds are set before the manager wakes, as a scene's saved fields are.</summary>
    public static void MakeAudioManager()
    {
        GameObject audio = new GameObject("AudioManager");
        // Made inactive so Awake waits; activating it at the end runs Awake with sounds already
        // set, which makes one AudioSource per sound.
        audio.SetActive(false);
        audio.AddComponent<AudioManager>().sounds = SoundNames.Select(name => new Sound
        {
            name = name,
            clip = new AudioClip { name = name, length = 1f },
            loop = LoopingSounds.Contains(name)
        }).ToArray();
        audio.SetActive(true);
    }

    public static void Fill(string scene)
    {
        // Named scenes are tested first; "Start" does not begin with "Scene", and a name matching
        // no branch gets no objects.
        if (scene == "MainMenu" || scene == "Shop")
        {
            FillChest(scene == "Shop");
        }
        else if (scene == "Start")
        {
            FillRun();
        }
        else if (scene == "Achievement")
        {
            AchievementGameOver end = Make("Canvas").AddComponent<AchievementGameOver>();
            (end.missionIcons, end.missionName, end.missionReward, end.missionPercentageCompleted, end.missionBars, end.missionCompleted, end.missionAnimator) = MissionRows(end.transform);
            end.pearlText = Ui<Text>("pearlText", end.transform);
        }
        else if (scene.StartsWith("Scene"))
        {
            GameObject root = Make("Root");
            // Each chunk is 20 long; its character sits 10 in at local height -8.175, so under a
            // root at height 8.175, as the Start scene's is, it stands at 0, the floor's top.
            root.AddComponent<Root_controller>().lenght = 20;
            if (ChunkCharacters.TryGetValue(scene, out string character))
            {
                Character(character, root.transform, 10, -8.175f);
            }
        }
    }

    private static void FillChest(bool shop)
    {
        DailyReward reward = Make("Canvas").AddComponent<DailyReward>();
        Transform ui = reward.transform;
        reward.pearls = Ui<Text>("pearls", ui);
        reward.pearlsMain = shop ? Ui<Text>("pearlsMain", ui) : null;
        reward.rewardButton = Button("rewardButton", ui, reward.GetReward);
        // Both chest images are 100 by 100 and start hidden; Show prints their size only once they
        // are active.
        reward.chestReady = Ui<Image>("chestReady", ui, 100, 100);
        reward.chestSfondo = Ui<Image>("chestSfondo", ui, 100, 100);
        reward.chestReady.gameObject.SetActive(false);
        reward.chestSfondo.gameObject.SetActive(false);
        reward.displayText = Ui<Text>("displayText", ui);
        reward.displayText.text = "NEXT TREASURE IN:";
        reward.timerTextUI = Ui<Text>("timerTextUI", ui);
        Button("resetTime", ui, reward.ResetTime);
        // Starts hidden and holds the chest button and its ring, whose Animator is off.
        reward.rewardContainer = Make("rewardContainer", ui);
        reward.rewardContainer.SetActive(false);
        reward.chest = Button("chest", reward.rewardContainer.transform, reward.ClickOnChest);
        reward.ring = Ui<Image>("ring", reward.rewardContainer.transform);
        reward.ring.GetComponent<Animator>().enabled = false;
        // Needs RegisterAssets to have run, as Host's constructor ensures before any scene loads.
        reward.PearlAmountText = (GameObject)Resources.Load("ParticlePrefab/PearlText");
    }

    private static void FillRun()
    {
        Transform ui = Make("Canvas").transform;
        GameObject sailor = Make("sailor");
        Camera_controller camera = Make("Main Camera", null, 2, 0).AddComponent<Camera_controller>();

        Player_controller player = Player(sailor, camera);
        player.distanceText = Ui<Text>("distanceText", ui);
        player.maxDistanceText = Ui<Text>("maxDistanceText", ui);
        player.pearlContainer = Ui<Text>("pearlContainer", ui);
        player.messageDistance = Ui<Text>("messageDistance", ui);
        player.dialogueMessage = Ui<Text>("dialogueMessageText", ui);
        // One flashing image is shared by player and camera.
        player.flashingScreen = camera.flashingScreen = Ui<Image>("flashingScreen", ui);
        // The power-up bar is 200 by 20, with the top bar and icon as its children.
        player.barraPowerUpSottoImage = Ui<Image>("barraPowerUpSotto", ui, 200, 20);
        player.barraPowerUpSotto = player.barraPowerUpSottoImage.gameObject;
        player.barraPowerUpSopra = Ui<Image>("barraPowerUpSopra", player.barraPowerUpSotto.transform);
        player.immaginePowerUp = Ui<Image>("immaginePowerUp", player.barraPowerUpSotto.transform);
        player.immaginePowerUp.sprite = Blank();
        player.immaginiPowerUp = new[] { Blank(), Blank(), Blank() };
        player.achievementCompletedContainer = Ui<Image>("achievementCompletedContainer", ui).gameObject;
        player.achievementCompletedContainer.SetActive(false);
        player.achievementCompleted = Ui<Text>("achievementCompleted", player.achievementCompletedContainer.transform);
        player.achievementCompletedReward = Ui<Text>("achievementCompletedReward", player.achievementCompletedContainer.transform);
        player.achievementCompletedIcon = Ui<Image>("achievementCompletedIcon", player.achievementCompletedContainer.transform);

        // Six bands of three consecutive chunk numbers cover 1 to 18, and maxSceneNumber is set to
        // the last band's end.
        camera.sailor = sailor;
        (camera.initialSceneStart, camera.initialSceneEnd) = (1, 3);
        (camera.scene35_40Start, camera.scene35_40End) = (4, 6);
        (camera.scene40_45Start, camera.scene40_45End) = (7, 9);
        (camera.scene45_50Start, camera.scene45_50End) = (10, 12);
        (camera.scene50_55Start, camera.scene50_55End) = (13, 15);
        (camera.scene55_60Start, camera.scene55_60End) = (16, 18);
        camera.maxSceneNumber = 18;
        // Clicking these calls the player's and camera's methods directly.
        camera.JumpButton = Button("JumpButton", ui, player.Jump);
        camera.pauseButton = Button("pauseButton", ui, camera.pauseGame);
        camera.musicButton = Button("musicButton", ui, camera.AudioChange);
        camera.resumeImage = camera.musicButtonOff = Blank();
        camera.RainParticle = Make("RainParticle").AddComponent<ParticleSystem>();
        camera.RainEffect = Ui<Image>("RainEffect", ui);
        camera.PauseMenuContiner = Make("PauseMenuContiner", ui);
        camera.PauseMenuContiner.SetActive(false);
        Button("shop", camera.PauseMenuContiner.transform, camera.GoToShop);
        Button("menu", camera.PauseMenuContiner.transform, camera.GoToMainMenu);
        (camera.missionIcons, camera.missionName, camera.missionReward, camera.missionPercentageCompleted, camera.missionBars, camera.missionCompleted, _) = MissionRows(camera.PauseMenuContiner.transform);
        // One tutorial container, hidden at start, is shared by player and camera; its close
        // button calls CloseTutorial.
        player.tutorialContainer = camera.tutorialContainer = Make("tutorialContainer", ui);
        camera.tutorialContainer.SetActive(false);
        Button("closeTutorial", camera.tutorialContainer.transform, camera.CloseTutorial);

        // The run's first root, 20 long like each chunk's, sits at height 8.175.
        Make("Root", null, 0, 8.175f).AddComponent<Root_controller>().lenght = 20;
        // Floor's top is at 0 and WalkOnWater's at -3, y plus half of height 1; WalkOnWater starts
        // off, so Contacts lands the sailor on it only once something enables it.
        Platform("Floor", -0.5f).enabled = true;
        Platform("WalkOnWater", -3.5f).enabled = false;
        // The cloud starts at (10, 4), inside its height range of 3 to 5.
        Cloud_movement cloud = Make("cloud", null, 10, 4).AddComponent<Cloud_movement>();
        (cloud.minHeight, cloud.maxHeight) = (3, 5);
        Character("Barca", null, 40, 0);
    }

    /// <summary>A character that says its line as the sailor comes within 8 before it.</summary>
    private static void Character(string name, Transform parent, float x, float y)
    {
        GameObject character = Make(name, parent, x, y);
        character.AddComponent<Animator>();
        character.AddComponent<Dialogue_controller>().awakeDistance = 8;
    }

    private static Player_controller Player(GameObject sailor, Camera_controller camera)
    {
        // Gravity scale 4.1 and mass 0.75; an impulse through AddForce changes velocity by force
        // over mass, so an impulse of 1.5 adds 2 units/s.
        Rigidbody2D body = sailor.AddComponent<Rigidbody2D>();
        body.gravityScale = 4.1f;
        body.mass = 0.75f;
        sailor.AddComponent<BoxCollider2D>();
        sailor.AddComponent<SpriteRenderer>();
        sailor.AddComponent<_2dxFX_BurningFX>().enabled = false;
        sailor.AddComponent<_2dxFX_4Gradients>().enabled = false;
        sailor.AddComponent<_2dxFX_ColorRGB>().enabled = false;
        Animator animator = sailor.AddComponent<Animator>();
        Player_controller player = sailor.AddComponent<Player_controller>();
        player.animator = animator;
        player.sailorRigidbody = body;
        player.cameraScript = camera;
        player.jumpForce = 15f;
        player.maxJumpCount = 2;
        player.startSpeed = 4f;
        player.fumoCaduta = Make("fumoCaduta", sailor.transform).AddComponent<ParticleSystem>();
        player.spruzzo = Make("spruzzo", sailor.transform).AddComponent<ParticleSystem>();
        return player;
    }

    private static BoxCollider2D Platform(string name, float y)
    {
        // Tagged platform, with a box 1000 wide and 1 high centred at (0, y).
        GameObject platform = Make(name, null, 0, y);
        platform.tag = "platform";
        BoxCollider2D collider = platform.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(1000, 1);
        return collider;
    }

    /// <summary>The three mission rows of the pause menu and the end screen.</summary>
    private static (Image[], Text[], Text[], Text[], Image[], Image[], Animator[]) MissionRows(Transform parent)
    {
        // Rows are named mission0 to mission2, each with a disabled Animator; Each gives every row
        // one child named by row and suffix, such as mission1Bar, and only the Completed images
        // get a size, 20 by 20.
        Transform[] rows = Enumerable.Range(0, 3).Select(i => Make("mission" + i, parent).transform).ToArray();
        foreach (Transform row in rows)
        {
            row.gameObject.AddComponent<Animator>().enabled = false;
        }
        T[] Each<T>(string name, float width = 0, float height = 0) where T : Component, new()
        {
            return rows.Select(row => Ui<T>(row.name + name, row, width, height)).ToArray();
        }
        // The tuple's order is the order Fill and FillRun deconstruct into their fields, so both
        // must change together.
        return (Each<Image>("Icon"), Each<Text>("Name"), Each<Text>("Reward"), Each<Text>("Progress"), Each<Image>("Bar"),
            Each<Image>("Completed", 20, 20), rows.Select(row => row.GetComponent<Animator>()).ToArray());
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject made = new GameObject(name);
        // With no parent the object is top-level, so its local position is its place in the scene.
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    /// <summary>A UI element with its Animator, as the game's texts and images have.</summary>
    private static T Ui<T>(string name, Transform parent, float width = 0, float height = 0) where T : Component, new()
    {
        GameObject made = Make(name, parent);
        // Every UI element gets an Animator; width and height default to 0, and Show prints a
        // 0-by-0 Image by name alone.
        made.AddComponent<Animator>();
        ((RectTransform)made.transform).sizeDelta = new Vector2(width, height);
        return made.AddComponent<T>();
    }

    private static Button Button(string name, Transform parent, Action onClick)
    {
        // A button is an Image element with a Button added, and its click calls onClick.
        Button button = Ui<Image>(name, parent).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
