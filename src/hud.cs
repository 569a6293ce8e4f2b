using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The player's on-screen display: the run toggle, the health, gas and zcoins texts and the
/// not-enough-energy message.
/// </summary>
public class hud : MonoBehaviour
{
    private static hud s_Instance = null;
    public static hud instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(hud)) as hud); }
    }

    public bool isRecovering;
    public Toggle toggleRunWalk;
    public Text healthText;
    public Text gasText;
    public Text zcoinsText;
    public Text notEnoughEnergyText;

    public void showgas()
    {
        gasText.text = SavedPlayerData.instance.ppfuel.ToString();
    }

    public void showzcoins()
    {
        zcoinsText.text = SavedPlayerData.instance.ppzcoins.ToString();
    }

    IEnumerator ShowNotEnoughEnergy()
    {
        notEnoughEnergyText.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        notEnoughEnergyText.gameObject.SetActive(false);
    }
}
