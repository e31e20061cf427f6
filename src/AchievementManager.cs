using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the mission list and the three current missions: slot 0 a distance mission, slot 1 a kill
/// or touch one, slot 2 a collect one. A mission is done once the PlayerPrefs string under its name
/// is "done". It lives across scenes.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public List<Achievement> achievements;
    public Achievement[] actualAchievement = new Achievement[3];

    // The mission types each slot takes, and the counters that slot zeroes, as
    // Player_controller.AzzeraAchievements zeroes them.
    private readonly string[][] slotTypes =
    {
        new[] { "distance" },
        new[] { "kill", "touch" },
        new[] { "collect" }
    };
    private readonly string[][] slotPlayerPrefs =
    {
        new[] { "distance" },
        new[] { "killFish", "killShark", "killUrchins", "killPiranha", "perfectShark", "perfectTonno", "perfectTentacolo", "perfectFish" },
        new[] { "chestCollected", "pearlCollected", "beerCollected", "levitateCollected", "bootsCollected" }
    };

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A mission's name differs from its counter's key, as PlayerPrefs holds one value a key.
        achievements = new List<Achievement>
        {
            new Achievement("distance100", "distance", "Run 100 m in one run", "single", "distance", 100, 10),
            new Achievement("distance500", "distance", "Run 500 m in total", "cumulative", "distance", 500, 20),
            new Achievement("distance300", "distance", "Run 300 m in one run", "single", "distance", 300, 30),
            new Achievement("distance2000", "distance", "Run 2000 m in total", "cumulative", "distance", 2000, 40),
            new Achievement("distance600", "distance", "Run 600 m in one run", "single", "distance", 600, 50),
            new Achievement("killFish3", "kill", "Kill 3 fish", "cumulative", "killFish", 3, 15),
            new Achievement("perfectFish3", "touch", "Pass close to 3 fish in one run", "single", "perfectFish", 3, 15),
            new Achievement("killUrchins3", "kill", "Kill 3 sea urchins", "cumulative", "killUrchins", 3, 20),
            new Achievement("perfectShark2", "touch", "Pass close to 2 sharks in one run", "single", "perfectShark", 2, 20),
            new Achievement("killShark2", "kill", "Kill 2 sharks", "cumulative", "killShark", 2, 25),
            new Achievement("perfectTonno5", "touch", "Pass close to 5 tunas", "cumulative", "perfectTonno", 5, 25),
            new Achievement("killPiranha3", "kill", "Kill 3 piranhas in one run", "single", "killPiranha", 3, 30),
            new Achievement("perfectTentacolo5", "touch", "Pass close to 5 tentacles", "cumulative", "perfectTentacolo", 5, 30),
            new Achievement("pearl10", "collect", "Collect 10 pearls in one run", "single", "pearlCollected", 10, 10),
            new Achievement("chest3", "collect", "Open 3 pearl chests", "cumulative", "chestCollected", 3, 20),
            new Achievement("beer2", "collect", "Drink 2 beers", "cumulative", "beerCollected", 2, 20),
            new Achievement("boots2", "collect", "Get 2 water boots in one run", "single", "bootsCollected", 2, 25),
            new Achievement("levitate3", "collect", "Get 3 levitations", "cumulative", "levitateCollected", 3, 25),
            new Achievement("pearl200", "collect", "Collect 200 pearls in total", "cumulative", "pearlCollected", 200, 50),
            // Stands in a slot whose missions are all done; nothing counts its PlayerPrefs key.
            new Achievement("AchievementCompleted", "completed", "All missions completed", "cumulative", "AchievementCompleted", 1, 0)
        };
        PickFirstThreeAchievements();
    }

    /// <summary>
    /// Each slot gets the first mission of its kinds not yet done, else "AchievementCompleted".
    /// </summary>
    public void PickFirstThreeAchievements()
    {
        for (int slot = 0; slot < 3; slot++)
        {
            actualAchievement[slot] = achievements.Find(a => a.GetAchievementName() == "AchievementCompleted");
            foreach (Achievement achievement in achievements)
            {
                if (System.Array.IndexOf(slotTypes[slot], achievement.GetTipoAchievement()) >= 0
                    && PlayerPrefs.GetString(achievement.GetAchievementName()) != "done")
                {
                    actualAchievement[slot] = achievement;
                    break;
                }
            }
        }
    }

    public void AchievementDone(Achievement achievement)
    {
        achievement.SetStatus("done");
        PlayerPrefs.SetString(achievement.GetAchievementName(), "done");
    }

    public void ResetPlayerPrefsCategory(int slot)
    {
        foreach (string counter in slotPlayerPrefs[slot])
        {
            PlayerPrefs.SetInt(counter, 0);
        }
    }
}
