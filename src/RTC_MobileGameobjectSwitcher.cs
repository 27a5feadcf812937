/*
 * Turns scene objects on or off once at start, depending on whether the app runs on a mobile
 * platform. On mobile the first array is activated and the second deactivated; elsewhere it is the
 * reverse.
 */
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Tank Controller/Misc/Mobile Gameobject Switcher")]
public class RTC_MobileGameobjectSwitcher : MonoBehaviour
{
    public GameObject[] gameobjectsForMobile;
    public GameObject[] gameobjectsForNotMobile;

    private void Start()
    {
        // Every array entry must be assigned: a null element throws and leaves the remaining
        // objects unswitched.
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < gameobjectsForMobile.Length; i++)
            {
                gameobjectsForMobile[i].SetActive(true);
            }

            for (int i = 0; i < gameobjectsForNotMobile.Length; i++)
            {
                gameobjectsForNotMobile[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < gameobjectsForMobile.Length; i++)
            {
                gameobjectsForMobile[i].SetActive(false);
            }

            for (int i = 0; i < gameobjectsForNotMobile.Length; i++)
            {
                gameobjectsForNotMobile[i].SetActive(true);
            }
        }
    }
}
