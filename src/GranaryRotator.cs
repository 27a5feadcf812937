/*
 * Rotates the object about its local x axis at speed degrees per second.
 */
using UnityEngine;

public class GranaryRotator : MonoBehaviour
{
	public float speed = 10;

	void Update()
	{
		transform.Rotate(Vector3.right * Time.deltaTime * speed);
	}
}
