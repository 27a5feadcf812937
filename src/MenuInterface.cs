/*
 * Runs the main menu and armory navigation by moving one camera between preset transforms and
 * switching which UI panel is shown. Each act_ button handler sets a target transform, resets a
 * timer and toggles screens. Update then eases the camera toward the target until lerpTimer
 * seconds have passed. Every armory tab handler hides all armoryTabs entries before showing its
 * own, so only one tab is visible at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuInterface : MonoBehaviour
{
    [SerializeField] private Transform myCamera;

    [SerializeField] private float cameraLerpSpeed;
    /// <summary>
    /// Caps how long Update keeps easing after a target change. Once currentLerpTimer exceeds this
    /// value the camera stops, even if it is not exactly at the target.
    /// </summary>
    [SerializeField] private float lerpTimer;
    private float currentLerpTimer;

    [SerializeField] private Transform	camPos_Armory,
										camPos_Menu,
										camPos_Tanks,
										camPos_Planes,
										camPos_Weapons,
										camPos_Ammunition;

    [SerializeField] private GameObject mainScreen;

    [SerializeField] private GameObject armoryScreen;
    [SerializeField] private GameObject tab_soldierScreen;
    [SerializeField] private GameObject tab_tankScreen;
    [SerializeField] private GameObject tab_planeScreen;
    [SerializeField] private GameObject tab_weaponScreen;
    [SerializeField] private GameObject tab_ammunitionScreen;
    /// <summary>
    /// The tab handlers hide only what is in this list. A tab screen missing from it stays visible
    /// when another tab opens.
    /// </summary>
    [SerializeField] private List<GameObject> armoryTabs;

    private Transform camPos_Current;

    void Awake()
    {
        // Without a starting target, Update would lerp toward a null transform before any button
        // is pressed.
        camPos_Current = camPos_Menu;
    }

    // Update is called once per frame
    void Update()
    {
        currentLerpTimer += Time.deltaTime;

        if (currentLerpTimer < lerpTimer)
        {
            // Each frame the camera moves a fraction deltaTime × cameraLerpSpeed of the remaining
            // gap, so it slows as it nears the target and never quite arrives. Example: speed 2 at
            // 60 fps covers about 3.3 % per frame.
            myCamera.position = Vector3.Lerp(myCamera.position, camPos_Current.position, Time.deltaTime * cameraLerpSpeed);
            myCamera.rotation = Quaternion.Lerp(myCamera.rotation, camPos_Current.rotation, Time.deltaTime * cameraLerpSpeed);
        }
    }

    public void act_Armory()
    {
        // Resetting the timer restarts the glide. Every handler does this before changing the
        // target.
        currentLerpTimer = 0;
        camPos_Current = camPos_Armory;

        mainScreen.SetActive(false);
        armoryScreen.SetActive(true);

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_soldierScreen.SetActive(true);
    }

    public void act_BackFromArmory()
    {
        currentLerpTimer = 0;
        camPos_Current = camPos_Menu;

        armoryScreen.SetActive(false);
        mainScreen.SetActive(true);
    }

    public void act_Soldiers()
    {
        currentLerpTimer = 0;
        // The soldier tab shares the armory camera position rather than having its own.
        camPos_Current = camPos_Armory;

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_soldierScreen.SetActive(true);
    }

    public void act_Tanks()
    {
        currentLerpTimer = 0;
        camPos_Current = camPos_Tanks;

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_tankScreen.SetActive(true);
    }

    public void act_Planes()
    {
        currentLerpTimer = 0;
        camPos_Current = camPos_Planes;

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_planeScreen.SetActive(true);
    }

    public void act_Ammunition()
    {
        currentLerpTimer = 0;
        camPos_Current = camPos_Ammunition;

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_ammunitionScreen.SetActive(true);
    }

    public void act_Weapons()
    {
        currentLerpTimer = 0;
        camPos_Current = camPos_Weapons;

        foreach (var item in armoryTabs)
        {
            item.SetActive(false);
        }
        tab_weaponScreen.SetActive(true);
    }

    public void act_Buy()
    {

    }
}
