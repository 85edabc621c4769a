using UnityEngine;
using System.Collections;

/// <summary>
/// The pop shown when the car changes size: its renderer flashes on for a moment.
/// </summary>
public class PopEffect : MonoBehaviour
{
	public float duration = 0.25f;

	public void DoPop()
	{
		StartCoroutine(PopCor());
	}

	IEnumerator PopCor()
	{
		renderer.enabled = true;
		yield return new WaitForSeconds(duration);
		renderer.enabled = false;
	}
}
