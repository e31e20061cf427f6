using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Sits on GameData, which lives across scenes. It loads the saved data when the game starts and
/// writes it back on request.
/// </summary>
public class MainMenu_controller : MonoBehaviour
{
    public SuperSailorRunDatabase gameInfo;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The same path that Camera_controller writes, so every save and this load meet on one file.
        if (File.Exists(Application.persistentDataPath + "/playerinfo.dat"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            FileStream file = File.OpenRead(Application.persistentDataPath + "/playerinfo.dat");
            gameInfo = (SuperSailorRunDatabase)binary.Deserialize(file);
            file.Close();
        }
        else
        {
            gameInfo = new SuperSailorRunDatabase();
        }
    }

    public void serializeFile(string fileName)
    {
        BinaryFormatter binary = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
        binary.Serialize(file, gameInfo);
        file.Close();
    }
}
