/*
 * Toggles the sniper scope view. While scoped it shows the scope screen and hides the listed scope
 * objects; when unscoped it shows them again, except the fifth one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SniperManager : MonoBehaviour
{
    public GameObject sniperScreen;
    public List<GameObject> scopeObjects;
    private bool isScoping;

    public void act_Scope()
    {
        isScoping = !isScoping;
        sniperScreen.SetActive(isScoping);
        foreach (var scoping in scopeObjects)
        {
            scoping.SetActive(!isScoping);
        }

        if (!isScoping)
        {
            // Requires at least five scope objects. Index 4 stays hidden even though the loop just
            // reactivated it.
            scopeObjects[4].SetActive(false);
        }
    }
}
