/*
 * Spins the object about the vertical axis from horizontal input, scaled by speed.
 */
using UnityEngine;

public class ArmoryRotator : MonoBehaviour
{
	public float speed = 100;

	void Update()
	{
		transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * Time.deltaTime * speed);
	}
}
