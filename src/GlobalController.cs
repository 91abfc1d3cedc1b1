/*
 * Holds the player's settings, level results, star counts, coins and purchases in one persistent
 * object and stores them as JSON. Awake loads any saved file into the fields and keeps the first
 * instance alive across scene loads through the static control reference, destroying later copies.
 * Start then applies defaults when NewGame is false and maps GameGraphicNum to a quality level.
 * Save copies every field into a PlayerData object and writes it, and Load reads it back. Each
 * persisted field must therefore be copied in both methods and exist in PlayerData under the same
 * name.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class GlobalController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances find it already set and destroy
    /// themselves.
    /// </summary>
    public static GlobalController control;

    public bool ActivationState = false;
    /// <summary>
    /// Not part of PlayerData, so it lives only in memory and starts empty again after the
    /// application restarts.
    /// </summary>
    public string LastLevelName;
    public int GameModNum;
    public int GameGraphicNum;
    public float EffectVolume;
    public float MusicVolume;
    /// <summary>
    /// When this is false after loading, Start replaces the graphics, mode and volume fields with
    /// defaults, so saved settings take effect only once NewGame is true.
    /// </summary>
    public bool NewGame;
    public bool WinLevel1;
    public bool WinLevel2;
    public bool WinLevel3;
    public bool WinLevel4;
    public bool WinLevel5;
    public bool WinLevel6;
    public bool WinLevel7;
    public bool WinLevel8;
    public bool WinLevel9;
    public bool WinLevel10;

    /// <summary>
    /// Each of the ten levels has one star count per difficulty; Save and Load copy the values as
    /// they are.
    /// </summary>
    public int Level1StarsEasy;
    public int Level1StarsMedium;
    public int Level1StarsHard;
    public int Level2StarsEasy;
    public int Level2StarsMedium;
    public int Level2StarsHard;
    public int Level3StarsEasy;
    public int Level3StarsMedium;
    public int Level3StarsHard;
    public int Level4StarsEasy;
    public int Level4StarsMedium;
    public int Level4StarsHard;
    public int Level5StarsEasy;
    public int Level5StarsMedium;
    public int Level5StarsHard;
    public int Level6StarsEasy;
    public int Level6StarsMedium;
    public int Level6StarsHard;
    public int Level7StarsEasy;
    public int Level7StarsMedium;
    public int Level7StarsHard;
    public int Level8StarsEasy;
    public int Level8StarsMedium;
    public int Level8StarsHard;
    public int Level9StarsEasy;
    public int Level9StarsMedium;
    public int Level9StarsHard;
    public int Level10StarsEasy;
    public int Level10StarsMedium;
    public int Level10StarsHard;


    public int coinCount;
    
    /// <summary>
    /// One flag per vehicle and health item; like the other fields, they reach disk only through
    /// Save.
    /// </summary>
    public bool purchasedVehicle0;
    public bool purchasedVehicle1;
    public bool purchasedVehicle2;
    public bool purchasedVehicle3;
    public bool purchasedVehicle4;
    public bool purchasedVehicle5;
    public bool purchasedVehicle6;
    public bool purchasedVehicle7;
    public bool purchasedVehicle8;
    public bool purchasedVehicle9;

    public bool purchasedHealth0;
    public bool purchasedHealth1;
    public bool purchasedHealth2;
    public bool purchasedHealth3;
    public bool purchasedHealth4;
    public bool purchasedHealth5;
    public int selectedHealthIndex;
    public int selectedProductIndex;

    /// <summary>
    /// Load runs before the singleton check, so a duplicate also reads the file before it is
    /// destroyed, and the surviving instance has its fields filled before its own Start runs.
    /// </summary>
    void Awake()
    {
        Load();
        // Sets a process-wide environment variable after the load has already run, and does so on
        // every instance, including duplicates that are about to be destroyed.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // The first instance registers itself and survives scene loads; any other instance is
        // destroyed, leaving the existing one with its current in-memory values.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Example: a save with NewGame false and GameGraphicNum 1 still ends with GameGraphicNum
        // 3, GameModNum 2 and both volumes at 1, because these defaults overwrite what Load read.
        if (!NewGame)
        {
            GameGraphicNum = 3;
            GameModNum = 2;
            EffectVolume = 1.0f;
            MusicVolume = 1.0f;
        }

        // Values 1, 2 and 3 select quality levels 0, 1 and 2; any other value leaves the current
        // quality level unchanged. The false argument tells Unity not to apply expensive changes
        // such as anti-aliasing immediately.
        if (GameGraphicNum == 1)
        {
            QualitySettings.SetQualityLevel(0, false);
        }
        if (GameGraphicNum == 2)
        {
            QualitySettings.SetQualityLevel(1, false);
        }
        if (GameGraphicNum == 3)
        {
            QualitySettings.SetQualityLevel(2, false);
        }
    }

    /// <summary>
    /// Builds a fresh PlayerData from the current fields and serializes it. A field that is not
    /// copied here and declared in PlayerData is not saved, and it will not come back on the next
    /// load.
    /// </summary>
    public void Save()
    {
        PlayerData data = new PlayerData();
        data.ActivationState = ActivationState;
        data.GameModNum = GameModNum;
        data.GameGraphicNum = GameGraphicNum;
        data.EffectVolume = EffectVolume;
        data.MusicVolume = MusicVolume;
        data.NewGame = NewGame;
        data.WinLevel1 = WinLevel1;
        data.WinLevel2 = WinLevel2;
        data.WinLevel3 = WinLevel3;
        data.WinLevel4 = WinLevel4;
        data.WinLevel5 = WinLevel5;
        data.WinLevel6 = WinLevel6;
        data.WinLevel7 = WinLevel7;
        data.WinLevel8 = WinLevel8;
        data.WinLevel9 = WinLevel9;
        data.WinLevel10 = WinLevel10;
        data.Level1StarsEasy = Level1StarsEasy;
        data.Level1StarsMedium = Level1StarsMedium;
        data.Level1StarsHard = Level1StarsHard;
        data.Level2StarsEasy = Level2StarsEasy;
        data.Level2StarsMedium = Level2StarsMedium;
        data.Level2StarsHard = Level2StarsHard;
        data.Level3StarsEasy = Level3StarsEasy;
        data.Level3StarsMedium = Level3StarsMedium;
        data.Level3StarsHard = Level3StarsHard;
        data.Level4StarsEasy = Level4StarsEasy;
        data.Level4StarsMedium = Level4StarsMedium;
        data.Level4StarsHard = Level4StarsHard;
        data.Level5StarsEasy = Level5StarsEasy;
        data.Level5StarsMedium = Level5StarsMedium;
        data.Level5StarsHard = Level5StarsHard;
        data.Level6StarsEasy = Level6StarsEasy;
        data.Level6StarsMedium = Level6StarsMedium;
        data.Level6StarsHard = Level6StarsHard;
        data.Level7StarsEasy = Level7StarsEasy;
        data.Level7StarsMedium = Level7StarsMedium;
        data.Level7StarsHard = Level7StarsHard;
        data.Level8StarsEasy = Level8StarsEasy;
        data.Level8StarsMedium = Level8StarsMedium;
        data.Level8StarsHard = Level8StarsHard;
        data.Level9StarsEasy = Level9StarsEasy;
        data.Level9StarsMedium = Level9StarsMedium;
        data.Level9StarsHard = Level9StarsHard;
        data.Level10StarsEasy = Level10StarsEasy;
        data.Level10StarsMedium = Level10StarsMedium;
        data.Level10StarsHard = Level10StarsHard;
        data.coinCount = coinCount;
        data.purchasedVehicle0 = purchasedVehicle0;
        data.purchasedVehicle1 = purchasedVehicle1;
        data.purchasedVehicle2 = purchasedVehicle2;
        data.purchasedVehicle3 = purchasedVehicle3;
        data.purchasedVehicle4 = purchasedVehicle4;
        data.purchasedVehicle5 = purchasedVehicle5;
        data.purchasedVehicle6 = purchasedVehicle6;
        data.purchasedVehicle7 = purchasedVehicle7;
        data.purchasedVehicle8 = purchasedVehicle8;
        data.purchasedVehicle9 = purchasedVehicle9;


        data.purchasedHealth0 = purchasedHealth0;
        data.purchasedHealth1 = purchasedHealth1;
        data.purchasedHealth2 = purchasedHealth2;
        data.purchasedHealth3 = purchasedHealth3;
        data.purchasedHealth4 = purchasedHealth4;
        data.purchasedHealth5 = purchasedHealth5;

        data.selectedHealthIndex = selectedHealthIndex;
        data.selectedProductIndex = selectedProductIndex;

        // JsonUtility writes PlayerData's public fields using their names as keys. WriteAllText
        // replaces any existing file, and an IO error here is not caught.
        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
    }
    /// <summary>
    /// Does nothing when the file is absent, so on a first run the fields keep the values set on
    /// the component.
    /// </summary>
    public void Load()
    {
        // Save builds the same path string; changing the file name in only one of the two places
        // would make Load stop finding saved data.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
            PlayerData data;
            // JsonUtility throws ArgumentException for text that is not valid JSON. In that case,
            // or when the result is null, the method returns and every field stays unchanged.
            try
            {
                data = JsonUtility.FromJson<PlayerData>(json);
            }
            catch (System.ArgumentException)
            {
                return;
            }
            if (data == null)
                return;
            // Keys missing from the file keep PlayerData's defaults of false or 0, and those
            // defaults are then copied over the current fields; for example, a file without a
            // coinCount key sets coinCount to 0.
            ActivationState = data.ActivationState;
            GameModNum = data.GameModNum;
            GameGraphicNum = data.GameGraphicNum;
            EffectVolume = data.EffectVolume;
            MusicVolume = data.MusicVolume;
            NewGame = data.NewGame;
            WinLevel1 = data.WinLevel1;
            WinLevel2 = data.WinLevel2;
            WinLevel3 = data.WinLevel3;
            WinLevel4 = data.WinLevel4;
            WinLevel5 = data.WinLevel5;
            WinLevel6 = data.WinLevel6;
            WinLevel7 = data.WinLevel7;
            WinLevel8 = data.WinLevel8;
            WinLevel9 = data.WinLevel9;
            WinLevel10 = data.WinLevel10;
            Level1StarsEasy = data.Level1StarsEasy;
            Level1StarsMedium = data.Level1StarsMedium;
            Level1StarsHard = data.Level1StarsHard;
            Level2StarsEasy = data.Level2StarsEasy;
            Level2StarsMedium = data.Level2StarsMedium;
            Level2StarsHard = data.Level2StarsHard;
            Level3StarsEasy = data.Level3StarsEasy;
            Level3StarsMedium = data.Level3StarsMedium;
            Level3StarsHard = data.Level3StarsHard;
            Level4StarsEasy = data.Level4StarsEasy;
            Level4StarsMedium = data.Level4StarsMedium;
            Level4StarsHard = data.Level4StarsHard;
            Level5StarsEasy = data.Level5StarsEasy;
            Level5StarsMedium = data.Level5StarsMedium;
            Level5StarsHard = data.Level5StarsHard;
            Level6StarsEasy = data.Level6StarsEasy;
            Level6StarsMedium = data.Level6StarsMedium;
            Level6StarsHard = data.Level6StarsHard;
            Level7StarsEasy = data.Level7StarsEasy;
            Level7StarsMedium = data.Level7StarsMedium;
            Level7StarsHard = data.Level7StarsHard;
            Level8StarsEasy = data.Level8StarsEasy;
            Level8StarsMedium = data.Level8StarsMedium;
            Level8StarsHard = data.Level8StarsHard;
            Level9StarsEasy = data.Level9StarsEasy;
            Level9StarsMedium = data.Level9StarsMedium;
            Level9StarsHard = data.Level9StarsHard;
            Level10StarsEasy = data.Level10StarsEasy;
            Level10StarsMedium = data.Level10StarsMedium;
            Level10StarsHard = data.Level10StarsHard;
            coinCount = data.coinCount;
            purchasedVehicle0 = data.purchasedVehicle0;
            purchasedVehicle1 = data.purchasedVehicle1;
            purchasedVehicle2 = data.purchasedVehicle2;
            purchasedVehicle3 = data.purchasedVehicle3;
            purchasedVehicle4 = data.purchasedVehicle4;
            purchasedVehicle5 = data.purchasedVehicle5;
            purchasedVehicle6 = data.purchasedVehicle6;
            purchasedVehicle7 = data.purchasedVehicle7;
            purchasedVehicle8 = data.purchasedVehicle8;
            purchasedVehicle9 = data.purchasedVehicle9;


            purchasedHealth0 = data.purchasedHealth0;
            purchasedHealth1 = data.purchasedHealth1;
            purchasedHealth2 = data.purchasedHealth2;
            purchasedHealth3 = data.purchasedHealth3;
            purchasedHealth4 = data.purchasedHealth4;
            purchasedHealth5 = data.purchasedHealth5;
            selectedHealthIndex = data.selectedHealthIndex;
            selectedProductIndex = data.selectedProductIndex;
        }
    }
}
/// <summary>
/// The data shape written to playerInfo.dat. Field names are the JSON keys, so renaming one makes
/// existing saves lose that value on the next load.
/// </summary>
[System.Serializable]
class PlayerData
{
    public bool ActivationState = false;
    public int healthCount;
    public bool NewGame;
    public bool WinLevel1;
    public bool WinLevel2;
    public bool WinLevel3;
    public bool WinLevel4;
    public bool WinLevel5;
    public bool WinLevel6;
    public bool WinLevel7;
    public bool WinLevel8;
    public bool WinLevel9;
    public bool WinLevel10;

    public int Level1StarsEasy;
    public int Level1StarsMedium;
    public int Level1StarsHard;
    public int Level2StarsEasy;
    public int Level2StarsMedium;
    public int Level2StarsHard;
    public int Level3StarsEasy;
    public int Level3StarsMedium;
    public int Level3StarsHard;
    public int Level4StarsEasy;
    public int Level4StarsMedium;
    public int Level4StarsHard;
    public int Level5StarsEasy;
    public int Level5StarsMedium;
    public int Level5StarsHard;
    public int Level6StarsEasy;
    public int Level6StarsMedium;
    public int Level6StarsHard;
    public int Level7StarsEasy;
    public int Level7StarsMedium;
    public int Level7StarsHard;
    public int Level8StarsEasy;
    public int Level8StarsMedium;
    public int Level8StarsHard;
    public int Level9StarsEasy;
    public int Level9StarsMedium;
    public int Level9StarsHard;
    public int Level10StarsEasy;
    public int Level10StarsMedium;
    public int Level10StarsHard;
    public int GameModNum;
    public int GameGraphicNum;
    public float EffectVolume;
    public float MusicVolume;
    public int coinCount;

    public bool purchasedVehicle0;
    public bool purchasedVehicle1;
    public bool purchasedVehicle2;
    public bool purchasedVehicle3;
    public bool purchasedVehicle4;
    public bool purchasedVehicle5;
    public bool purchasedVehicle6;
    public bool purchasedVehicle7;
    public bool purchasedVehicle8;
    public bool purchasedVehicle9;

    public bool purchasedHealth0;
    public bool purchasedHealth1;
    public bool purchasedHealth2;
    public bool purchasedHealth3;
    public bool purchasedHealth4;
    public bool purchasedHealth5;
    public int selectedHealthIndex;
    public int selectedProductIndex;
}
