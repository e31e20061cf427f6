using System;

/// <summary>
/// The saved data, written with BinaryFormatter to Application.persistentDataPath + "/playerinfo.dat".
/// A new one has the sound on and the first character.
/// </summary>
[Serializable]
public class SuperSailorRunDatabase
{
    public bool audio = true;
    public int totalPearl;
    public int maxDistance;
    public int currentDistance;
    public int sessionPearl;
    public int numberGamesPlayed;
    public int id;
    public string currentCharacter = "sailor";
}
