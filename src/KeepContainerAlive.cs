/*
 * Keeps the first instance's GameObject across scene loads and destroys every later one, using a
 * static flag.
 */
using UnityEngine;

public class KeepContainerAlive : MonoBehaviour
{
    #region Static Instance
    private static bool objectCreated = false;
	private void Awake () 
	{
		if(!objectCreated)
        {
            objectCreated = true;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
    #endregion
}
