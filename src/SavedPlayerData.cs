using UnityEngine;

/// <summary>
/// The player's saved data, each value kept in PlayerPrefs under its own name.
/// </summary>
public class SavedPlayerData : MonoBehaviour
{
    private static SavedPlayerData s_Instance = null;
    public static SavedPlayerData instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(SavedPlayerData)) as SavedPlayerData); }
    }

    public float ppgoenergy;
    public float ppgofood;
    public float ppfuel;
    public int ppzkills;
    public int ppzcoins;

    public void savePlayerPrefs()
    {
        PlayerPrefs.SetFloat("ppgoenergy", ppgoenergy);
        PlayerPrefs.SetFloat("ppgofood", ppgofood);
        PlayerPrefs.SetFloat("ppfuel", ppfuel);
        PlayerPrefs.SetInt("ppzkills", ppzkills);
        PlayerPrefs.SetInt("ppzcoins", ppzcoins);
        PlayerPrefs.Save();
    }
}
