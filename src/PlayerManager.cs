using UnityEngine;

/// <summary>
/// The local player's energy, food and health, which LocalPlayerMove spends and refills.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    private static PlayerManager s_Instance = null;
    public static PlayerManager instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(PlayerManager)) as PlayerManager); }
    }

    public float energy = 100;
    public float food = 100;
    public float health = 1000;

    public void killPlayer()
    {
        LocalPlayerMove.Instance.die();
    }

    public void showHudHealth()
    {
        hud.instance.healthText.text = ((int)health).ToString();
    }
}
