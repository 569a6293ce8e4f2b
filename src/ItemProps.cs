using UnityEngine;

/// <summary>
/// Per-item settings read by other scripts; Awake and Start do nothing here.
/// </summary>
public class ItemProps : MonoBehaviour
{
    public string itemGroup;
    public string itemType;
    public int bullets;
    public Transform firepoint;

    public int healthIncrease;
    public int textureRowsCols = 4;
    /// <summary>
    /// Defaults to 1000 unless set in the Inspector.
    /// </summary>
    public int zcoins = 1000;

    public GameObject spawnBox;
    public int posX;
    public int posY;// for displaying item images in vendor list
    public string fullname;
    public Sprite icon;
    public string state = "good";// current state of item
    private void Awake() 
    {
    }
	// Use this for initialization
	void Start () 
    {
	
	}
	
  
}
