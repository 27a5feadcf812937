using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the three latest kills received by RPC and rebuilds the feed rows on every new kill. The
/// feed screen is hidden ten seconds after the most recent kill.
/// </summary>
public class KillingNotifications : MonoBehaviour 
{
	[System.Serializable]
	public class KillNotification{
		public int killerRank;
		public string killerName;
		public string killerTeam;
		public string deathPlayer;
	}

	public List<KillNotification> notifications;
	List<GameObject> notifyObjects;
	public GameObject prefab_KillNotify;

	public Transform notifyParent;
	public GameObject notificationScreen;

	public DeploymentManager dm;
	void Start()
	{
			notifications = new List<KillNotification>();
			notifyObjects = new List<GameObject>();
	}

	[PunRPC]
	public void AddNotification(int _killerRank, string _killerName, string _killerTeam, string _deathPlayer)
	{
		var newNotification = new KillNotification();
		newNotification.killerRank = _killerRank;
		newNotification.killerName = _killerName;
		newNotification.killerTeam = _killerTeam;
		newNotification.deathPlayer = _deathPlayer;

		notifications.Add(newNotification);
		ShowKiller();
	}

	void ShowKiller()
	{
		// Rows land at 50, 10 and -30.
		float yPosition = 50;
		float yStep = 40;

		// Trimming happens after every add, so the list never holds more than three entries after
		// this point.
		if(notifications.Count > 3)
		{
			notifications.Remove(notifications[0]);
		}

		// All rows are destroyed and rebuilt from the list, which keeps the row order equal to the
		// list order.
		foreach (var item in notifyObjects)
		{
			Destroy(item);
		}
		notifyObjects.Clear();

		for (int i = 0; i < notifications.Count; i++)
		{
		
			Vector3 vec = new Vector3(0, yPosition, 0);
			GameObject g = Instantiate(prefab_KillNotify, notifyParent.position, Quaternion.identity);
			g.transform.SetParent(notifyParent.transform, false);
			g.transform.localPosition = vec;
			yPosition -= yStep;
			notifyObjects.Add(g);
			g.GetComponent<KillNotify>().SetNotify(notifications[i]);
		}

        // Restarting the coroutine resets the ten-second hide timer on each kill.
        StopCoroutine("NotifyScreen");
        StartCoroutine("NotifyScreen");
    }


    IEnumerator NotifyScreen()
    {
        // The feed is not shown while the deployment or scoreboard screen is open, but it is still
        // hidden after ten seconds.
        if (!dm.deploymentScreen.activeSelf && !dm.scoreboardScreen.activeSelf)
        {
            notificationScreen.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(10);
        notificationScreen.gameObject.SetActive(false);
    }
}
