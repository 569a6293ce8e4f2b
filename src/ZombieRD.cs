/*
 * Pooled ragdoll data: ZombieManager stamps activateTime when using it, reuses the oldest, and
 * copies the zombie's texture through setTexture.
 */
using UnityEngine;

public class ZombieRD : MonoBehaviour 
{
	public float activateTime = 0;
	public string ztype;
    public SkinnedMeshRenderer skinMesh;
   public GameObject zombieTarget;
   public GameObject attackTarget;
   public int texno = 1;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	public void setTexture(int tno)
	{
		texno= tno;
		ZombieManager.instance.setTexture(skinMesh,texno);
	}
}
