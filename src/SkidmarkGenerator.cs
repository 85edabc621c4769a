using UnityEngine;

/// <summary>
/// Lays skidmark pieces on the road where it stands while generateSkids is on.
/// </summary>
public class SkidmarkGenerator : MonoBehaviour
{
	public GameObject skidmark;		//The piece to lay; it carries SkidmarkBehaviour.
	[HideInInspector] public bool generateSkids;

	void FixedUpdate()
	{
		if (generateSkids)
			Instantiate(skidmark, transform.position, transform.rotation);
	}
}
