using UnityEngine;

/// <summary>
/// Empty component; Start and Update run but do nothing.
/// </summary>
public class Itemtexture : MonoBehaviour
{

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
