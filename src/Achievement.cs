/*
 * Stores one achievement's definition, set once by the constructor, plus a status string that
 * other code sets and reads; every value is exposed through plain getters.
 */
using UnityEngine;

public class Achievement
{
    private string name;
    private string description;
    private string tipoAchievement;
    private string status;
    /// <summary>
    /// Key under which the progress count for this achievement is kept in PlayerPrefs.
    /// </summary>
    private string nomePlayerPrefs; 
    private int amount;
    private int reward;
    private int percentageComplete;
    private string cumulativeOrSingle;

    /// <summary>
    /// Arguments come in the order name, type, description, cumulative flag, key, amount, reward,
    /// which differs from the field order.
    /// </summary>
    public Achievement(string nome, string tipo,string descrizione, string cumulative, string playerPrefs, int quantita, int ricompensa)
    {
        name = nome;
        tipoAchievement = tipo;
        description = descrizione;
        nomePlayerPrefs = playerPrefs;
        amount = quantita;
        reward = ricompensa;
        cumulativeOrSingle = cumulative;
    }


    public string GetPlayerPrefs()
    {
        return nomePlayerPrefs;
    }

    public string GetCumulative()
    {
        return cumulativeOrSingle;
    }

    public void SetStatus(string stat)
    {
        status = stat;
    }

    /// <summary>
    /// Stays null until SetStatus is called; callers compare it with "done".
    /// </summary>
    public string GetStatus()
    {
        return status;
    }

    public string GetAchievementName()
    {
        return name;
    }

    public string GetTipoAchievement()
    {
        return tipoAchievement;
    }

    public string GetDescription()
    {
        return description;
    }

    public int GetAmountRequired()
    {
        return amount;
    }

    public int GetReward()
    {
        return reward;
    }
}
