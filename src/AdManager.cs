/*
 * Starts the ads service on load, then every second shows the rewarded-ad button only while the
 * rewardedVideo placement is ready. Pressing it plays that video with a result callback. A
 * finished view adds war supply to the encrypted saved total: 1000 in the menu, where the
 * UpgradeManager total and label are refreshed, or 2500 in a match, where the score HUD label is
 * updated and Photon disconnects. isMenu must be set before Awake, since only then is the
 * UpgradeManager fetched.
 */
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class AdManager : MonoBehaviour
{
   private UpgradeManager um;
   public bool isMenu = false;

   public GameObject btn_rewardedAd;
   

   void Awake()
   {
      Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
      if(isMenu){
         // The UpgradeManager on this object supplies the menu total and label; um stays null when
         // isMenu is false.
         um = GetComponent<UpgradeManager>();
      }
      
   }

    // Start is called before the first frame update
    void Start()
    {
      StartCoroutine("CheckAdAvailable");
    }

   public void ShowFullScreenAd(){
      StartCoroutine("ShowAdWhenReady");
   }

   public void ShowRewardedAd(){
      string myPlacementId = "rewardedVideo";
      
        if (myPlacementId == string.Empty)
        {
            myPlacementId = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;
        
        // When the placement is not ready, nothing is shown and no reward can follow.
        if (Advertisement.IsReady(myPlacementId))
        {
            Advertisement.Show(myPlacementId, options);
        }

    }


   void AdCallbackhandler(ShowResult result){
        switch (result)
        {
            case ShowResult.Finished: {
               if(isMenu){
                  // Adds to the in-memory total, saves it, then reloads it, so the menu total
                  // equals the stored value; for example 4200 becomes 5200.
                  int getMenuwarsupply = um.totalWarSupply;
                  getMenuwarsupply += 1000;
                  EncryptedPlayerPrefs.SetInt("warSupply", getMenuwarsupply);
                  um.totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
                  um.txt_warsupply.text = um.totalWarSupply.ToString();
               }else {
                  // In a match the stored value is the base; for example 300 becomes 2800.
                  int getIngamewarsupply = EncryptedPlayerPrefs.GetInt("warSupply");
                  getIngamewarsupply += 2500;
                  EncryptedPlayerPrefs.SetInt("warSupply", getIngamewarsupply);
                  ScoreHudManager.txt_MenuWarsupply.text = getIngamewarsupply.ToString();
                  PhotonNetwork.Disconnect();
               }
                break;
            }
            case ShowResult.Skipped: {
                
                break;
            }
            case ShowResult.Failed: {
                
                break;
            }
        }
    }

    private IEnumerator WaitForAd()
   {
       // Game time is paused while an ad plays and the earlier scale is restored afterwards; the
       // first yield gives the ad a frame to begin showing.
       float currentTimeScale = Time.timeScale;
       Time.timeScale = 0f;
       
       yield return null;

       while (Advertisement.isShowing)
           yield return null;

       Time.timeScale = currentTimeScale;
   }


   IEnumerator ShowAdWhenReady(){
      while(! Advertisement.IsReady())
         yield return null;

      Advertisement.Show();
      StartCoroutine("WaitForAd");
   }

   IEnumerator CheckAdAvailable(){
      yield return new WaitForSeconds(1f);
      btn_rewardedAd.SetActive(Advertisement.IsReady("rewardedVideo"));
      // Each run starts the next, so the check repeats every second while this component runs.
      StartCoroutine("CheckAdAvailable");
      
   }

  
}
