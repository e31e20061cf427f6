/*
 * Runs a once-a-day treasure chest used in the main menu or the shop. Time is kept as a seconds
 * count from the start of the current year: CalculateTimeMonthBefore adds the seconds of the
 * months already past, and each check adds the day, hour, minute and second. CheckReward
 * re-invokes itself every second and switches between the ready chest and a countdown to 24 hours
 * after the last claim, which is stored in PlayerPrefs "LastRewardTime". ClickOnChest records the
 * claim, adds pearls to the shared gameInfo, updates both pearl labels and saves through
 * MainMenu_controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class DailyReward : MonoBehaviour {

    [Space]
    public Button rewardButton;
    public Text displayText;
    public Text timerTextUI;
    public Text pearls;
    public Text pearlsMain;
    
    public Button chest;
    public GameObject PearlAmountText;

    public GameObject rewardContainer;

    public Image chestReady;
    public Image chestSfondo;

    public Image ring;


	public int secondsToWait = 10;
    public bool canGetReward = true;
    /// <summary>
    /// Base pearls per claim. ClickOnChest adds 0 to 9 more, so each claim gives 20 to 29.
    /// </summary>
    int perleReward = 20;

    /// <summary>
    /// Seconds since the last claim. CanGetReward and CheckReward both write it, and CheckReward
    /// uses it up while building the countdown.
    /// </summary>
    int difference;
    ulong milisec;
    float milisecToWait;
    float secondsLeft;
    public MainMenu_controller gameData;
    int lastTimeReward;
    int timeMonthBefore;

    public AudioManager audioManager;

    void Start ()
    {
        // Must run before CheckReward, which depends on its offset, and only once, because it adds
        // onto the field.
        CalculateTimeMonthBefore();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        


        gameData = GameObject.Find("GameData").GetComponent<MainMenu_controller>();
        pearls.text = gameData.gameInfo.totalPearl.ToString();
        //check if the dailyreward is in the main menu or the shop
        if (pearlsMain != null)
        {
            pearlsMain.text = gameData.gameInfo.totalPearl.ToString();
        }

        // GetInt returns 0 when the key was never set, and CanGetReward treats 0 as never claimed.
        lastTimeReward = PlayerPrefs.GetInt("LastRewardTime");

        CheckReward();
    }

    void CalculateTimeMonthBefore()
    {
        int i = 1;
        // Sums the whole months before the current one. In March of a non-leap year this is (31 +
        // 28) * 86400 = 5097600.
        while (i < System.DateTime.Now.Month)
        {
            timeMonthBefore += 86400 * System.DateTime.DaysInMonth(System.DateTime.Now.Year, i);
            i++;
        }
        Debug.Log(this.timeMonthBefore);
    }
    void CheckReward()
    {
        canGetReward = CanGetReward();
        if (canGetReward)
        {
            rewardButton.GetComponent<Button>().enabled = true;
            displayText.transform.localPosition = new Vector3(displayText.transform.localPosition.x,-13,displayText.transform.localPosition.z);

            displayText.text = "GET YOUR TREASURE!";
            displayText.enabled = false;
            timerTextUI.enabled = false;
            chestReady.gameObject.SetActive(true);
            chestSfondo.gameObject.SetActive(true);
        }
        else
        {
            rewardButton.GetComponent<Button>().enabled = false;
            string timerTextString = string.Empty;
            // Uses the same clock as CanGetReward. The day counts from 1, which is consistent as
            // long as every stored and current value is built the same way.
            int actualTimeInSeconds = this.timeMonthBefore+ System.DateTime.Now.Day * 86400 + System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;

            
             difference = actualTimeInSeconds- this.lastTimeReward;
          

            // A negative gap means the stored time is ahead of the current count, as when the
            // count restarts in January. The stored time is then reset to now and saved, so the
            // 24-hour wait starts over.
            if (difference < 0)
            {
                this.lastTimeReward = actualTimeInSeconds;
                PlayerPrefs.SetInt("LastRewardTime",lastTimeReward);
                difference = 0;
            }

            // Shows the time left until 24 hours have passed. For example, 3723 seconds since the
            // claim gives 22h; 123 seconds remain, giving 57m; 3 remain, giving 56s.
            timerTextString = timerTextString + (23 - difference / 3600 ).ToString() + "h ";
            difference -= (difference / 3600) * 3600;
            timerTextString = timerTextString + (59 - difference / 60).ToString() + "m ";
            difference -= (difference / 60) * 60;
            timerTextString = timerTextString + (59 - difference).ToString() + "s";
            timerTextUI.enabled = true;
            this.timerTextUI.text = timerTextString;
        }

        // Polls once a second for as long as the component is alive.
        Invoke("CheckReward", 1);

    }
    public void GetReward()
    {
        if (canGetReward)
        {
            rewardContainer.SetActive(true);
        }
    }
    bool CanGetReward()
    {
        // 0 is the PlayerPrefs default, so a player who has never claimed can claim at once.
        if (this.lastTimeReward == 0)
        {
            return true;
        }

        int actualTimeInSeconds = this.timeMonthBefore + System.DateTime.Now.Day * 86400 + System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
        difference = actualTimeInSeconds - this.lastTimeReward;
        // The reward becomes claimable once 86400 seconds, a full day, have passed.
        if (difference >= 86400)
            return true;

        return false;

    }

    public void ClickOnChest()
    {
        if (canGetReward)
        {
            // The same clock as the checks: the months already passed this year, then the day.
            lastTimeReward = this.timeMonthBefore + System.DateTime.Now.Day * 86400 + System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;

            PlayerPrefs.SetInt("LastRewardTime", lastTimeReward);
            canGetReward = false;

            // pearl
            int pearlReward = perleReward + UnityEngine.Random.Range(0, 10);
            // The gain is added to the shared total and saved through serializeFile below, so it
            // persists.
            gameData.gameInfo.totalPearl += pearlReward;

            //show pearl assigned in text

            pearls.text = gameData.gameInfo.totalPearl.ToString();

            ring.GetComponent<Animator>().enabled = true;

            //show the pearls if i'm in the shop scene
            if (pearlsMain != null)
            {
                pearlsMain.text = gameData.gameInfo.totalPearl.ToString();
            }

            //display the money winned to the class

            Vector3 pearlPosition = chest.transform.position + new Vector3(-30, 60, 0);

            // Spawns the floating amount label as a child of the chest, offset up and to the left.
            GameObject pearlTextToShow = Instantiate(PearlAmountText, pearlPosition, Quaternion.identity, chest.transform);
            pearlTextToShow.GetComponentInChildren<Text>().text = "+ " + pearlReward.ToString();


            //display text

            displayText.enabled = true;
            displayText.text = "NEXT TREASURE IN:";
            displayText.transform.localPosition = new Vector3(displayText.transform.localPosition.x, 4, displayText.transform.localPosition.z);
            chestReady.gameObject.SetActive(false);
            chestSfondo.gameObject.SetActive(false);

            //save in the class the daily reward
            gameData.serializeFile("playerinfo.dat");


            chest.GetComponent<Animator>().SetTrigger("open");
            Debug.Log("We got our 'Daily' Reward!");
            audioManager.Play("chestDaily");
            audioManager.Play("doblon");


            Invoke("CloseReward", 1.2f);

        }
    }

    void CloseReward()
    {
        rewardContainer.SetActive(false);
    }
    public void ResetTime()
    {

        int actualTimeInSeconds = this.timeMonthBefore + System.DateTime.Now.Day * 86400 + System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;


        // Moves the last claim back to 2 seconds short of a day, so the reward unlocks about 2
        // seconds later. Only the field changes, not PlayerPrefs.
        lastTimeReward = actualTimeInSeconds - 86400 + 2;

    }
}
