/*
 * Turns the object to face WorldManager.currentCamera each frame, and does nothing while it is
 * null.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
	void Update()
	{
		if(WorldManager.currentCamera == null)
		{
			return;
		}
		transform.LookAt(WorldManager.currentCamera);
	} 
}
