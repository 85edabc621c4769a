/*
 * Holds one scene-wide switch, reached through SingletonBehaviour's instance.
 */
using UnityEngine;

public class CurvatureManager : SingletonBehaviour<CurvatureManager>
{
	public bool DisableDinamicCurvature;
}
