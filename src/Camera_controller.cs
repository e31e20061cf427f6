/*
 * Runs the level from the camera: it follows the sailor on x, streams level chunks as additively
 * loaded scenes named "Scene" plus a number, and runs a random rain cycle. Start picks the first
 * chunk and begins loading it after the start "Root". Each time the sailor passes the current
 * chunk, Update picks the next number from a band chosen by the sailor's distance, unloads the old
 * chunk, promotes the preloaded one and starts loading another, keeping one chunk ahead. It also
 * toggles pause and audio, fills the pause panel with the three current missions, and on death
 * saves gameInfo before loading the Achievement or GameOver scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Camera_controller : MonoBehaviour
{
    public GameObject audioManagerPrefab;
    private AudioManager audioManager;

    public GameObject sailor;
    public Player_controller sailorScript;
    public Transform currentSceneRoot;
    /// <summary>
    /// Root of the chunk loaded ahead. LoadNextRandomScene sets it when loading finishes, and
    /// Update clears it when the chunk becomes current, so it is null while a load is in progress.
    /// </summary>
    private Transform nextSceneRoot;

    private float actualSailorPosition;
    /// <summary>
    /// Number of the chunk most recently chosen. Update keeps re-rolling while a new pick equals
    /// it.
    /// </summary>
    private int lastScenePlayed;
    private string scene = "Scene";
    private int randomNumber;
    //intervallo scene normali
    public int initialSceneStart;
    public int initialSceneEnd;
    //intervalli scene 
    public int scene35_40Start;
    public int scene35_40End;
    public int scene40_45Start;
    public int scene40_45End;
    public int scene45_50Start;
    public int scene45_50End;
    public int scene50_55Start;
    public int scene50_55End;
    public int scene55_60Start;
    public int scene55_60End;

    /// <summary>
    /// When non-zero, Start loads this scene number first instead of a random one; later chunks are
    /// still random.
    /// </summary>
    public int sceneToTest;
    public int maxSceneNumber;

    public bool pause = false;
    /// <summary>
    /// Guard used only inside pauseGame so that one call toggles just once; it is set back to false
    /// at the end of every call.
    /// </summary>
    private bool appenaPaused = false;
    public GameObject PauseMenuContiner;
    public Button JumpButton;
    public Sprite resumeImage;
    public Button pauseButton;
    public ParticleSystem RainParticle;
    public Image RainEffect;
    /// <summary>
    /// Rain lasts a random time between this value and two seconds less.
    /// </summary>
    float maxRainTimer = 8f;
    public Button musicButton;
    public Sprite musicButtonOff;
    bool audioChanged = false;

    public SuperSailorRunDatabase gameInfo;

    public Image flashingScreen;
    public GameObject tutorialContainer;

    public AchievementManager achievementManager;
    // UI score mission
    public Image[] missionIcons;
    public Text[] missionName;
    public Text[] missionReward;
    public Text[] missionPercentageCompleted;
    public Image[] missionBars;
    public Image[] missionCompleted;

    // Use this for initialization
    private void Start()
    {
        // Shared objects are looked up by name, so objects named "AchievementManager", "GameData"
        // and "Root" must exist in a loaded scene when Start runs.
        achievementManager = GameObject.Find("AchievementManager").GetComponent<AchievementManager>();
        gameInfo = GameObject.Find("GameData").GetComponent<MainMenu_controller>().gameInfo;

        audioManager = FindObjectOfType<AudioManager>();
        // if there is not an audio manager in the scene
        if (audioManager == null)
        {
            //spawn new audiomanager
            GameObject audio = Instantiate(audioManagerPrefab, transform.position, Quaternion.identity, transform);
            // reference
            audioManager = audio.GetComponent<AudioManager>();
        }

        audioManager.Play("panelEnter");


        // The rain overlay starts fully transparent and disabled; StartRain enables it and its
        // Animator fades it in.
        RainEffect.color = new Color32(61, 69, 84, 0);
        RainParticle.Stop();
        RainEffect.enabled = false;
        sailorScript = sailor.GetComponent<Player_controller>();

        // Float Random.Range includes both ends, so rounding up a value from start - 0.9 to end
        // gives every integer from start to end. For example, start 1 and end 5 give 0.1 to 5,
        // which round up to 1 through 5.
        if (sceneToTest == 0)
            randomNumber = Mathf.CeilToInt(Random.Range(initialSceneStart - 0.9f, initialSceneEnd));
        else if (sceneToTest != 0)
            randomNumber = sceneToTest;



        lastScenePlayed = randomNumber;
        currentSceneRoot = GameObject.Find("Root").transform;
        // No load has started yet, so the first chunk is loaded here and LoadNextRandomScene
        // places it right after the start Root.
        if (nextSceneRoot == null)
        {
            StartCoroutine(LoadNextRandomScene(scene + randomNumber));
        }
        //change sprite image of the audio
        if (gameInfo.audio)
        {
            AudioListener.pause = false;
            musicButton.image.overrideSprite = null;
        }
        else
        {
            AudioListener.pause = true;
            musicButton.image.overrideSprite = musicButtonOff;
        }
        // Starts the rain cycle. DecideIfRain, StartRain and StopRain each schedule the next step
        // with Invoke. Invoke runs on scaled time, so the cycle freezes while timeScale is 0.
        Invoke("DecideIfRain", Random.Range(6f, 10f));
    }

    private void LateUpdate()
    {
        Vector3 temp = transform.position;
        // Moves halfway toward a point 2 units ahead of the sailor each frame. For example, with
        // the camera at 0 and the sailor at 10, the target is 12 and the camera moves to 6.
        // Running in LateUpdate lets the sailor's own Update move it first.
        temp.x = Mathf.Lerp(transform.position.x, sailor.transform.position.x + 2f, 0.5f);
        transform.position = temp;
    }

    //fenomeno della pioggia
    public void StartRain()
    {
        RainEffect.enabled = true;
        RainEffect.GetComponent<Animator>().Play("RainEffectFadeIn");
        RainParticle.Play();
        audioManager.Play("rain");
        audioManager.Stop("seagulls");
        // Schedules StopRain after a random span between maxRainTimer minus 2 and maxRainTimer,
        // which is 6 to 8 seconds with the default value.
        Invoke("StopRain", Random.Range(maxRainTimer, maxRainTimer - 2f));


    }

    public void StartFulmine()
    {
        // Spawns lightning only while the rain particles are emitting. Each bolt appears 0 to 5
        // units ahead of the sailor with a tilt of -30 to -16 degrees, because integer
        // Random.Range excludes its upper bound. The method re-schedules itself every 1 to 3
        // seconds until the rain stops.
        if (RainParticle.GetComponent<ParticleSystem>().isEmitting)
        {
            GameObject fulmine = (GameObject)Instantiate(Resources.Load("ParticlePrefab/Fulmine"), new Vector3(sailor.transform.position.x + Random.Range(0, 6), 2f, 0f), Quaternion.Euler(0f, 0f, Random.Range(-30, -15)));
            fulmine.transform.localScale = new Vector3(Random.Range(0.5f, 1f), 1.2f, 1f);
            fulmine.GetComponent<Animator>().Play("FulmineFall");
            audioManager.Play("thunder");
            if (RainParticle.GetComponent<ParticleSystem>().isEmitting)
            {
                Invoke("StartFulmine", Random.Range(1f, 3f));
            }

        }
    }
    public void StopRain()
    {
        // Reverses StartRain's effects and queues the next rain decision 6 to 10 seconds later.
        RainEffect.GetComponent<Animator>().Play("RainEffectFadeOut");
        RainParticle.Stop();
        audioManager.Stop("rain");
        audioManager.Play("seagulls");
        Invoke("DecideIfRain", Random.Range(6f, 10f));
    }
    public void DecideIfRain()
    {
        // Integer Random.Range excludes its upper bound, so this is 0 or 1, giving a 50 percent
        // chance of rain at each decision.
        int randomRainNumber = Random.Range(0, 2);

        if (randomRainNumber == 1)
        {
            StartRain();
        }
        else
        {
            Invoke("DecideIfRain", Random.Range(6f, 10f));
        }
    }
    private void Update()
    {
        //only when stage finish or if start game is restarted
        actualSailorPosition = sailor.transform.position.x;
        //se l'attuale posizione del marinaio è maggiore della posizione del root+la sua len
        if (actualSailorPosition >= currentSceneRoot.position.x + currentSceneRoot.GetComponent<Root_controller>().lenght + 10)
        {
            // The band checks are separate ifs rather than else-ifs, but their distance ranges do
            // not overlap and together cover every value, so exactly one of them assigns
            // randomNumber.
            if (sailorScript.distance < 40)
                randomNumber = Mathf.CeilToInt(Random.Range(initialSceneStart - 0.9f, initialSceneEnd));

            if (sailorScript.distance >= 40 && sailorScript.distance < 150)
                randomNumber = Mathf.CeilToInt(Random.Range(scene35_40Start - 0.9f, scene35_40End));

            if (sailorScript.distance >= 150 && sailorScript.distance < 300)
                randomNumber = Mathf.CeilToInt(Random.Range(scene40_45Start - 0.9f, scene40_45End));

            if (sailorScript.distance >= 300 && sailorScript.distance < 450)
                randomNumber = Mathf.CeilToInt(Random.Range(scene45_50Start - 0.9f, scene45_50End));

            if (sailorScript.distance >= 450 && sailorScript.distance < 600)
                randomNumber = Mathf.CeilToInt(Random.Range(scene50_55Start - 0.9f, scene50_55End));

            if (sailorScript.distance >= 600)
                randomNumber = Mathf.CeilToInt(Random.Range(scene55_60Start - 0.9f, scene55_60End));

            // Re-rolls within the same band until the pick differs from lastScenePlayed, so a
            // chunk never directly follows itself.
            while (randomNumber == lastScenePlayed)
            {
                if (sailorScript.distance < 40)
                    randomNumber = Mathf.CeilToInt(Random.Range(initialSceneStart - 0.9f, initialSceneEnd));

                if (sailorScript.distance >= 40 && sailorScript.distance < 150)
                    randomNumber = Mathf.CeilToInt(Random.Range(scene35_40Start - 0.9f, scene35_40End));

                if (sailorScript.distance >= 150 && sailorScript.distance < 300)
                    randomNumber = Mathf.CeilToInt(Random.Range(scene40_45Start - 0.9f, scene40_45End));

                if (sailorScript.distance >= 300 && sailorScript.distance < 450)
                    randomNumber = Mathf.CeilToInt(Random.Range(scene45_50Start - 0.9f, scene45_50End));

                if (sailorScript.distance >= 450 && sailorScript.distance < 600)
                    randomNumber = Mathf.CeilToInt(Random.Range(scene50_55Start - 0.9f, scene50_55End));

                if (sailorScript.distance >= 600)
                    randomNumber = Mathf.CeilToInt(Random.Range(scene55_60Start - 0.9f, scene55_60End));
            }
            lastScenePlayed = randomNumber;
            // The old chunk is cleaned up by its Root_controller, and its scene is unloaded unless
            // it is the "Start" scene, which holds the first Root.
            currentSceneRoot.GetComponent<Root_controller>().destroy();
            //eliminare la scena corrente solo se non e la starting scene

            if (currentSceneRoot.gameObject.scene.name != "Start")
            {
                SceneManager.UnloadSceneAsync(currentSceneRoot.gameObject.scene.name);
            }

            // The swap must happen before the load starts, because LoadNextRandomScene positions
            // the new chunk from currentSceneRoot, which must already be the chunk just promoted.
            currentSceneRoot = nextSceneRoot;
            nextSceneRoot = null;
            StartCoroutine(LoadNextRandomScene(scene + randomNumber));
            Debug.Log(scene + randomNumber);
        }
    }

    public void pauseGame()
    {
        // The first block sets appenaPaused, which stops the second block from undoing the pause
        // in the same call. The flag is cleared at the end, so each call toggles exactly once. A
        // timeScale of 0 freezes scaled-time movement and Invoke timers.
        if (!pause && !appenaPaused)
        {
            Time.timeScale = 0;
            pause = true;
            appenaPaused = true;
            PauseMenuContiner.gameObject.SetActive(true);
            JumpButton.gameObject.SetActive(false);
            pauseButton.image.overrideSprite = resumeImage;
            audioManager.Play("panelEnter");
            ShowPauseAchievements();

        }
        if (pause && !appenaPaused)
        {
            Time.timeScale = 1;
            pause = false;
            appenaPaused = true;
            PauseMenuContiner.gameObject.SetActive(false);
            JumpButton.gameObject.SetActive(true);
            pauseButton.image.overrideSprite = null;
            audioManager.Play("panelExit");
        }
        appenaPaused = false;
    }
    private void ShowPauseAchievements()
    {
        // uso il numero 3 scritto a mano perchè ci saranno sempre 3 missioni
        for (int i = 0; i < 3; i++)
        {
            missionName[i].text = achievementManager.actualAchievement[i].GetDescription().ToUpper();
            missionReward[i].text = achievementManager.actualAchievement[i].GetReward().ToString();
            missionIcons[i].overrideSprite = Resources.Load<Sprite>("Icons/" + achievementManager.actualAchievement[i].GetAchievementName());

            // Progress is read from PlayerPrefs under the key the achievement names. GetInt
            // returns 0 when the key is absent, which gives an empty bar.
            float actualAmount = PlayerPrefs.GetInt(achievementManager.actualAchievement[i].GetPlayerPrefs());
            float amountRequired = achievementManager.actualAchievement[i].GetAmountRequired();
            // prendo i valori dal player prefs
            //calcolo quanto ho completato di missione
            float percentageCompleted = actualAmount / amountRequired;
            if (achievementManager.actualAchievement[i].GetStatus() == "done")
            {
                percentageCompleted = 1;
                missionCompleted[i].gameObject.SetActive(true);
                missionPercentageCompleted[i].text = amountRequired.ToString() + "-" + amountRequired.ToString();
            }
            else
            {
                missionPercentageCompleted[i].text = actualAmount.ToString() + "-" + amountRequired.ToString();
                missionCompleted[i].gameObject.SetActive(false);
            }

            // se non è vuoto l'achievement 
            if (achievementManager.actualAchievement[i].GetAchievementName() != "AchievementCompleted")
            {
                missionBars[i].rectTransform.sizeDelta = new Vector2(200 * percentageCompleted, 12);
            }
            else
            {
                // se l'achievement è quello di quando sono terminati
                missionPercentageCompleted[i].text = string.Empty;
                missionBars[i].rectTransform.sizeDelta = new Vector2(0, 0);
            }
        }
    }
    public void GoToShop()
    {
        // Time.timeScale is global and persists across scene loads, so it is restored before
        // leaving.
        Time.timeScale = 1;
        pause = false;
        appenaPaused = true;
        SceneManager.LoadScene("Shop", LoadSceneMode.Single);
        audioManager.Play("panelExit");

    }
    public void GoToMainMenu()
    {
        Time.timeScale = 1;
        pause = false;
        appenaPaused = true;
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
        audioManager.Play("panelExit");
    }

    public void AudioChange()
    {
        // if the application can play sound
        if (gameInfo.audio == true)
        {
            gameInfo.audio = false;
            musicButton.image.overrideSprite = musicButtonOff;
            AudioListener.pause = true;


        }
        else
        {
            gameInfo.audio = true;
            musicButton.image.overrideSprite = null;
            AudioListener.pause = false;
        }
        // Overwrites playerinfo.dat in persistentDataPath with the whole gameInfo, so the audio
        // setting survives restarts. File.Create truncates any existing file.
        BinaryFormatter binary = new BinaryFormatter();
        // adding the data path in persisten 
        FileStream file = File.Create(Application.persistentDataPath + "/playerinfo.dat");
        // serializing my class gameData with info
        binary.Serialize(file, gameInfo);
        file.Close();
    }
    // method to load the random scene
    IEnumerator LoadNextRandomScene(string sceneName)
    {
        //loading operation of the scene
        //loading async with loadscenemode additive
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        //while the opration is not ended yield return null
        //used to operate other things like buttons etc ecc
        while (!loadOperation.isDone)
        {
            yield return null;
        }
        //load the scene after assigning the value 
        Scene loadedScene = SceneManager.GetSceneByName(sceneName);
        // reference the transform of the object already loaded
        nextSceneRoot = loadedScene.GetRootGameObjects()[0].transform;

        // The loaded scene's first root object is treated as the chunk root, so each chunk scene
        // must keep the object carrying Root_controller first. The root is deactivated while it is
        // moved and reactivated afterwards.
        nextSceneRoot.gameObject.SetActive(false);

        //posizion assigned
        Vector3 newPosition = new Vector3(currentSceneRoot.transform.position.x + currentSceneRoot.GetComponent<Root_controller>().lenght, 8.175f, 0);

        // Places the new chunk directly after the current one, at the current root's x plus its
        // lenght.
        nextSceneRoot.transform.position = newPosition;

        nextSceneRoot.gameObject.SetActive(true);
    }
    //when player is dead
    public void playerDead(int distance, int maxDistance, int pearls, int sessionPearl)
    {
        // Stores the run results, writes them to the same playerinfo.dat that AudioChange uses,
        // then chooses the next scene.
        gameInfo.currentDistance = distance;
        gameInfo.maxDistance = maxDistance;
        gameInfo.totalPearl = pearls;
        gameInfo.sessionPearl = sessionPearl;

        BinaryFormatter binary = new BinaryFormatter();
        //add the data path
        FileStream file = File.Create(Application.persistentDataPath + "/playerinfo.dat");
        //serializing my class gameData with new values
        binary.Serialize(file, gameInfo);
        file.Close();
        CheckIfAchievementCompleted();
    }

    private void CheckIfAchievementCompleted()
    {
        for (int i = 0; i < 3; i++)
        {
            // If any of the three current missions is marked "done", the player goes to the
            // Achievement scene; otherwise GameOver loads.
            if (achievementManager.actualAchievement[i].GetStatus() == "done")
            {
                SceneManager.LoadScene("Achievement", LoadSceneMode.Single);
                return;
            }
        }
        SceneManager.LoadScene("GameOver", LoadSceneMode.Single);
    }

    public void CloseTutorial()
    {
        //disable the tutorial
        tutorialContainer.SetActive(false);
        Time.timeScale = 1;
    }
}
