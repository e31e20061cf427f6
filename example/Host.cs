/*
 * Runs the game's scripts from typed commands, one per input line. The constructor resets the
 * engine and makes the objects that outlive scenes. It also hooks scene loading to Scenes.Fill
 * before loading the main menu, so every scene, the first included, gets its objects. Run
 * dispatches each command: wait steps the engine one frame at a time, and after each step Contacts
 * lands the sailor on platforms. Touch, hit and leave make things and send their contact messages
 * by hand, and touched and standingOn carry state between commands so that exits match earlier
 * enters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: it makes the objects that live across scenes,
/// fills each scene as its scene file would (Scenes), runs frames, delivers the contacts of the
/// floor and the things the player touches, and prints the screen as text.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame in seconds; wait turns its seconds into a frame count with it, so "wait 0.5" runs
    /// 30 frames, "wait 0.01" rounds 0.6 up to 1 frame and "wait 0.005" rounds 0.3 down to none.
    /// </summary>
    private const float Frame = 1f / 60f;
    /// <summary>
    /// Things made by touch and hit, keyed by tag, so leave can find the collider to send exits
    /// for; a second thing with the same tag replaces the first, and leave with a tag never made
    /// throws, which Main reports.
    /// </summary>
    private readonly Dictionary<string, GameObject> touched = new Dictionary<string, GameObject>();
    /// <summary>
    /// Platforms the sailor stands on now; a landing contact is sent only when a platform enters
    /// this set and a leaving contact only when it drops out, so each is sent once per landing.
    /// </summary>
    private readonly HashSet<Collider2D> standingOn = new HashSet<Collider2D>();

    /// <summary>The save file lands in the folder dataPath, given as the engine gives it, with no trailing separator.</summary>
    public Host(string dataPath)
    {
        Engine.Reset(dataPath);
        Directory.CreateDirectory(dataPath);
        // Registered before any scene fills, since the chest screen loads PearlText from Resources
        // while it is built.
        Scenes.RegisterAssets();
        new GameObject("GameData").AddComponent<MainMenu_controller>();
        AchievementManager missions = new GameObject("AchievementManager").AddComponent<AchievementManager>();
        foreach (Achievement mission in missions.achievements)
        {
            Resources.Register("Icons/" + mission.GetAchievementName(), Scenes.Blank());
        }
        Scenes.MakeAudioManager();
        // Subscribed before the first LoadScene so MainMenu is filled too; every later load, by
        // command or by the game, fills its scene by name.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Fill(scene.name);
        SceneManager.LoadScene("MainMenu");
    }

    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? args[0] : "save");
        string line;
        // Reads until end of input; a command that throws prints its message and the loop goes on
        // with the next line.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                host.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "' here: " + e.Message);
            }
        }
    }

    public void Run(string line)
    {
        // Empty words are dropped, so extra spaces are harmless, and a blank line gives no words,
        // which FirstOrDefault turns into null.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Looked up anew for each command; outside the run scene it is null, and touch, hit and
        // leave then throw, which Main reports.
        GameObject sailor = GameObject.Find("sailor");
        switch (words.FirstOrDefault())
        {
            case "load":
                SceneManager.LoadScene(words[1]);
                break;
            case "wait":
                for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); i++)
                {
                    Engine.Step(Frame);
                    Contacts();
                }
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Button button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    button.onClick.Invoke();
                }
                break;
            case "touch":
                touched[words[1]] = Thing(words, sailor.transform.position);
                sailor.SendMessage("OnTriggerEnter2D", touched[words[1]].GetComponent<Collider2D>());
                break;
            case "leave":
                // Both exits are sent because the thing may have come from touch or from hit; the
                // entry stays in touched.
                sailor.SendMessage("OnTriggerExit2D", touched[words[1]].GetComponent<Collider2D>());
                sailor.SendMessage("OnCollisionExit2D", new Collision2D(touched[words[1]].GetComponent<Collider2D>(), sailor.transform.position));
                break;
            case "hit":
                // Placed 0.5 below the sailor so its unit box's top is at his feet, like something
                // he lands on; the contact point is his position.
                touched[words[1]] = Thing(words, sailor.transform.position - new Vector3(0, 0.5f, 0));
                sailor.SendMessage("OnCollisionEnter2D", new Collision2D(touched[words[1]].GetComponent<Collider2D>(), sailor.transform.position));
                break;
            case "floor":
                // Any word but "on" switches the floor off; Contacts then skips it, the sailor
                // falls, and the leaving contact is sent.
                GameObject.Find("Floor").GetComponent<BoxCollider2D>().enabled = words[1] == "on";
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("commands: load SCENE, wait SECONDS, key KEY, click NAME, touch TAG [NAME], leave TAG, hit TAG [NAME], floor on|off, show");
                break;
        }
    }

    /// <summary>
    /// A thing at that place with the components the game reads from what it meets; NAME is also
    /// an enemy's enemyName. Its collider is a unit box, so its top is 0.5 above the place.
    /// </summary>
    private static GameObject Thing(string[] words, Vector3 position)
    {
        // Example: "hit enemy Shark" names it Shark, tags it enemy and sets enemyName to Shark;
        // with no third word the tag is also the name.
        GameObject thing = new GameObject(words.Length > 2 ? words[2] : words[1]) { tag = words[1] };
        thing.transform.position = position;
        thing.AddComponent<BoxCollider2D>();
        thing.AddComponent<Rigidbody2D>();
        thing.AddComponent<Animator>().enabled = false;
        thing.AddComponent<_2dxFX_Color>().enabled = false;
        thing.AddComponent<BuffDuration>().buffDuration = 5f;
        Enemy_controller enemy = thing.AddComponent<Enemy_controller>();
        enemy.enemyName = thing.name;
        enemy.components = thing.GetComponentsInChildren<_2dxFX_Color>();
        return thing;
    }

    /// <summary>
    /// Stands the sailor on each enabled platform he comes down on (the floor, the water while he
    /// walks on it) and sends the landing and leaving contacts.
    /// </summary>
    private void Contacts()
    {
        GameObject sailor = GameObject.Find("sailor");
        GameObject floor = GameObject.Find("Floor");
        if (sailor == null || floor == null)
        {
            return;
        }
        // The floor follows the sailor along x, so its 1000-wide box stays under him however far
        // he runs.
        floor.transform.position = new Vector3(sailor.transform.position.x, floor.transform.position.y, 0);
        Rigidbody2D body = sailor.GetComponent<Rigidbody2D>();
        foreach (BoxCollider2D platform in new[] { floor, GameObject.Find("WalkOnWater") }.Select(g => g.GetComponent<BoxCollider2D>()))
        {
            // Top of the box: Floor at y -0.5 with height 1 gives 0; WalkOnWater at -3.5 gives -3.
            float top = platform.transform.position.y + platform.offset.y + platform.bounds.extents.y;
            float feet = sailor.transform.position.y;
            // He came down if his feet are at or below the top now, were at or above it (less
            // 0.01) one frame back by his velocity, and he is not rising. Example: top 0, velocity
            // -6, frame 1/60, feet -0.05; one frame back gives 0.05, so he lands. Standing on the
            // top with velocity 0 keeps passing, and a jump's upward velocity fails it.
            bool cameDown = feet <= top && feet - body.velocity.y * Time.deltaTime >= top - 0.01f && body.velocity.y <= 0;
            if (platform.enabled && sailor.GetComponent<BoxCollider2D>().enabled && cameDown)
            {
                sailor.transform.position = new Vector3(sailor.transform.position.x, top, 0);
                body.velocity.y = 0;
                if (standingOn.Add(platform))
                {
                    sailor.SendMessage("OnCollisionEnter2D", new Collision2D(platform, sailor.transform.position));
                }
            }
            else if (standingOn.Remove(platform))
            {
                // Sent when a platform in standingOn fails the test: it or his collider was
                // disabled, or he moved up or off it.
                sailor.SendMessage("OnCollisionExit2D", new Collision2D(platform, sailor.transform.position));
            }
        }
    }

    /// <summary>
    /// Loaded scenes, time scale, every active object under each Canvas, every other active
    /// top-level object with its position, and the sounds.
    /// </summary>
    private static void Show()
    {
        Console.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        Console.WriteLine("timeScale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        GameObject[] roots = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects()).Where(g => g.activeSelf).ToArray();
        foreach (GameObject canvas in roots.Where(g => g.name == "Canvas"))
        {
            Console.WriteLine("Canvas");
            ShowChildren(canvas.transform, "  ");
        }
        foreach (GameObject thing in roots.Where(g => g.name != "Canvas"))
        {
            Vector3 position = thing.transform.position;
            Console.WriteLine(thing.name + " (" + position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + position.y.ToString("0.0", CultureInfo.InvariantCulture) + ")");
        }
        // Only sources playing now count; a paused listener prints "sound off" in place of the
        // list.
        IEnumerable<string> sounds = GameObject.Find("AudioManager").GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name);
        Console.WriteLine(AudioListener.pause ? "sound off" : "sounds: " + string.Join(", ", sounds));
    }

    /// <summary>
    /// Prints each active child two spaces deeper than its parent, then its own children; an
    /// inactive child is skipped with everything under it. An enabled Text shows its text;
    /// otherwise an enabled Image with a nonzero size shows that size rounded, as "chestReady
    /// 100x100"; otherwise only the name is shown.
    /// </summary>
    private static void ShowChildren(Transform parent, string indent)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Text text = child.GetComponent<Text>();
            Image image = child.GetComponent<Image>();
            Vector2 size = child.GetComponent<RectTransform>().sizeDelta;
            if (text != null && text.enabled)
            {
                Console.WriteLine(indent + child.name + ": " + text.text);
            }
            else if (image != null && image.enabled && (size.x != 0 || size.y != 0))
            {
                Console.WriteLine(indent + child.name + " " + Math.Round(size.x) + "x" + Math.Round(size.y));
            }
            else
            {
                Console.WriteLine(indent + child.name);
            }
            ShowChildren(child, indent + "  ");
        }
    }
}
