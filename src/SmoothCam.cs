/*
 * Eases the camera toward a point nine units ahead of the player each time DoCameraUpdate is
 * called, pulls back as speed rises and clamps its height; ResetCam restores the starting
 * position.
 */
using UnityEngine;

public class SmoothCam : MonoBehaviour
{
	public GameObject playerGO;
	private Transform camT;

	private Player player;
	private Transform playerT;

	private Vector3 startPosition;
	
	private float initialdistance = -13f;
	private float zoomdistance = -0.37f;
	
	private Vector2 boundaries = new Vector2 (20, -15);


	void Awake()
	{
		camT = gameObject.transform;
		player = playerGO.GetComponent<Player>();
		playerT = playerGO.transform;

		startPosition = transform.position;
	}

	public void DoCameraUpdate() 
	{
		Vector3 targetpoint = (playerT.position + playerT.right*9f); 
		// Each call covers 25% of the x gap and 20% of the y gap.
		float tarx = Mathf.Lerp(targetpoint.x,camT.position.x,.75f);
		float tary = Mathf.Lerp(targetpoint.y,camT.position.y,.8f);
		// Speed 10 adds -3.7 to -13, so z eases 30% per call toward -16.7; the added part never
		// goes below -5.
		float tarz = Mathf.Lerp(camT.position.z,initialdistance+Mathf.Max(-5,player.MoveDirection.x*zoomdistance),.3f);

		tary = Mathf.Min(boundaries.x,Mathf.Max(boundaries.y,tary));

		camT.position = new Vector3(tarx,tary,tarz);
	}

	public void ResetCam() 
	{
		transform.position = startPosition;
	}
}
