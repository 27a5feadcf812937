/*
 * Pooled visual bullet. FireBullet places it at a fire point and activates it, it flies forward
 * each frame, and after resetTimer seconds it deactivates itself for reuse.
 */
using UnityEngine;
public class BulletFX : MonoBehaviour
{

	bool isFired;

	public float speed;
	public float resetTimer;
	float currentTimer;

	public void FireBullet(Transform firePoint)
	{
		transform.position = firePoint.position;
		transform.rotation = firePoint.rotation;

		currentTimer = 0;

		gameObject.SetActive(true);
		isFired = true;
	}

	void Update()
	{
		if (isFired)
		{
			if (currentTimer <= resetTimer)
			{
				currentTimer += Time.deltaTime;
			}
			else ResetBullet();
		}


		// Movement runs every frame the object is active, whether or not isFired is set.
		transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);

	}

	void ResetBullet()
	{
		isFired = false;
		gameObject.SetActive(false);
	}
}
