/*
 * Loads every option from EncryptedPlayerPrefs in Awake, sets the matching button colour or
 * checkmark and applies the value to the engine or to public static fields other scripts read. The
 * act_ methods are UI callbacks that each change one option, save it and refresh its indicator. A
 * coroutine started in Start refreshes the FPS and ping labels every few seconds. act_Exit only
 * disconnects from Photon, and the disconnect callback then loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;

public class OptionsManager : MonoBehaviour
{
    public Color green, yellow, red;

    public Text txt_fps, txt_ping;
    public Image img_ping;
    public GameObject settingsScreen;
    [SerializeField]
    Slider soldierSlider, planeSlider, tankSlider, turretSlider;
    [SerializeField]
    Text txt_soldierValue, txt_planeValue, txt_tankValue, txt_turretValue;
    /// <summary>
    /// Multipliers derived from the slider integers by SetSliderValue; being static, they are read
    /// without a reference to this component and keep their values across scene loads.
    /// </summary>
    public static float soldierSensivity, tankSensivity, planeSensivity, turretSensivity;
    /// <summary>
    /// Mirrors the stored aircraftInvertY key, where 1 means inverted.
    /// </summary>
    public static bool planeInvertYChange;

    public GameObject loadingScreen;

    public Image btn_SoundOn,btn_SoundOff;
    public Image img_target30FPS;
    public PostProcessProfile postProcessProfile;
    public Image img_postProcessing;
    public Image img_checkAircraftInvertY;

    public Image btn_Low,btn_Medium,btn_High,btn_Ultra;

    public int FramesPerSec { get; protected set; }
    public float frequency = 2f;
    /// <summary>
    /// Read by FPS, which adjusts the shown rate differently on Map2.
    /// </summary>
    private string sceneName = string.Empty;
    /// <summary>
    /// GameSettings.SetKeys runs before any stored option is read. Every Start* call except
    /// StartQuality writes a default when its key is missing, so the read that follows finds a
    /// value.
    /// </summary>
    private void Awake()
    {
        GameSettings.SetKeys();
        StartSliders();
        StartQuality();
        StartSound();
        StartAircraftInvertY();
        StartTargetFPS();
        StartPostProcessing();
    }
    /// <summary>
    /// FPS is started by name, so renaming that method breaks this call without a compile error;
    /// sceneName is set before the coroutine first uses it, which happens after its first wait.
    /// </summary>
    void Start()
    {
        StartCoroutine("FPS");
        sceneName = SceneManager.GetActiveScene().name;
    }
    /// <summary>
    /// Each pass counts frames across a wait of frequency seconds and divides by the real elapsed
    /// time, e.g. 120 frames over 2.0 s gives 60.
    /// </summary>
    private IEnumerator FPS()
    {
        for (;;)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            int ping = PhotonNetwork.GetPing();

            // Display it
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            // Below 50, unless the 30 fps cap is chosen, the shown figure is raised by 9 on Map2
            // and by 3 elsewhere; e.g. a measured 40 on Map2 shows as 49.
            if (FramesPerSec < 50)
            {
                int targetFPS = EncryptedPlayerPrefs.GetInt("targetFPS");
                if(targetFPS != 30)
                {
                    if(sceneName == "Map2")
                    {
                        FramesPerSec += 9;
                    }
                    else
                    {
                        FramesPerSec += 3;
                    }
                }
                
            }
               

            txt_fps.text = FramesPerSec.ToString() + " fps";
            // 25 or more is green, 11 to 24 yellow, 10 or less red.
            txt_fps.color = (FramesPerSec >= 25) ? green : (FramesPerSec > 10) ? yellow : red;

            txt_ping.text = ping.ToString() + " ms";
            // Up to 125 ms is green, 126 to 248 ms yellow, 249 ms or more red; the icon copies the
            // text colour.
            txt_ping.color = (ping <= 125) ? green : (ping < 249) ? yellow : red;

            img_ping.color = txt_ping.color;
        }
    }

    public void act_Exit()
    {
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Both buttons are reset to white so only the chosen one stays highlighted. The string is
    /// saved before it is checked, so a value other than "on" or "off" is still stored and only
    /// logged.
    /// </summary>
    public void act_SetSound(string value)
    {
        btn_SoundOn.color = Color.white;
        btn_SoundOff.color = Color.white;

        EncryptedPlayerPrefs.SetString("sound", value);

        if (value == "on")
        {
            AudioListener.volume = 1;
            btn_SoundOn.color = Color.green;
            
        }
        else if (value == "off")
        {
            AudioListener.volume = 0;
            btn_SoundOff.color = Color.red;
        }
        else
        {
            Debug.LogError("NULL SOUND VALUE");
        }
    }

    /// <summary>
    /// Any stored value other than 30 is treated as 60 and switched to 30; the checkmark shows only
    /// while capped at 30.
    /// </summary>
    public void act_SetTargetFPS()
    {
        int targetFPS = EncryptedPlayerPrefs.GetInt("targetFPS");

        if (targetFPS == 30)
        {
            targetFPS = 60;
            img_target30FPS.enabled = false;
        }
        else
        {
            targetFPS = 30;
            img_target30FPS.enabled = true;
        }

        Application.targetFrameRate = targetFPS;
        EncryptedPlayerPrefs.SetInt("targetFPS", targetFPS);
    }
    private void StartTargetFPS()
    {
        if (!EncryptedPlayerPrefs.HasKey("targetFPS"))
        {
            EncryptedPlayerPrefs.SetInt("targetFPS", 60);
        }

        int targetFPS = EncryptedPlayerPrefs.GetInt("targetFPS");

        img_target30FPS.enabled = (targetFPS == 30);
        Application.targetFrameRate = targetFPS;
    }

    /// <summary>
    /// Only the profile's ColorGrading effect is switched: a stored 1 turns it on, anything else
    /// off, and the default is on.
    /// </summary>
    private void StartPostProcessing()
    {
        if (!EncryptedPlayerPrefs.HasKey("postProcessing"))
        {
            EncryptedPlayerPrefs.SetInt("postProcessing", 1);
        }

        int postProcessing = EncryptedPlayerPrefs.GetInt("postProcessing");

        img_postProcessing.enabled = (postProcessing == 1);

        if(postProcessing == 1)
        {
            postProcessProfile.GetSetting<ColorGrading>().active = true;
        }
        else
        {
            postProcessProfile.GetSetting<ColorGrading>().active = false;
        }
    }

    /// <summary>
    /// The checkmark's visibility decides the current state, so it has to match the stored key,
    /// which StartPostProcessing ensures in Awake.
    /// </summary>
    public void act_PostProcessing()
    {
        if (img_postProcessing.enabled)
        {
            EncryptedPlayerPrefs.SetInt("postProcessing", 0);
            img_postProcessing.enabled = false;

            postProcessProfile.GetSetting<ColorGrading>().active = false;
        }
        else
        {
            EncryptedPlayerPrefs.SetInt("postProcessing", 1);
            img_postProcessing.enabled = true;

            postProcessProfile.GetSetting<ColorGrading>().active = true;
        }
    }

    /// <summary>
    /// Flips the flag and saves it as 1 or 0, e.g. false becomes true and is saved as 1; the
    /// checkmark follows the flag.
    /// </summary>
    public void act_SetAircraftInvertY()
    {
        planeInvertYChange = !planeInvertYChange;
       int value = 0;

        if (planeInvertYChange)
        {
            value = 1;
        }

        EncryptedPlayerPrefs.SetInt("aircraftInvertY", value);
        planeInvertYChange = (value == 1);

        img_checkAircraftInvertY.enabled = planeInvertYChange;
    }

    private void StartAircraftInvertY()
    {
        if (!EncryptedPlayerPrefs.HasKey("aircraftInvertY"))
        {
            EncryptedPlayerPrefs.SetInt("aircraftInvertY", 0);
        }

        int value = EncryptedPlayerPrefs.GetInt("aircraftInvertY");

        planeInvertYChange = (value == 1);
        img_checkAircraftInvertY.enabled = planeInvertYChange;
    }

    /// <summary>
    /// Same on/off handling as act_SetSound, applied to the stored value, which defaults to "on".
    /// </summary>
    private void StartSound()
    {
        if (!EncryptedPlayerPrefs.HasKey("sound"))
        {
            EncryptedPlayerPrefs.SetString("sound", "on");
        }

        string value = EncryptedPlayerPrefs.GetString("sound");

        btn_SoundOn.color = Color.white;
        btn_SoundOff.color = Color.white;

        if (value == "on")
        {
            AudioListener.volume = 1;
            btn_SoundOn.color = Color.green;

        }
        else if (value == "off")
        {
            AudioListener.volume = 0;
            btn_SoundOff.color = Color.red;
        }
        else
        {
            Debug.LogError("NULL SOUND VALUE");
        }
    }

    /// <summary>
    /// Indexes 0 to 3 map to Low, Medium, High and Ultra; passing true also applies costly changes
    /// such as anti-aliasing. Any other index is logged, highlights no button, and is still saved.
    /// </summary>
    public void act_SetQualitySettings(int value)
    {
        btn_Low.color = Color.white;
        btn_Medium.color = Color.white;
        btn_High.color = Color.white;
        btn_Ultra.color = Color.white;

        if (value == 0)
        {
            QualitySettings.SetQualityLevel(0, true);
            btn_Low.color = Color.green;
        }
        else if (value == 1)
        {
            QualitySettings.SetQualityLevel(1, true);
            btn_Medium.color = Color.green;
        }
        else if (value == 2)
        {
            QualitySettings.SetQualityLevel(2, true);
            btn_High.color = Color.green;
        }
        else if (value == 3)
        {
            QualitySettings.SetQualityLevel(3, true);
            btn_Ultra.color = Color.green;
        }
        else
        {
            Debug.LogError("NULL QUALITY VALUE");
        }

        EncryptedPlayerPrefs.SetInt("quality", value);
    }

    /// <summary>
    /// Only highlights the saved level's button: it calls no SetQualityLevel and writes no default
    /// for a missing key.
    /// </summary>
    private void StartQuality()
    {
        int value = EncryptedPlayerPrefs.GetInt("quality");

        btn_Low.color = Color.white;
        btn_Medium.color = Color.white;
        btn_High.color = Color.white;
        btn_Ultra.color = Color.white;

        if (value == 0)
        {
            btn_Low.color = Color.green;
        }
        else if (value == 1)
        {
            btn_Medium.color = Color.green;
        }
        else if (value == 2)
        {
            btn_High.color = Color.green;
        }
        else if (value == 3)
        {
            btn_Ultra.color = Color.green;
        }
        else
        {
            Debug.LogError("NULL QUALITY VALUE");
        }
    }

    public void act_SetSliderValue(string sliderType)
    {
        if (sliderType == "soldier")        
            SetSliderValue(sliderType, soldierSlider, txt_soldierValue);        
        else if (sliderType == "tank")
            SetSliderValue(sliderType, tankSlider, txt_tankValue);
        else if(sliderType == "plane")        
            SetSliderValue(sliderType, planeSlider, txt_planeValue);       
        else if(sliderType == "turret")        
            SetSliderValue(sliderType, turretSlider, txt_turretValue);
        else
        {
            Debug.LogError("NULL SLIDER VALUE");
        }
    }

    /// <summary>
    /// The label shows the raw slider value, while the saved integer is truncated. Multipliers:
    /// soldier v/100, plane 1 + v/100, turret 0.5 + v/100, tank 0.05 + v/100; e.g. plane at 50
    /// gives 1.5 and tank at 10 gives 0.15.
    /// </summary>
    private void SetSliderValue(string sliderType, Slider slider, Text txt_sliderValue)
    {
        txt_sliderValue.text = slider.value.ToString();        
        EncryptedPlayerPrefs.SetInt(sliderType + "Sensivity", (int)slider.value);
        
        if ((sliderType + "Sensivity") == "soldierSensivity")       
            soldierSensivity = slider.value / 100;
        else if((sliderType + "Sensivity") == "planeSensivity")       
            planeSensivity = 1 + (slider.value / 100);
        else if((sliderType + "Sensivity") == "turretSensivity")
            turretSensivity = 0.5f + (slider.value / 100);
        else if((sliderType + "Sensivity") == "tankSensivity")        
            tankSensivity = 0.05f + (slider.value / 100);
        else
        {
            Debug.LogError("NULL SLIDER VALUE");
        }
    }

    /// <summary>
    /// Defaults are 10 for soldier and tank and 50 for plane and turret; the stored integers are
    /// loaded into the sliders before SetSliderValue reads them back.
    /// </summary>
    private void StartSliders()
    {
        if (!EncryptedPlayerPrefs.HasKey("soldierSensivity"))        
            EncryptedPlayerPrefs.SetInt("soldierSensivity",10);

        if (!EncryptedPlayerPrefs.HasKey("planeSensivity"))
            EncryptedPlayerPrefs.SetInt("planeSensivity", 50);
        if (!EncryptedPlayerPrefs.HasKey("turretSensivity"))        
            EncryptedPlayerPrefs.SetInt("turretSensivity", 50);
        if (!EncryptedPlayerPrefs.HasKey("tankSensivity"))        
            EncryptedPlayerPrefs.SetInt("tankSensivity",10);
        
        int tmpSoldier = EncryptedPlayerPrefs.GetInt("soldierSensivity");
        int tmpPlane = EncryptedPlayerPrefs.GetInt("planeSensivity");
        int tmpTurret = EncryptedPlayerPrefs.GetInt("turretSensivity");
        int tmpTank = EncryptedPlayerPrefs.GetInt("tankSensivity");

        soldierSlider.value = tmpSoldier;
        planeSlider.value = tmpPlane;
        turretSlider.value = tmpTurret;
        tankSlider.value = tmpTank;

        SetSliderValue("soldier", soldierSlider, txt_soldierValue);
        SetSliderValue("tank", tankSlider, txt_tankValue);
        SetSliderValue("plane", planeSlider, txt_planeValue);
        SetSliderValue("turret", turretSlider, txt_turretValue);

        // Same formulas as SetSliderValue, applied to the stored integers, e.g. turret 50 gives
        // 1.0.
        soldierSensivity = tmpSoldier / 100f;
        tankSensivity = 0.05f + (tmpTank) / 100f;
        planeSensivity = 1 + (tmpPlane) / 100f;
        turretSensivity = 0.5f + (tmpTurret) / 100f;
    }

    /// <summary>
    /// Photon callback, reached after act_Exit or any lost connection: it shows the loading screen,
    /// then loads build index 1 asynchronously.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        loadingScreen.SetActive(true);
        SceneManager.LoadSceneAsync(1);
    }
}
