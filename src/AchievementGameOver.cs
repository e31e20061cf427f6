/*
 * Shows the three current achievements from AchievementManager with their PlayerPrefs progress,
 * pays out the pearl reward of each one marked "done", then resets those counters, asks the
 * manager for new achievements, redraws the replaced slots and loads the GameOver scene. Control
 * moves through timed Invoke calls: Start, then StartTheAssignment after one second, which
 * alternates with AddPerleText until the queue of finished achievements is empty, then
 * ReplaceCompletedAchievement, ChangeMission and GoToGameOver. The queue listaCompleti, the shown
 * counter perleText and the slot markers in indexAchivementCompleted are filled by the first
 * drawing and read by the later steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AchievementGameOver : MonoBehaviour
{
    public AchievementManager achievementManager;
    public Image[] missionIcons;
    public Text [] missionName;
    public Text [] missionReward;
    public Text[] missionPercentageCompleted;
    public Image[] missionBars;
    public Image[] missionCompleted;
    public Text pearlText;
    public MainMenu_controller gameData;
    private AudioManager audioManager;

    public Animator[] missionAnimator;
    /// <summary>
    /// Pearl count currently displayed; it trails totalPearl and counts up one step at a time.
    /// </summary>
    private int perleText;
    private List<Achievement> listaCompleti;
    /// <summary>
    /// Slot i holds i+1 when that slot was done on first drawing and 0 otherwise, so a nonzero
    /// value marks a slot to replace.
    /// </summary>
    private int[] indexAchivementCompleted = new int[3];


    private void Start()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        gameData = GameObject.Find("GameData").GetComponent<MainMenu_controller>();
        listaCompleti = new List<Achievement>();
        pearlText.text = gameData.gameInfo.totalPearl.ToString();
        perleText = gameData.gameInfo.totalPearl;
        achievementManager = GameObject.Find("AchievementManager").GetComponent<AchievementManager>();
        audioManager.Play("panelEnter");
        AssignMissionInitial();
    }

    private void AssignMissionInitial()
    {
        
        for (int a=0; a < 3; a++)
        { 
            AssignMissionText(a);
        }
        Invoke("StartTheAssignment", 1);
    }


    private void AssignMissionText(int i)
    {
        missionName[i].text = achievementManager.actualAchievement[i].GetDescription().ToUpper();
        missionReward[i].text = achievementManager.actualAchievement[i].GetReward().ToString();

        missionIcons[i].overrideSprite = Resources.Load<Sprite>("Icons/" + achievementManager.actualAchievement[i].GetAchievementName());
        float actualAmount = PlayerPrefs.GetInt(achievementManager.actualAchievement[i].GetPlayerPrefs());
        float amountRequired = achievementManager.actualAchievement[i].GetAmountRequired();
        // Progress as a fraction: 30 of 50 gives 0.6, which makes a bar 120 wide out of 200.
        float percentageCompleted = actualAmount / amountRequired;
        if (achievementManager.actualAchievement[i].GetStatus() == "done")
        {
            percentageCompleted = 1;
            missionPercentageCompleted[i].text = amountRequired.ToString() + "-" + amountRequired.ToString();
            listaCompleti.Add(achievementManager.actualAchievement[i]);
            indexAchivementCompleted[i] = i+1;

        }
        else
        {
            missionPercentageCompleted[i].text = actualAmount.ToString() + "-" + amountRequired.ToString();
            missionCompleted[i].gameObject.SetActive(false);
        }
        // An achievement named "AchievementCompleted" shows no counter and a zero-sized bar.
        if(achievementManager.actualAchievement[i].GetAchievementName() != "AchievementCompleted")
        {
            missionBars[i].rectTransform.sizeDelta = new Vector2(200 * percentageCompleted, 12);
        }
        else
        {
            missionPercentageCompleted[i].text = string.Empty;
            missionBars[i].rectTransform.sizeDelta = new Vector2(0, 0);
        }
       
    }

    /// <summary>
    /// Redraws a slot after the manager has replaced its achievement, so the status is ignored and
    /// the completion mark is always hidden.
    /// </summary>
    private void AssignMissionTextLater(int i)
    {
        missionName[i].text = achievementManager.actualAchievement[i].GetDescription().ToUpper();
        missionReward[i].text = achievementManager.actualAchievement[i].GetReward().ToString();
        missionIcons[i].overrideSprite = Resources.Load<Sprite>("Icons/" + achievementManager.actualAchievement[i].GetAchievementName());
        float actualAmount = PlayerPrefs.GetInt(achievementManager.actualAchievement[i].GetPlayerPrefs());
        float amountRequired = achievementManager.actualAchievement[i].GetAmountRequired();
        float percentageCompleted = actualAmount / amountRequired;
        missionCompleted[i].gameObject.SetActive(false);
        if (achievementManager.actualAchievement[i].GetAchievementName() != "AchievementCompleted")
        {
            missionPercentageCompleted[i].text = actualAmount.ToString() + "-" + amountRequired.ToString();
            missionBars[i].rectTransform.sizeDelta = new Vector2(200 * percentageCompleted, 12);
        }
        else
        {
            missionPercentageCompleted[i].text = string.Empty;
            missionBars[i].rectTransform.sizeDelta = new Vector2(0, 0);
        }

    }
   

   /// <summary>
   /// Picks the completion mark from the type of the queue head, not from its slot: distance 0,
   /// kill or touch 1, collect 2, anything else 3.
   /// </summary>
   private int CheckIndex()
    {
        if (listaCompleti[0].GetTipoAchievement() == "distance")
        {
            return 0;
        }
        else if (listaCompleti[0].GetTipoAchievement() == "kill" || listaCompleti[0].GetTipoAchievement() == "touch")
        {
            return 1;
        }
        else if (listaCompleti[0].GetTipoAchievement() == "collect")
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }


    private void StartTheAssignment()
    {
        // Pays the head of the queue: the reward goes into totalPearl at once and AddPerleText
        // then catches the display up, calling back here when done, so finished achievements are
        // paid one after another.
        if (listaCompleti.Count != 0 && listaCompleti[0].GetStatus() == "done")
        {
            missionCompleted[CheckIndex()].gameObject.SetActive(true);
            audioManager.Play("trumpet");
            gameData.gameInfo.totalPearl = gameData.gameInfo.totalPearl + listaCompleti[0].GetReward();
            Invoke("AddPerleText", 1);

            // The sound starts just before the counting begins at one second.
            Invoke("StartAudioDoblon", 0.9f);

            listaCompleti.RemoveAt(0);
        }
        else
        {
           ReplaceCompletedAchievement();
        }
 
    }

    private void StartAudioDoblon()
    {
        audioManager.Play("doblon");
    }

    private void AddPerleText()
    {
        // Example: shown 10 and total 13 gives three ticks 0.1 s apart, then the next payout after
        // one second.
        if (perleText < gameData.gameInfo.totalPearl)
        {

            perleText = perleText + 1;
            pearlText.text = perleText.ToString();

            Invoke("AddPerleText", 0.1f);
        }
        else
        {
            Invoke("StartTheAssignment", 1);
        }
    }
    private void GoToGameOver()
    {
        SceneManager.LoadSceneAsync("GameOver");
    }


    private void ReplaceCompletedAchievement()
    {
        for (int a=0; a < 3; a++)
        {
            if(achievementManager.actualAchievement[a].GetStatus() == "done")
            {
                missionAnimator[a].enabled = true;
            }
        }
        // Counters are reset while actualAchievement still holds the finished achievements;
        // ChangeMission replaces them half a second later.
        ResetAchievementPlayerPrefs();
        Invoke("ChangeMission", 0.5f);
    }
    private void ChangeMission()
    {
        achievementManager.PickFirstThreeAchievements();
       // Only slots marked during the first drawing are redrawn and animated in.
       for ( int a = 1; a < 4; a++ )
        {
            if(indexAchivementCompleted[a-1] != 0)
            {
                AssignMissionTextLater(a-1);
                missionAnimator[a-1].SetTrigger("appear");
            }
            
        }
        // Leaves time for the appear animations before the scene changes.
        Invoke("GoToGameOver", 1.5f);
    }

    private void ResetAchievementPlayerPrefs()
    {
        for(int a = 0; a < 3; a++)
        {
            if(achievementManager.actualAchievement[a].GetStatus() == "done")
            {
                achievementManager.ResetPlayerPrefsCategory(a);
            }
                
        }
    }



}
