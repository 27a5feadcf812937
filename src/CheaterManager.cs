/*
 * Sets the saved cheater flag that the startup scene checks, then quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheaterManager : MonoBehaviour
{
    void Start()
    {
        GameSettings.SetKeys();
    }

    public void CheaterProcess()
    {
        EncryptedPlayerPrefs.SetInt("isCheater", 1);
        Application.Quit();
    }
}
