/*
 * An empty component that runs in edit mode and has no members.
 */
using UnityEngine;

[ExecuteInEditMode]

public class OnlyOneVisibleInEditorBehaviour : MonoBehaviour
{	
}
