using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-side item entry; takenBy stays empty while no player uses it.
/// </summary>
public class InventoryItem : MonoBehaviour
{
    public string itemName;
    public string itemType;
    public bool haveit;
    public bool isVisible;
    public GameObject itemGO;

    public string state = "good";
    public string takenBy = string.Empty;// player name that wears it or uses it.
}
