using UnityEngine;

/// <summary>
/// Plain data object, not a component, so it is built with new rather than added to a GameObject.
/// </summary>
public class ItemClass  {

    public string itemName = string.Empty;// internal name lowercase conains no spaces or - sometimes used to building sprites file names.
	public string itemGroup = string.Empty;// lookig, glasses, hair, fatjeans, T-shirtlightgreen, etc.  Used to determine style of inventory when showing inventory
	public string itemLayer = "inventory";// every item has its own layer , inventory, sprite(portaits for the game), or chest.
	public string itemType = string.Empty;// indicates what kind of item it is
	/// <summary>
	/// -1 means no owner has been assigned yet.
	/// </summary>
	public int ownerID = -1;
	public bool haveit;
	public GameObject itemGO;
    public bool remove;
	public int itemPrice;
    public string state = "good";
}
