/*
 * Runs one play session of a side-scrolling runner. Start looks up scene objects, resets per-run
 * counters and freezes the character for four seconds, after which CanStart lets Update drive it.
 * Each frame Update forces the horizontal velocity, ramps speed, gravity and jump force with
 * distance, detects a fall below a fixed height and counts each new whole unit of x as progress.
 * The collision and trigger handlers cover landings that restore jumps, death from enemies, kills
 * while invincible, timed power-ups ended by Invoke callbacks, pearls and chests. Achievement
 * progress is kept in PlayerPrefs integer keys and checked against the achievement manager's three
 * current achievements, with completions queued for a popup shown one at a time. Death goes
 * through FlashScreen, which after flashingScreenTimer seconds calls flashingScreenOver to hand
 * the results to the camera script.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player_controller : MonoBehaviour
{
    /// <summary>
    /// Particle object spawned as a child of the player when beer is collected; it is destroyed by
    /// NoInvincible or replaced when another beer is drunk while invincible.
    /// </summary>
    public GameObject birra;
    public ParticleSystem fumoCaduta;
    public ParticleSystem spruzzo;

    /// <summary>
    /// Overwritten every frame by Update once movement starts (from maxSpeed, and differently under
    /// LessGravity), so the Inspector value only matters before then.
    /// </summary>
    public float jumpForce;
    public int maxJumpCount;
    /// <summary>
    /// 0 on the ground, 1 after the first jump, 2 after the second; Jump acts only at 0 or 1, so 2
    /// blocks further jumps until a landing or a zero vertical velocity resets it.
    /// </summary>
    private int jumpCount;

    /// <summary>
    /// The horizontal velocity that Update writes to the rigidbody every frame; it is recomputed
    /// from distance each frame and set to 0 on death.
    /// </summary>
    public float maxSpeed;
    public float startSpeed;
    private float speed;
    public Animator animator;

    /// <summary>
    /// Running total that starts from the saved gameInfo.totalPearl; sessionPearlNumber counts only
    /// pearls gained in this run, and both go to the camera script on death.
    /// </summary>
    public int pearlNumber;
    public int sessionPearlNumber;
    public int sessionChestNumber;

    public bool onGround;

    /// <summary>
    /// Set by a fall or an enemy hit; once true it stops the speed ramp, blocks Jump and suppresses
    /// the near-miss text.
    /// </summary>
    private bool dead;

    /// <summary>
    /// Highest whole distance already counted; Update only acts when distance exceeds it, so each
    /// unit of progress is counted once.
    /// </summary>
    public int previousDistance;
    public int distance;
    public int maxDistance;

    /// <summary>
    /// Permits the ground jump; it is cleared 0.04 s after leaving a platform, so a jump pressed
    /// just after running off an edge still counts as the first one.
    /// </summary>
    private bool canFirstJump;
    AudioManager audioManager;

    /// <summary>
    /// Power-up flags: invincible comes from beer, walkOnWater from boots, LessGravity from
    /// levitate; each is cleared by a timed Invoke of NoInvincible, notWalkOnWater or
    /// notLessGravity.
    /// </summary>
    public bool invincible;
    public bool walkOnWater;
    public bool LessGravity;
    /// <summary>
    /// True while inside a "wind" trigger; it lifts the sailor in Update, disables Jump and stops
    /// Update from treating zero vertical speed as grounded.
    /// </summary>
    public bool wind;
    /// <summary>
    /// False until CanStart runs four seconds after Start; Invoke uses scaled time, so while the
    /// tutorial holds Time.timeScale at 0 the start waits too.
    /// </summary>
    private bool canStartMoving;
    /// <summary>
    /// Makes the "New Record!" message appear at most once per run.
    /// </summary>
    private bool newRecordSet;

    public Text messageDistance;
    public Text pearlContainer;
    public Text distanceText;

    public Text maxDistanceText;
    public Image flashingScreen;
    /// <summary>
    /// Seconds between the death flash starting and flashingScreenOver reporting the death.
    /// </summary>
    private float flashingScreenTimer = 1f;

    public Camera_controller cameraScript;
    public SuperSailorRunDatabase gameInfo;

    public Rigidbody2D sailorRigidbody;
    public Animation anim;

    public GameObject barraPowerUpSotto;
    public Image barraPowerUpSottoImage;
    public Image barraPowerUpSopra;
    public Image immaginePowerUp;
    /// <summary>
    /// Indexed by the powerUp argument of ShowBarraPowerUp: 0 beer, 1 walk-on-water boots, 2
    /// levitate.
    /// </summary>
    public Sprite[] immaginiPowerUp;
    /// <summary>
    /// Full length of the current power-up in seconds; tempoPowerUpInstance below is the time left,
    /// lowered by 0.04 each ShrinkBar call.
    /// </summary>
    public float tempoPowerUpAttuale;
    private float tempoPowerUpInstance;

    public GameObject tutorialContainer;

    public AchievementManager achievementManager;

    public GameObject achievementCompletedContainer;
    public Text achievementCompleted;
    public Text achievementCompletedReward;
    public Image achievementCompletedIcon;
    /// <summary>
    /// Queue of achievements waiting for the popup; the item at index 0 is the one on screen.
    /// </summary>
    public List<Achievement> listAchievementCompleted;

    public Text dialogueMessage;


    /// <summary>
    /// Restarts the dialogue animation and shows one of ten lines. Mathf.Ceil of a value in 0..10
    /// gives 1..10, e.g. 3.2 becomes 4; only an exact 0 gives index 0, which matches no branch and
    /// leaves the previous text.
    /// </summary>
    public void InitialPhrase()
    {
        // A normalized time of 0 restarts the state from its beginning even if it is already
        // playing.
        dialogueMessage.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
        int index = (int)Mathf.Ceil(Random.Range(0f, 10f));
        if (index == 1)
        {
            dialogueMessage.text = "Can you feel the wind blowing sailor?";
            return;
        }
        if (index == 2)
        {
            dialogueMessage.text = "Yo oh - Yo oh and a bottle of rum";
            return;
        }
        if (index == 3)
        {
            dialogueMessage.text = "If you can’t tie a knot, tie a lot...";
            return;
        }
        if (index == 4)
        {
            dialogueMessage.text = "The boat sails by, the shore remains...";
            return;
        }
        if (index == 5)
        {
            dialogueMessage.text = "Don’t buy a boat that is under water";
            return;
        }
        if (index == 6)
        {
            dialogueMessage.text = "Sailors have a port in every storm";
            return;
        }
        if (index == 7)
        {
            dialogueMessage.text = "Better lose the anchor than the whole ship";
            return;
        }
        if (index == 8)
        {
            dialogueMessage.text = "If there is a wave there must be a wind";
            return;
        }
        if (index == 9)
        {
            dialogueMessage.text = "Today is a good day to sail the sea";
            return;
        }
        if (index == 10)
        {
            dialogueMessage.text = "If a man knows not what harbor he seeks, any wind is the right wind";
        }
    }

    /// <summary>
    /// Order matters: the manager objects must be found before AzzeraAchievements reads them, and
    /// AzzeraAchievements reads the manager's current three achievements before
    /// PickFirstThreeAchievements is called.
    /// </summary>
    void Start()
    {
        distanceText.text = 0 + " m";
        // Near-miss counter for this run; NearEnemy adds one per near miss shown.
        PlayerPrefs.SetInt("NumberPerfect", 0);
        audioManager = FindObjectOfType<AudioManager>();
        // Needs objects named "GameData" and "AchievementManager" with these components in the
        // scene; GameObject.Find returns null otherwise and these lines throw.
        gameInfo = GameObject.Find("GameData").GetComponent<MainMenu_controller>().gameInfo;
        achievementManager = GameObject.Find("AchievementManager").GetComponent<AchievementManager>();


        listAchievementCompleted = new List<Achievement>();

        AzzeraAchievements();


        achievementManager.PickFirstThreeAchievements();



        // Animator speed 0 holds the character still until CanStart sets it back to 1.
        GetComponent<Animator>().speed = 0f;
        ChoseAudioToPlay();
        DontShowBarraPowerUp();
        InitializeGameData();
        InitializeAnimations();
        Invoke("CanStart", 4f);
    }

    private void AzzeraAchievements() // mettiamo a zero i valori quando ci troviamo in achievement a raggiungimento singolo
    {
        // Each slot stands for a category: slot 0 distance, slot 1 enemy kills and near misses,
        // slot 2 pickups. Only a slot marked "single" has its counters zeroed, so cumulative
        // achievements keep progress across runs.
        for (int i = 0; i < 3; i++)
        {
            if (achievementManager.actualAchievement[i].GetCumulative() == "single")
            {
                if (i == 0)
                {
                    PlayerPrefs.SetInt("distance", 0);
                }
                else if (i == 1)
                {
                    PlayerPrefs.SetInt("killFish", 0);
                    PlayerPrefs.SetInt("killShark", 0);
                    PlayerPrefs.SetInt("killUrchins", 0);
                    PlayerPrefs.SetInt("killPiranha", 0);
                    PlayerPrefs.SetInt("perfectShark", 0);
                    PlayerPrefs.SetInt("perfectTonno", 0);
                    PlayerPrefs.SetInt("perfectTentacolo", 0);
                    PlayerPrefs.SetInt("perfectFish", 0);

                }
                else if (i == 2)
                {
                    PlayerPrefs.SetInt("chestCollected", 0);
                    PlayerPrefs.SetInt("pearlCollected", 0);
                    PlayerPrefs.SetInt("beerCollected", 0);
                    PlayerPrefs.SetInt("levitateCollected", 0);
                    PlayerPrefs.SetInt("bootsCollected", 0);
                }
            }
        }
    }


    /// <summary>
    /// Writes the stored achievement counters to the console; it reads PlayerPrefs only and changes
    /// no state.
    /// </summary>
    public static void PrintAchievements()
    {
        Debug.Log("distance  " + PlayerPrefs.GetInt("distance"));
        Debug.Log("fishKilled  " + PlayerPrefs.GetInt("killFish"));
        Debug.Log("ricciKilled  " + PlayerPrefs.GetInt("killUrchins"));
        Debug.Log("squaliKilled  " + PlayerPrefs.GetInt("killShark"));
        Debug.Log("perfectSquali  " + PlayerPrefs.GetInt("perfectShark"));
        Debug.Log("perfectTonno  " + PlayerPrefs.GetInt("perfectTonno"));
        Debug.Log("perfectTentacolo  " + PlayerPrefs.GetInt("perfectTentacolo"));
        Debug.Log("perfectPesce  " + PlayerPrefs.GetInt("perfectFish"));
        Debug.Log("pearlCollected  " + PlayerPrefs.GetInt("pearlCollected"));
        Debug.Log("beerCollected  " + PlayerPrefs.GetInt("beerCollected"));
        Debug.Log("levitateCollected  " + PlayerPrefs.GetInt("levitateCollected"));
        Debug.Log("bootsCollected  " + PlayerPrefs.GetInt("bootsCollected"));
    }


    /// <summary>
    /// For each of the three current achievements, compares the required amount with the
    /// PlayerPrefs integer the achievement names. Called after every counter change, so an
    /// achievement completes on the same frame its threshold is reached.
    /// </summary>
    void CheckAchievements()
    {
        for (int i = 0; i < 3; i++)
        {
            Achievement currentAchievement = achievementManager.actualAchievement[i];

            // An achievement whose name key already holds "done" is skipped, which keeps it from
            // being awarded twice.
            if (currentAchievement.GetAmountRequired() <= PlayerPrefs.GetInt(currentAchievement.GetPlayerPrefs())
                && PlayerPrefs.GetString(currentAchievement.GetAchievementName()) != "done")
            {
                    Debug.Log("Check achievement di successo");
                    achievementManager.AchievementDone(currentAchievement);
                    listAchievementCompleted.Add(currentAchievement);
                // The popup is started only when the queue goes from empty to one item; later
                // completions wait for CloseAchievementCompleted. Example: two achievements in one
                // call give counts 1 and 2, so only the first is shown now.
                if (listAchievementCompleted.Count == 1)
                {
                    ShowAchievementCompleted();
                }
            }
            else if (PlayerPrefs.GetString(currentAchievement.GetAchievementName()) == "done")
            {
                Debug.Log("Gia' conseguito");
            }
        }
    }

    /// <summary>
    /// Shows the head of the queue with its icon loaded from Resources/Icons/&lt;achievement
    /// name&gt;, its upper-cased description and reward, then schedules its close 2.4 s later.
    /// </summary>
    void ShowAchievementCompleted()
    {
        achievementCompletedContainer.GetComponent<Animator>().enabled = true;
        Achievement currentAchieve = listAchievementCompleted[0];
        audioManager.Play("panelEnter");

        achievementCompletedContainer.SetActive(true);

        achievementCompletedIcon.overrideSprite = Resources.Load<Sprite>("Icons/"+ currentAchieve.GetAchievementName());
        achievementCompleted.text = currentAchieve.GetDescription().ToUpper();
        achievementCompletedReward.text = currentAchieve.GetReward().ToString();

        Invoke("CloseAchievementCompleted", 2.4f);
    }

    /// <summary>
    /// Removes the achievement just shown; if more are queued, the next one appears after a 0.5 s
    /// gap, so each completion gets its own 2.4 s popup.
    /// </summary>
    void CloseAchievementCompleted()
    {
        achievementCompletedContainer.GetComponent<Animator>().enabled = false;
        listAchievementCompleted.Remove(listAchievementCompleted[0]);
        achievementCompletedContainer.SetActive(false);

        if (listAchievementCompleted.Count > 0)
        {
            Invoke("ShowAchievementCompleted", .5f);
        }
    }

    /// <summary>
    /// Copies saved totals into the run and sets up the tutorial. On the very first game
    /// Time.timeScale 0 freezes physics, Update's speed ramp and the pending CanStart until time
    /// scale is set back.
    /// </summary>
    private void InitializeGameData()
    {
        pearlNumber = gameInfo.totalPearl;
        sessionPearlNumber = 0;
        maxDistance = gameInfo.maxDistance;
        pearlContainer.text = pearlNumber.ToString();
        maxDistanceText.text = maxDistance + " m";
        if (gameInfo.numberGamesPlayed == 0)
        {
            Time.timeScale = 0f;
            ShowTutorial();
        }
        else
        {
            Destroy(tutorialContainer);
        }
    }

    /// <summary>
    /// Only the animator layer whose index equals gameInfo.id gets weight 1 and the other 17 get 0,
    /// so id must lie in 0..17 for a skin to show.
    /// </summary>
    private void InitializeAnimations()
    {
        int numeroAnimazioni = 18;
        for (int i = 0; i < numeroAnimazioni; i++)
        {
            if (i == gameInfo.id)
            {
                animator.SetLayerWeight(i, 1f);
            }
            else
            {
                animator.SetLayerWeight(i, 0f);
            }
        }

        // Per-character sprite scale; a name that matches none of these keeps the prefab's scale,
        // and bernardCaptain alone is scaled unevenly (1.1 wide, 1.2 tall).
        if (gameInfo.currentCharacter == "sailor")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "redBeard")
        {
            transform.localScale = new Vector2(1.05f, 1.05f);
        }
        if (gameInfo.currentCharacter == "yellowCoat")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "muscleAnchor")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "mattHipster")
        {
            transform.localScale = new Vector2(1.2f, 1.2f);
        }
        if (gameInfo.currentCharacter == "arthurFisherman")
        {
            transform.localScale = new Vector2(1.14f, 1.14f);
        }
        if (gameInfo.currentCharacter == "captainNemo")
        {
            transform.localScale = new Vector2(1.08f, 1.08f);
        }
        if (gameInfo.currentCharacter == "gustavHunter")
        {
            transform.localScale = new Vector2(1.05f, 1.05f);
        }
        if (gameInfo.currentCharacter == "davyJones")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "johnSwimmer")
        {
            transform.localScale = new Vector2(1.2f, 1.2f);
        }
        if (gameInfo.currentCharacter == "bernardCaptain")
        {
            transform.localScale = new Vector2(1.1f, 1.2f);
        }
        if (gameInfo.currentCharacter == "oggyShark")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "dutch")
        {
            transform.localScale = new Vector2(1.08f, 1.08f);
        }
        if (gameInfo.currentCharacter == "ottoOctopus")
        {
            transform.localScale = new Vector2(1.08f, 1.08f);
        }
        if (gameInfo.currentCharacter == "marioChef")
        {
            transform.localScale = new Vector2(1.12f, 1.12f);
        }
        if (gameInfo.currentCharacter == "blackbeard")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "abeDiver")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }
        if (gameInfo.currentCharacter == "berryBarrel")
        {
            transform.localScale = new Vector2(1.1f, 1.1f);
        }

    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so 0..4 each pick one of the five opening
    /// clips.
    /// </summary>
    private void ChoseAudioToPlay()
    {
        int randomAudio = Random.Range(0, 5);
        if (randomAudio == 0)
        {
            audioManager.Play("landOh");
        }
        else if (randomAudio == 1)
        {
            audioManager.Play("allHands");
        }
        else if (randomAudio == 2)
        {
            audioManager.Play("weighAnchor");
        }
        else if (randomAudio == 3)
        {
            audioManager.Play("YoOhOh");
        }
        else if (randomAudio == 4)
        {
            audioManager.Play("pirateLaugh");
        }
    }

    /// <summary>
    /// Runs once, four seconds of scaled time after Start: enables the speed ramp, shows a random
    /// line and unfreezes the animator.
    /// </summary>
    private void CanStart()
    {
        canStartMoving = true;
        InitialPhrase();
        GetComponent<Animator>().speed = 1f;
    }

    /// <summary>
    /// Fires on every multiple of 100, e.g. distance 300 shows "-  300 m  -". It is only called
    /// when distance grows, so each multiple is shown once.
    /// </summary>
    private void ShowDistanceMessage()
    {
        if ((distance % 100 == 0) && distance != 0)
        {
            messageDistance.text = "-  " + distance.ToString() + " m  -";
            messageDistance.GetComponent<Animator>().Play("BlowingWind", 0, 0f);
        }
    }

    private void ShowNewRecord()
    {
        // maxDistance 0 means no record exists yet, so a first run never shows "New Record!".
        if (distance > maxDistance && newRecordSet == false && maxDistance != 0)
        {
            messageDistance.text = "New Record!";
            messageDistance.GetComponent<Animator>().Play("BlowingWind", 0, 0f);
            newRecordSet = true;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
        // Keyboard pause and resume: P sets time scale to 0, Q sets it back to 1.
        if (Input.GetKeyDown(KeyCode.P))
        {
            Time.timeScale = 0f;
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Time.timeScale = 1f;
        }

        // An exact vertical velocity of 0 counts as standing on something and restores both jumps;
        // skipped in wind, where the sailor may hover.
        if (sailorRigidbody.velocity.y == 0 && wind == false)
        {
            jumpCount = 0;
            animator.SetBool("jump", false);
            canFirstJump = true;
        }

        if (wind == true && cameraScript.pause == false)
        {
            // Scaled by deltaTime, this gives 2350 force units per second upward whatever the
            // frame rate; it is skipped while the camera script reports a pause.
            sailorRigidbody.AddForce(Vector2.up * 2350f * Time.deltaTime, ForceMode2D.Force);
        }

        // Horizontal velocity is set both before and after the ramp, so collisions can never slow
        // the run; only the vertical component is kept.
        sailorRigidbody.velocity = new Vector2(maxSpeed, sailorRigidbody.velocity.y);
        if (dead == false && canStartMoving == true)
        {
            if (maxSpeed < 6f)
            {
                // Speed grows by 1 per 300 units. Example: startSpeed 4 at distance 300 gives 5.
                // The cap test uses the previous value, so the speed can pass 6 for one frame
                // before the else branch pins it at 6.
                maxSpeed = (startSpeed + (distance / 300f));
                if (animator.speed < 1.3f)
                {
                    // Animation rate rises by 0.3 per 600 units, e.g. distance 300 gives 1.15, and
                    // stops being updated once it reaches 1.3. For "dutch" the rate is recomputed
                    // and halved every frame, so 1.15 becomes 0.575.
                    animator.speed = 1 + (distance / 600f) * 0.3f;
                }
                if (gameInfo.currentCharacter == "dutch")
                {
                    animator.speed = animator.speed / 2f;
                }
            }
            else
            {
                maxSpeed = 6f;
            }

            if (invincible == true)
            {
                // maxSpeed is rebuilt every frame, so the invincibility bonus adds a steady 1
                // instead of piling up, e.g. 6 becomes 7.
                maxSpeed += 1f;
            }

            if (sailorRigidbody.gravityScale < 5 && LessGravity == false)
            {
                // Gravity and jump force follow speed so jumps keep a similar shape: at speed 6
                // gravity is 4.85 and jump force 16. The branch that pins gravity at 5 is only
                // reached when gravityScale is already 5 or more.
                sailorRigidbody.gravityScale = 4.1f + (maxSpeed / 8);
                jumpForce = 14.5f + (maxSpeed / 4);
            }
            else if (sailorRigidbody.gravityScale >= 5 && LessGravity == false)
            {
                sailorRigidbody.gravityScale = 5f;
            }
            if (LessGravity == true)
            {
                // Levitate formulas: at speed 6 gravity is 1.75 and jump force 10.5. Because 1.75
                // is below 5, the normal formula takes over on the first frame after LessGravity
                // clears.
                sailorRigidbody.gravityScale = 1f + (maxSpeed / 8);
                jumpForce = 9f + (maxSpeed / 4);
            }
        }
        sailorRigidbody.velocity = new Vector2(maxSpeed, sailorRigidbody.velocity.y);
        // Falling below y = -5.8 is death; the sailor is stopped on every frame below that line.
        if (transform.position.y <= -5.8)
        {
            sailorRigidbody.velocity = new Vector2(0, 0);
            // Only the first frame of a death flashes and reports it: a sailor already killed by
            // an enemy has done so.
            if (dead == false)
            {
                FlashScreen();
            }
            dead = true;
            maxSpeed = 0f;
        }
        // Distance is the x position truncated to a whole number. The PlayerPrefs "distance"
        // counter goes up by one on each frame in which that number grows, and every counter
        // change is followed by an achievement check.
        distance = (int)transform.position.x;
        if (distance > previousDistance)
        {
            distanceText.text = (distance.ToString() + " m");
            previousDistance = distance;
            PlayerPrefs.SetInt("distance", PlayerPrefs.GetInt("distance") + 1);
            CheckAchievements();
            ShowDistanceMessage();
            ShowNewRecord();
        }
    }

    /// <summary>
    /// Called through Invoke by FlashScreen; passes this run's distance, the stored record and both
    /// pearl counts to the camera script's playerDead.
    /// </summary>
    public void flashingScreenOver()
    {
        cameraScript.playerDead(this.distance, gameInfo.maxDistance, pearlNumber, sessionPearlNumber);
    }


    /// <summary>
    /// The check for the second jump comes before the check for the first. If the order were
    /// reversed, a ground jump would raise jumpCount to 1 and the second check would fire at once,
    /// spending both jumps on one key press.
    /// </summary>
    public void Jump()
    {
        if (jumpCount == 1 && dead == false && wind == false)
        {
            // Zeroing the velocity before the impulse gives every jump the same height however
            // fast the sailor was falling; Update restores the horizontal speed on the next frame.
            sailorRigidbody.velocity = new Vector2(0f, 0f);
            sailorRigidbody.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            jumpCount++;
            animator.SetBool("jump", true);
            if (audioManager != null)
            {
                audioManager.Play("jump");
            }
        }
        if (jumpCount == 0 && dead == false && canFirstJump == true && wind == false)
        {
            sailorRigidbody.velocity = new Vector2(0f, 0f);
            sailorRigidbody.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            jumpCount++;
            animator.SetBool("jump", true);
            if (audioManager != null)
            {
                audioManager.Play("jump");
            }
        }

    }

    /// <summary>
    /// Landing handling, death by enemy contact and kills while invincible; the separate ifs let
    /// one contact trigger several of them, e.g. a platform landing and a splash.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Landing on an enemy whose sineVertical is true restores both jumps as if it were ground.
        if (collision.gameObject.GetComponent<Enemy_controller>() != null)
        {
            if (collision.gameObject.GetComponent<Enemy_controller>().sineVertical == true)
            {
                jumpCount = 0;
                animator.SetBool("jump", false);
                canFirstJump = true;
            }
        }
        // Counts as a landing only if the last contact point is at or above the top of the
        // platform's collider: transform y plus offset y plus half its world height. Example: a
        // platform at y 2 with offset 0 and half height 0.5 needs contact at y 2.5 or higher, so
        // side hits restore no jumps.
        if (collision.gameObject.tag == "platform" && collision.contacts[collision.contacts.Length - 1].point.y >= collision.transform.position.y +
collision.collider.offset.y + (collision.collider.bounds.extents.y))
        {
            // Clearing vertical velocity also lets Update's zero-velocity test see the sailor as
            // grounded.
            sailorRigidbody.velocity = new Vector2(sailorRigidbody.velocity.x, 0);
            jumpCount = 0;
            animator.SetBool("jump", false);
            canFirstJump = true;
            audioManager.Play("caduta");

            if (collision.gameObject.name != "WalkOnWater")
            {
                fumoCaduta.Play();
            }
            // Platform names must have at least five characters, because Substring(0, 5) throws on
            // shorter names.
            if (collision.gameObject.name.Substring(0, 5) == "ponte")
            {
                audioManager.Play("ponte");
            }
        }
        if (dead == false && collision.gameObject.tag == "platform" && walkOnWater == true && collision.gameObject.name == "WalkOnWater")
        {
            spruzzo.Play();
        }
        // Non-invincible enemy contact: normal gravity is restored if levitating, the sailor gets
        // a 10-unit upward hop, and its own BoxCollider2D is turned off so it drops through
        // everything to the y = -5.8 line.
        if (collision.gameObject.tag == "enemy" && invincible == false)
        {
            sailorRigidbody.velocity = new Vector2(0f, 0f);
            if (LessGravity == true)
            {
                sailorRigidbody.gravityScale = 4.1f + (maxSpeed / 8);
                LessGravity = false;
            }

            dead = true;
            maxSpeed = 0f;
            sailorRigidbody.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);
            GetComponent<BoxCollider2D>().enabled = false;

            FlashScreen();

            if (audioManager != null)
            {
                audioManager.Play("death");
            }
        }

        // Invincible contact with a living enemy. The enemy must carry Enemy_controller, and only
        // the first collider type found (box, then capsule, then circle) is disabled.
        if (collision.gameObject.tag == "enemy" && invincible == true && collision.gameObject.GetComponent<Enemy_controller>().dead == false)
        {
            audioManager.Play("hit");
            Enemy_controller enemyController = collision.gameObject.GetComponent<Enemy_controller>();

            if (collision.gameObject.GetComponent<BoxCollider2D>() != null)
            {
                collision.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (collision.gameObject.GetComponent<CapsuleCollider2D>() != null)
            {
                collision.gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
            }
            else if (collision.gameObject.GetComponent<CircleCollider2D>() != null)
            {
                collision.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            }

            foreach (_2dxFX_Color comp in enemyController.components)
            {
                comp.enabled = true;
            }

            SpawnRingMedio();
            enemyController.SaltinoQuandoMorto();


            if (enemyController.enemyName == "pescePalla")
            {
                // The float overload of Random.Range is used here (1.5f), so the first argument
                // falls anywhere in 1..1.5.
                enemyController.ApplyImpulse(Random.Range(1, 1.5f), Random.Range(30f, 80f));
                collision.gameObject.GetComponent<Animator>().SetTrigger("hit");
            }

            CheckWhatEnemyYouKilled(enemyController.enemyName);
        }


    }


    /// <summary>
    /// Maps an enemy name to its kill counter and checks achievements at once; a name not listed
    /// here counts nothing.
    /// </summary>
    private void CheckWhatEnemyYouKilled(string nomeNemico)
    {
        if (nomeNemico == "pescePiccolo")
        {
            PlayerPrefs.SetInt("killFish", PlayerPrefs.GetInt("killFish") + 1);
            CheckAchievements();
            Debug.Log("Ho ucciso un pesce");
        }
        else if (nomeNemico == "squalo")
        {
            PlayerPrefs.SetInt("killShark", PlayerPrefs.GetInt("killShark") + 1);
            CheckAchievements();
            Debug.Log("Ho ucciso uno squalo");
        }
        else if (nomeNemico == "riccio")
        {
            PlayerPrefs.SetInt("killUrchins", PlayerPrefs.GetInt("killUrchins") + 1);
            CheckAchievements();
            Debug.Log("Ho ucciso un riccio");
        }
        else if (nomeNemico == "piranha")
        {
            PlayerPrefs.SetInt("killPiranha", PlayerPrefs.GetInt("killPiranha") + 1);
            CheckAchievements();
            Debug.Log("Ho ucciso un piranha");
        }
    }

    /// <summary>
    /// Same mapping for near misses reported by "enemyClose" triggers; the set of names differs
    /// from the kill list, adding "tonno" and "tentacolo".
    /// </summary>
    private void CheckWhatEnemyYouGetClose(string nomeNemico)
    {
        if (nomeNemico == "pescePiccolo")
        {
            PlayerPrefs.SetInt("perfectFish", PlayerPrefs.GetInt("perfectFish") + 1);
            CheckAchievements();
            Debug.Log("Ho quasi preso un pesce");
        }
        else if (nomeNemico == "squalo")
        {
            PlayerPrefs.SetInt("perfectShark", PlayerPrefs.GetInt("perfectShark") + 1);
            CheckAchievements();
            Debug.Log("Ho quasi preso uno squalo");
        }
        else if (nomeNemico == "tonno")
        {
            PlayerPrefs.SetInt("perfectTonno", PlayerPrefs.GetInt("perfectTonno") + 1);
            CheckAchievements();
            Debug.Log("Ho quasi preso un tonno");
        }
        else if (nomeNemico == "tentacolo")
        {
            PlayerPrefs.SetInt("perfectTentacolo", PlayerPrefs.GetInt("perfectTentacolo") + 1);
            CheckAchievements();
            Debug.Log("Ho quasi preso un tentacolo");
        }
        
    }

    /// <summary>
    /// Leaving a platform switches to the jump animation and, after 0.04 s, removes the right to a
    /// ground jump. The same five-character name rule applies as on landing.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "platform")
        {
            animator.SetBool("jump", true);
            Invoke("CanFirstJumpFalse", 0.04f);
            if (collision.gameObject.name.Substring(0, 5) == "ponte")
            {
                audioManager.StopPermanently("ponte");
            }
        }
        if (collision.gameObject.tag == "platform" && walkOnWater == true)
        {
            spruzzo.Stop();
        }
    }

    /// <summary>
    /// Ends the short window opened by OnCollisionExit2D in which a ground jump is still allowed
    /// after leaving a platform.
    /// </summary>
    private void CanFirstJumpFalse()
    {
        canFirstJump = false;
    }

    /// <summary>
    /// Loads the prefab from Resources on every call and places it at the player's position with no
    /// parent.
    /// </summary>
    void SpawnRingMedio()
    {
        string ringCollect = "ParticlePrefab/PearlRingMedio";
        Instantiate(Resources.Load(ringCollect), transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Stretches the overlay 20 px past the screen and centres it, e.g. a 1080x1920 screen gives a
    /// 1100x1940 overlay at (540, 960), then starts the flash and schedules the death report.
    /// </summary>
    private void FlashScreen()
    {
        flashingScreen.rectTransform.sizeDelta = new Vector2(Screen.width + 20, Screen.height + 20);
        flashingScreen.GetComponent<RectTransform>().position = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        flashingScreen.GetComponent<Animator>().SetTrigger("flash");
        Invoke("flashingScreenOver", flashingScreenTimer);
    }

    /// <summary>
    /// Leaving wind sets jumpCount to 2 and clears canFirstJump, so no jump is possible until a
    /// landing or a zero vertical velocity resets them.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "wind")
        {
            wind = false;
            canFirstJump = false;
            jumpCount = 2;
        }
    }

    /// <summary>
    /// Handles every trigger pickup and hazard by tag; the tag checks are independent, and for an
    /// "enemy" tag exactly one of the two invincibility branches runs.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // This only plays the sound; the death itself comes from Update's fall check.
        if (collision.gameObject.tag == "deathTrigger")
        {
            audioManager.Play("death");
        }
        if (collision.gameObject.tag == "coperturaGrotta")
        {
            collision.gameObject.GetComponent<Animator>().SetTrigger("startFade");
        }
        if (collision.gameObject.tag == "wind")
        {
            wind = true;
            // Entering wind divides vertical speed by 5, e.g. a fall at -10 becomes -2, which
            // softens the entry before the upward force takes over.
            sailorRigidbody.velocity = new Vector2(sailorRigidbody.velocity.x, (sailorRigidbody.velocity.y / 5));
            canFirstJump = false;
        }
        if (collision.gameObject.tag == "gabbiano")
        {
            // Bounces only when the vertical velocity is under 1, i.e. falling or near the apex.
            // The impulse is 1.3 times jumpForce, and the seagull then falls with gravity 8 and a
            // frozen animation.
            if (sailorRigidbody.velocity.y < 1)
            {
                sailorRigidbody.velocity = new Vector2(0f, 0f);
                sailorRigidbody.AddForce(Vector2.up * jumpForce * 1.3f, ForceMode2D.Impulse);
                animator.SetBool("jump", true);
                Enemy_controller enemyController = collision.gameObject.GetComponent<Enemy_controller>();


                enemyController.linearSpeed = false;
                enemyController.linearVelocity = new Vector2(0f, 0f);
                enemyController.gravitySubject = true;
                enemyController.stopTravel = true;
                enemyController.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
                enemyController.gravityScaling = 8f;
                collision.gameObject.GetComponent<Animator>().speed = 0f;
            }
        }
        if (collision.gameObject.tag == "medusa")
        {
            sailorRigidbody.velocity = new Vector2(0f, 0f);
            // A 1.8-times jumpForce bounce. With jumpCount 0 and canFirstJump false, neither
            // branch of Jump passes until a landing or zero vertical velocity resets the flags.
            sailorRigidbody.AddForce(Vector2.up * jumpForce * 1.8f, ForceMode2D.Impulse);
            animator.SetBool("jump", true);
            collision.gameObject.GetComponent<Animator>().enabled = true;
            canFirstJump = false;
            jumpCount = 0;
            audioManager.Play("boing");
        }

        if (collision.gameObject.tag == "rainCreator")
        {
            cameraScript.StartRain();
            cameraScript.StartFulmine();
        }

        // Near-miss zone: disabling the trigger counts it once. The enemy name comes from the
        // zone's parent chain, and the text appears 0.05 s later, shown only if the sailor is
        // still alive.
        if (collision.gameObject.tag == "enemyClose" && invincible == false)
        {
            collision.enabled = false;
            CheckWhatEnemyYouGetClose(collision.GetComponentInParent<Enemy_controller>().enemyName);
        
            Invoke("NearEnemy", .05f);
        }

        if (collision.gameObject.tag == "beer")
        {
            audioManager.Play("powerUp");
            // Beer: bar colour and icon index 0, and invincibility lasts the pickup's buffDuration
            // seconds.
            ShowBarraPowerUp(collision.gameObject.GetComponent<BuffDuration>().buffDuration, 0);

            // A beer drunk while invincible starts the time again and replaces the particles.
            if (invincible == true)
            {
                CancelInvoke("NoInvincible");
                Destroy(birra);
            }
            invincible = true;

            string locationName = "ParticlePrefab/PearlText";
            string interiore = "ParticlePrefab/BeerParticle";
            string esteriore = "ParticlePrefab/BeerParticleRun";
            string ringCollect = "ParticlePrefab/PearlRing";

            Instantiate(Resources.Load(ringCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            Instantiate(Resources.Load(interiore), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            birra = Instantiate(Resources.Load(esteriore), transform.position, Quaternion.identity, transform) as GameObject;
            gameObject.GetComponent<_2dxFX_BurningFX>().enabled = true;
            gameObject.GetComponent<SpriteRenderer>().color = new Color32(243, 255, 180, 255);


            GameObject instanceText = Instantiate(Resources.Load(locationName), collision.transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            // Places the floating text at a quarter of the screen width and at screen middle +
            // world y × (Screen.height / 15.4) + 40 px. Example: height 1540 and pickup y 2 give
            // 770 + 200 + 40 = 1010.
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (collision.transform.position.y * (Screen.height / 15.4f)) + 40f);

            Text textLocation = instanceText.GetComponentInChildren<Text>();
            textLocation.text = "INVINCIBLE";
            // Integer division, so a 1080-px-wide screen gives size 63.
            textLocation.fontSize = Screen.width / 17;
            textLocation.color = new Color32(255, 203, 137, 255);

            PlayerPrefs.SetInt("beerCollected", PlayerPrefs.GetInt("beerCollected") + 1);
            CheckAchievements();

            // The duration is read after the pickup was handled; Destroy only takes effect at the
            // end of the frame, so its components are still readable here.
            Invoke("NoInvincible", collision.gameObject.GetComponent<BuffDuration>().buffDuration);
            Destroy(collision.gameObject);
        }

        if (collision.gameObject.tag == "walkOnWater")
        {
            string locationName = "ParticlePrefab/PearlText";
            string ringCollect = "ParticlePrefab/PearlRing";
            audioManager.Play("powerUp");
            ShowBarraPowerUp(collision.gameObject.GetComponent<BuffDuration>().buffDuration, 1);
            Instantiate(Resources.Load(ringCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            gameObject.GetComponent<_2dxFX_4Gradients>().enabled = true;
            GameObject instanceText = Instantiate(Resources.Load(locationName), collision.transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (collision.transform.position.y * (Screen.height / 15.4f)) + 40f);

            Text textLocation = instanceText.GetComponentInChildren<Text>();
            textLocation.text = "WATER WALKER";
            textLocation.fontSize = Screen.width / 17;
            textLocation.color = new Color32(100, 216, 174, 255);
            walkOnWater = true;
            // Turns on the collider of the scene object named "WalkOnWater", which must be active
            // for GameObject.Find to return it; it then acts as a platform until notWalkOnWater
            // turns it off.
            GameObject.Find("WalkOnWater").GetComponent<BoxCollider2D>().enabled = true;
            

            // Cancelling first makes a second pair of boots restart the full duration. Reading
            // BuffDuration after Destroy still works because destruction is deferred to the end of
            // the frame.
            CancelInvoke("notWalkOnWater");
            Destroy(collision.gameObject);
            Invoke("notWalkOnWater", collision.gameObject.GetComponent<BuffDuration>().buffDuration);

            PlayerPrefs.SetInt("bootsCollected", PlayerPrefs.GetInt("bootsCollected") + 1);
            CheckAchievements();
        }

        // Levitate: bar index 2. Setting LessGravity switches Update to the low-gravity formulas
        // from the next frame.
        if (collision.gameObject.tag == "lessGravity")
        {
            ShowBarraPowerUp(collision.gameObject.GetComponent<BuffDuration>().buffDuration, 2);
            string locationName = "ParticlePrefab/PearlText";
            string ringCollect = "ParticlePrefab/PearlRing";
            audioManager.Play("powerUp");
            gameObject.GetComponent<_2dxFX_ColorRGB>().enabled = true;
            Instantiate(Resources.Load(ringCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);

            GameObject instanceText = Instantiate(Resources.Load(locationName), collision.transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (collision.transform.position.y * (Screen.height / 15.4f)) + 40f);

            Text textLocation = instanceText.GetComponentInChildren<Text>();
            textLocation.text = "LEVITATE";
            textLocation.fontSize = Screen.width / 17;
            textLocation.color = new Color32(255, 255, 255, 200);

            PlayerPrefs.SetInt("levitateCollected", PlayerPrefs.GetInt("levitateCollected") + 1);
            CheckAchievements();
            LessGravity = true;
            // Cancelling first makes a repeated levitate pickup restart its timer rather than end
            // at the earlier time.
            CancelInvoke("notLessGravity");
            Destroy(collision.gameObject);
            Invoke("notLessGravity", collision.gameObject.GetComponent<BuffDuration>().buffDuration);
            

        }

        // One pearl adds to both the running total and this run's count; the floating text sits 30
        // px above the computed height.
        if (collision.gameObject.tag == "pearl")
        {
            pearlNumber++;
            sessionPearlNumber++;
            pearlContainer.text = pearlNumber.ToString();
            string ringCollect = "ParticlePrefab/PearlRing";
            string pearlCollect = "ParticlePrefab/PearlParticle";
            string locationName = "ParticlePrefab/PearlText";
            audioManager.Play("pearl");
            Instantiate(Resources.Load(ringCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            Instantiate(Resources.Load(pearlCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            GameObject instanceText = Instantiate(Resources.Load(locationName), collision.transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (collision.transform.position.y * (Screen.height / 15.4f)) + 30f);

            Text textPearl = instanceText.GetComponentInChildren<Text>();
            textPearl.fontSize = Screen.width / 18;
            Destroy(collision.gameObject);
            PlayerPrefs.SetInt("pearlCollected", PlayerPrefs.GetInt("pearlCollected") + 1);
            CheckAchievements();
        }

        if (collision.gameObject.tag == "pearlChest")
        {
            // Ceil of a value in 4..8 gives 4 to 8, e.g. 5.3 becomes 6; 4 only comes from an exact
            // 4.
            int howMuchPearlGain = (int)Mathf.Ceil(Random.Range(4f, 8f));

            pearlNumber += howMuchPearlGain;
            sessionPearlNumber += howMuchPearlGain;
            sessionChestNumber++;
            pearlContainer.text = pearlNumber.ToString();
            string ringCollect = "ParticlePrefab/PearlRing";
            string pearlCollect = "ParticlePrefab/PearlParticle";
            string locationName = "ParticlePrefab/PearlText";
            audioManager.Play("chestDaily");
            audioManager.Play("doblon");
            Instantiate(Resources.Load(ringCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            Instantiate(Resources.Load(pearlCollect), collision.transform.position, Quaternion.identity, cameraScript.currentSceneRoot);
            GameObject instanceText = Instantiate(Resources.Load(locationName), collision.transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            instanceText.GetComponentInChildren<Text>().text = "+" + howMuchPearlGain.ToString();
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (collision.transform.position.y * (Screen.height / 15.4f)) + 30f);


            Text textPearl = instanceText.GetComponentInChildren<Text>();
            textPearl.fontSize = Screen.width / 14;

            // The chest is not destroyed, only its animator is started; the gain is shown as "+n"
            // in the floating text.
            collision.gameObject.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("chestCollected", PlayerPrefs.GetInt("chestCollected") + 1);
            CheckAchievements();
        }

        // Same death sequence as in OnCollisionEnter2D, for enemies that use trigger colliders.
        if (collision.gameObject.tag == "enemy" && invincible == false)
        {
            sailorRigidbody.velocity = new Vector2(0f, 0f);
            if (LessGravity == true)
            {
                sailorRigidbody.gravityScale = 4.1f + (maxSpeed / 8);
                LessGravity = false;
            }

            dead = true;
            maxSpeed = 0f;
            sailorRigidbody.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);
            GetComponent<BoxCollider2D>().enabled = false;

            FlashScreen();

            if (audioManager != null)
            {
                audioManager.Play("death");
            }
        }

        // Invincible trigger hit: the enemy is marked dead, stops travelling and falls with
        // gravity 8. An impulse of mass × v changes its velocity by v, so it rises at 12.5, or at
        // 2 for "pipistrello".
        if (collision.gameObject.tag == "enemy" && invincible == true)
        {
            Enemy_controller enemyController = collision.gameObject.GetComponent<Enemy_controller>();
            enemyController.linearSpeed = false;
            enemyController.linearVelocity = new Vector2(0f, 0f);
            enemyController.gravitySubject = true;
            enemyController.stopTravel = true;
            enemyController.dead = true;
            audioManager.Play("hit");
            enemyController.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
            if (enemyController.enemyName != "pipistrello")
            {
                collision.attachedRigidbody.AddForce(Vector2.up * 12.5f * collision.attachedRigidbody.mass, ForceMode2D.Impulse);
                _2dxFX_Color[] components = collision.gameObject.GetComponentsInChildren<_2dxFX_Color>();
                for (int i = 0; i < components.Length; i++)
                {
                    components[i].enabled = true;
                }

            }
            else
            {
                collision.attachedRigidbody.AddForce(Vector2.up * 2f * collision.attachedRigidbody.mass, ForceMode2D.Impulse);

            }
            enemyController.gravityScaling = 8;

            SpawnRingMedio();
            // The enemy root must carry a _2dxFX_Color component, because this line enables it
            // without a null check.
            collision.gameObject.GetComponent<_2dxFX_Color>().enabled = true;
            CheckWhatEnemyYouKilled(enemyController.enemyName);
            Debug.Log(enemyController.enemyName);
        }
    }

    /// <summary>
    /// Undoes the beer pickup: turns off the burning effect, sets the tint back to white and
    /// removes the particle child held in birra.
    /// </summary>
    public void NoInvincible()
    {
        gameObject.GetComponent<_2dxFX_BurningFX>().enabled = false;
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        Destroy(birra.gameObject);
        invincible = false;
    }

    /// <summary>
    /// Ends water walking by turning off the gradient effect, the "WalkOnWater" collider and the
    /// splash particles.
    /// </summary>
    public void notWalkOnWater()
    {
        gameObject.GetComponent<_2dxFX_4Gradients>().enabled = false;
        walkOnWater = false;
        GameObject.Find("WalkOnWater").GetComponent<BoxCollider2D>().enabled = false;
        spruzzo.Stop();
    }


    /// <summary>
    /// Only clears the flag and effect; Update switches gravity back to the normal formula on its
    /// next frame.
    /// </summary>
    public void notLessGravity()
    {
        gameObject.GetComponent<_2dxFX_ColorRGB>().enabled = false;
        LessGravity = false;
    }

    /// <summary>
    /// Called 0.05 s after a near miss. Integer Random.Range(1, 5) gives 1..4, one per message, and
    /// the font divisor truncates to 14 or 15, e.g. 1080 px wide gives size 77 or 72.
    /// </summary>
    public void NearEnemy()
    {
        string locationName = "ParticlePrefab/PearlText";
        int randomText = Random.Range(1, 5);
        if (dead == false)
        {
            SpawnRingMedio();
            GameObject instanceText = Instantiate(Resources.Load(locationName), transform.position, Quaternion.identity, GameObject.Find("Canvas").transform) as GameObject;
            // The text is raised by 13% of the screen height above the player's projected height,
            // higher than the pickup texts' fixed 30 or 40 px.
            instanceText.transform.position = new Vector3(Screen.width / 4, Screen.height / 2 + (transform.position.y * (Screen.height / 15.4f)) + Screen.height * 0.13f);

            Text textPearl = instanceText.GetComponentInChildren<Text>();
            textPearl.fontSize = Screen.width / (int)Random.Range(14f, 16f);
            switch (randomText)
            {
                case 1:
                    textPearl.text = "GOOD!";
                    break;
                case 2:
                    textPearl.text = "PERFECT!";
                    break;
                case 3:
                    textPearl.text = "CLEAN!";
                    break;
                case 4:
                    textPearl.text = "CLOSE!";
                    break;
            }
            PlayerPrefs.SetInt("NumberPerfect",PlayerPrefs.GetInt("NumberPerfect")+1);
        }
    }


    /// <summary>
    /// Shows the power-up bar for tempo seconds: resets the overlay to the backing bar's full size,
    /// sets the icon and colour for index 0, 1 or 2, starts the shrink loop and schedules the hide.
    /// </summary>
    private void ShowBarraPowerUp(float tempo, int powerUp)
    {
        tempoPowerUpAttuale = tempo;
        tempoPowerUpInstance = tempo;
        barraPowerUpSotto.SetActive(true);
        // The overlay starts at the backing bar's full size; ShrinkBar then narrows only its
        // width.
        barraPowerUpSopra.rectTransform.sizeDelta = new Vector2(barraPowerUpSottoImage.rectTransform.sizeDelta.x, barraPowerUpSottoImage.rectTransform.sizeDelta.y);
        immaginePowerUp.overrideSprite = immaginiPowerUp[powerUp];
        if (powerUp == 0)
        {
            barraPowerUpSopra.color = new Color32(246, 231, 172, 255);
        }
        else if (powerUp == 1)
        {
            barraPowerUpSopra.color = new Color32(90, 216, 165, 255);
        }
        else if (powerUp == 2)
        {
            barraPowerUpSopra.color = new Color32(255, 255, 255, 200);
        }
         
        // The icon is shown at its sprite's pixel size divided by 1.4. Example: 140 px becomes 100
        // px.
        immaginePowerUp.rectTransform.sizeDelta = new Vector2(immaginePowerUp.overrideSprite.rect.width / 1.4f, immaginePowerUp.overrideSprite.rect.height / 1.4f);
        // A power-up shown while another's bar still shrinks replaces that bar and its timer.
        CancelInvoke("ShrinkBar");
        CancelInvoke("DontShowBarraPowerUp");
        ShrinkBar();
        Invoke("DontShowBarraPowerUp", tempo);
    }

    

    /// <summary>
    /// Every 0.04 s of scaled time the overlay width is set to full width × remaining / total.
    /// Example: total 5 s with 2.5 s left gives half width. The loop stops rescheduling once the
    /// remaining time is 0 or less.
    /// </summary>
    private void ShrinkBar()
    {
        if (tempoPowerUpInstance > 0f)
        {
            barraPowerUpSopra.rectTransform.sizeDelta = new Vector2(barraPowerUpSottoImage.rectTransform.sizeDelta.x * (tempoPowerUpInstance / tempoPowerUpAttuale), barraPowerUpSottoImage.rectTransform.sizeDelta.y);
            Invoke("ShrinkBar", 0.04f);
        }
        tempoPowerUpInstance -= 0.04f;
    }


    /// <summary>
    /// Also called from Start, so the bar is hidden until the first power-up.
    /// </summary>
    private void DontShowBarraPowerUp()
    {
        barraPowerUpSotto.SetActive(false);
    }


    /// <summary>
    /// Only activates the tutorial object; InitializeGameData has already set time scale to 0
    /// before calling it.
    /// </summary>
    private void ShowTutorial()
    {
        tutorialContainer.SetActive(true);
    }
}
