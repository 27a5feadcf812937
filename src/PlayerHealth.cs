/*
 * Tracks one networked soldier's health, drives its health bars, and handles death and respawn.
 * Damage arrives through the TakeDamage RPC, which runs on every client that holds this view. Each
 * client rescales the bars. Only the owner updates its health text and hurt indicator, and only
 * the client whose player owns the killer's view credits the kill. When health reaches zero,
 * TakeDamage or Suicide marks the soldier dead and disables its hit boxes and collider. On the
 * owner, Die or Suicide then starts DestroyMe, which shows a death camera, resets deployment and
 * destroys the networked object. SyncHealth lets the master client send current health to players
 * who join later.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Set by SetColor, then compared with "Red Force" to pick bar colors and decide which team
    /// scores a kill point.
    /// </summary>
    public string playerTeam = string.Empty;



    public PhotonView pv;
    /// <summary>
    /// Maximum health, used as the divisor for the bar's x scale; the obscured values are converted
    /// to plain int or float wherever arithmetic or RPC arguments need them.
    /// </summary>
    public ObscuredInt health;
    public ObscuredInt currentHealth;
    public Color redColor;
    public Color blueColor;
    public Text txt_Health;
    public GameObject myHealthUI, worldHealthUI;
    public Text txt_PlayerName;
    public RectTransform myHealthBar, othersHealthBar;

    /// <summary>
    /// Keeps death handling in TakeDamage from running twice, and stops the master client from
    /// syncing health for a dead soldier.
    /// </summary>
    public bool isDead;

    public SmoothFollow deathCam;
    public GameObject playerCam;

    public DeploymentManager deploymentManager;

    Color lowHealthColor, normalHealthColor;

    public List<GameObject> hitBoxes;
    public GameObject bombHitBox;
    public Text txt_Rating;


    public AudioSource hurtSource;
    public List<AudioClip> hurtClips;

    public PlayerTriggerManager ptm;
    public RectTransform direction;
    public Image img_direction;
    public DOTweenAnimation imageTweener;

    void Awake()
    {

        // Cached before any damage recolors the bar, so the low-health color can later be undone.
        normalHealthColor = myHealthBar.GetComponent<Image>().color;
        lowHealthColor = new Color(1, 0, 0, 200f / 255f);

        // Each client shows exactly one of the two health UIs: the owner gets the screen UI, and
        // everyone else gets the world-space bar.
        if (pv.isMine)
        {
            PhotonNetwork.player.SetScore(PhotonNetwork.GetPing(), "ping");

            worldHealthUI.SetActive(false);
            myHealthUI.SetActive(true);
        }
        else
        {
            worldHealthUI.SetActive(true);
            myHealthUI.SetActive(false);
        }


        int value = EncryptedPlayerPrefs.GetInt("rating");
        txt_Rating.text = value.ToString();
    }

    /// <summary>
    /// Any team name other than "Red Force", including an empty one, gets the blue color.
    /// </summary>
    public void SetColor(string name)
    {
        playerTeam = name;
        txt_PlayerName.text = pv.owner.NickName;
        if (name == "Red Force")
        {
            othersHealthBar.GetComponent<Image>().color = redColor;
            txt_PlayerName.color = redColor;
        }
        else
        {
            othersHealthBar.GetComponent<Image>().color = blueColor;
            txt_PlayerName.color = blueColor;

        }
    }

    [PunRPC]
    public void TakeDamage(int amount, int viewID, bool isHeadshot)
    {

        PhotonView killerView;

        // The view ID 123456 marks damage with no player source (the existing comment says bomb),
        // and view 1 is used as the killer view in that case.
        if (viewID == 123456) // Bomba
        {
            killerView = PhotonView.Find(1);
        }
        else if (PhotonView.Find(viewID))
        {
            killerView = PhotonView.Find(viewID);
        }
        else // Kisinin takimi cikmis ise
        {
            // A killer view that can no longer be found is rewritten to 123456, so the kill-credit
            // checks below never read the owner of a missing view.
            viewID = 123456;
            killerView = PhotonView.Find(1);
        }



        // Health can go negative here. For example, 40 health minus 60 damage gives -20, so the
        // bar scale of -0.2 is clamped to 0, while 100 max health and 40 current health gives a
        // scale of 0.4.
        currentHealth = currentHealth - amount;
        Vector3 tempScale = myHealthBar.localScale;
        float current = currentHealth;
        float max = health;

        // Healthbar scaling
        if (health > 0)
        {
            tempScale.x = (current / max);
            if (tempScale.x < 0)
                tempScale.x = 0;

        }
        else
        {
            tempScale.x = 0;

        }



        myHealthBar.localScale = tempScale;
        othersHealthBar.localScale = tempScale;

        // Owner-only feedback while the soldier is still alive. HurtEffect is started by name so
        // that DestroyMe can stop it by name.
        if (pv.isMine && currentHealth > 0)
        {
            ptm.takeDamageTimer = 0f;
            PhotonNetwork.player.SetScore(PhotonNetwork.GetPing(), "ping");
            if (currentHealth < 0)
                currentHealth = 0;
            txt_Health.text = currentHealth.ToString();

            StartCoroutine("HurtEffect", killerView.transform);
        }

        if (currentHealth <= 0 && isDead == false)
        {
            // Runs only on the client whose local player owns the killer's view, so each kill is
            // credited once, by the killer's own client.
            if (viewID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
            {
                WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddNotification", PhotonTargets.All, 1500, killerView.owner.NickName, playerTeam, pv.owner.NickName);


                // Hud result ekrani icin scorelar
                int damageScore = 0;
                if (isHeadshot)
                {
                    damageScore = GameSettings.score_HeadshotSoldier;
                }
                else
                {
                    damageScore = GameSettings.score_StandartSoldier;
                }
                ScoreHudManager.HudResult("damage", "soldier", killerView.owner.NickName, damageScore, isHeadshot, true);

                // Oldurduyse kill++
                PhotonNetwork.player.AddScore(1, "kills");


                // Prefdanki raiting degerı
                int val = EncryptedPlayerPrefs.GetInt("rating");
                val += 1;

                // prefe yaz
                EncryptedPlayerPrefs.SetInt("rating", val);
                // text' e yaz
                txt_Rating.text = val.ToString();




                // Takim puani artir 1 kisi oldurunce
                ScoreManager scoreManager = WorldManager.worldTransform.GetComponent<ScoreManager>();
                // The point goes to the victim's opposing team: a victim not on "Red Force" raises
                // the red score. The new total is this client's copy of the score plus one, and it
                // is sent to all clients as an absolute value.
                if (playerTeam != "Red Force")
                {
                    int pnt = scoreManager.redPoint + 1;
                    WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointRedTeam", PhotonTargets.All, pnt);
                }
                else
                {
                    int pnt = scoreManager.bluePoint + 1;
                    WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointBlueTeam", PhotonTargets.All, pnt);
                }



            }





            // Set before Die runs, so damage RPCs that arrive after death skip this block and do
            // not credit the kill again.
            isDead = true;
            // Died
            Die(viewID);


            // Disabling the hit boxes and the capsule collider stops the body from taking further
            // hits while DestroyMe plays out.
            foreach (GameObject go in hitBoxes)
            {
                go.SetActive(false);
            }
            bombHitBox.SetActive(false);

            GetComponent<CapsuleCollider>().enabled = false;
        }
        else
        {
            if (viewID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
            {
                // For a non-lethal hit, the killer's HUD shows the raw damage amount, always
                // flagged as no headshot.
                ScoreHudManager.HudResult("damage", "soldier", killerView.owner.NickName, amount, false, false);
            }


            // Shot but not died
            if (currentHealth < 30)
            {
                myHealthBar.GetComponent<Image>().color = lowHealthColor;
            }
            else
            {
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
            }
        }
    }

    [PunRPC]
    public void Suicide()
    {

        // Zeroes health without reading isDead and repeats the lethal-damage teardown, but gives
        // no kill credit to anyone.
        currentHealth = 0;
        Vector3 tempScale = myHealthBar.localScale;
        float current = currentHealth;
        float max = health;

        // Healthbar scaling
        tempScale.x = (current / max);
        if (tempScale.x < 0)
            tempScale.x = 0;

        myHealthBar.localScale = tempScale;
        othersHealthBar.localScale = tempScale;

        isDead = true;


        foreach (GameObject go in hitBoxes)
        {
            go.SetActive(false);
        }
        bombHitBox.SetActive(false);

        GetComponent<CapsuleCollider>().enabled = false;

        if (pv.isMine)
        {
            // Death score
            PhotonNetwork.player.AddScore(1, "deaths");

            int val = EncryptedPlayerPrefs.GetInt("rating");
            val -= 1;
            EncryptedPlayerPrefs.SetInt("rating", val);
            txt_Rating.text = val.ToString();

            GetComponent<PlayerInventory>().InventoryDie();

            GetComponent<CoverShooter.CharacterMotor>().IsAlive = false;
            // Passing 123456 makes DestroyMe wait only 0.1 seconds on the death camera.
            StartCoroutine("DestroyMe", 123456); // ARGUMAN SUICIDE ICIN 123456 OLUŞTURDUM
            print("Suicide");

            myHealthUI.SetActive(false);
        }

    }




    void Die(int killerID)
    {

        // Owner-only bookkeeping: adds one death, lowers the stored rating by one, runs the
        // inventory's death handling, marks the motor as not alive, and hands the killer ID to
        // DestroyMe.
        if (pv.isMine)
        {
            print("Suicide değil");
            // Death score
            PhotonNetwork.player.AddScore(1, "deaths");

            int val = EncryptedPlayerPrefs.GetInt("rating");
            val -= 1;
            EncryptedPlayerPrefs.SetInt("rating", val);
            txt_Rating.text = val.ToString();

            GetComponent<PlayerInventory>().InventoryDie();

            GetComponent<CoverShooter.CharacterMotor>().IsAlive = false;
            StartCoroutine("DestroyMe", killerID);

            myHealthUI.SetActive(false);
        }
    }

    IEnumerator DestroyMe(int killerID)
    {
        print("killerId=" + killerID);

        // After one second, the hurt indicator coroutine is stopped and the player camera is
        // hidden before the death camera takes over.
        yield return new WaitForSeconds(1f);
        StopCoroutine("HurtEffect");
        playerCam.SetActive(false);


        float waitingTimer = 5f;

        if (killerID == 123456)
        {
            print(1);
            waitingTimer = 0.1f;

            Transform killerTransform = PhotonView.Find(1).transform;
            print(1 + "kn" + killerTransform.name);

        }
        else
        {
            print(2);
            // For a player killer, the death camera follows the killer for 5 seconds. If that view
            // is gone, it targets the deployment manager instead.
            if (PhotonView.Find(killerID))
            {
                Transform killerTransform = PhotonView.Find(killerID).transform;
                deathCam.target = killerTransform;
            }
            else
            {
                deathCam.target = deploymentManager.transform;
            }

        }


        if (deathCam.target)
        {
            Vector3 newCamPos = deathCam.target.position;
            // Places the death camera 7 units above its target; for example, a target at y=2 puts
            // the camera at y=9.
            newCamPos.y = newCamPos.y + 7;
            deathCam.transform.position = newCamPos;

            WorldManager.currentCamera = deathCam.transform;
        }
        deathCam.gameObject.SetActive(true);


        yield return new WaitForSeconds(waitingTimer);



        deathCam.gameObject.SetActive(false);
        deathCam.target = null;

        playerCam.SetActive(true);
        WorldManager.currentCamera = playerCam.transform;

        ScoreManager.CloseScoreboard();

        // Deployment is reset before the networked object is destroyed, and the short wait
        // separates the two steps.
        deploymentManager.ResetDeployment();
        yield return new WaitForSeconds(0.1f);
        PhotonNetwork.Destroy(GetComponent<PhotonView>());
    }

    #region Backup Methods
    // Backup methods

    [PunRPC]
    public void SyncHealth(int amount)
    {

        // Overwrites health instead of subtracting from it. Reaching zero only sets isDead, with
        // no teardown, and the color is restored only at 30 or more and never set to low.
        currentHealth = amount;
        Vector3 tempScale = myHealthBar.localScale;
        float current = currentHealth;
        float max = health;

        // Healthbar scaling
        if (health > 0)
        {
            tempScale.x = (current / max);
            if (tempScale.x < 0)
                tempScale.x = 0;
        }
        else
        {
            tempScale.x = 0;
        }


        myHealthBar.localScale = tempScale;
        othersHealthBar.localScale = tempScale;

        if (pv.isMine)
        {
            if (currentHealth >= 30)
            {
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
            }

            txt_Health.text = currentHealth.ToString();
        }

        //Dead
        if (currentHealth <= 0)
            isDead = true;




    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Each live soldier's master-side copy sends its current health only to the player who
        // just joined.
        if (PhotonNetwork.isMasterClient && !isDead)
        {
            int cHealth = currentHealth;
            pv.RPC("SyncHealth", newPlayer, cHealth);
        }

    }

    #endregion

    IEnumerator HurtEffect(Transform trans)
    {
        imageTweener.DORestart();
        imageTweener.DOPlay();
        // The integer form of Random.Range excludes its upper bound, so any clip in the list can
        // be picked.
        hurtSource.PlayOneShot(hurtClips[Random.Range(0, hurtClips.Count)]);
        img_direction.enabled = true;


        Vector3 relativePos = trans.position - transform.position;

        // the second argument, upwards, defaults to Vector3.up
        Quaternion rotation = Quaternion.LookRotation(relativePos);





        // This unsigned angle, from 0 to 180 degrees, lies between this soldier's local rotation
        // and the direction to the attacker.
        float rot = Quaternion.Angle(rotation, transform.localRotation);



        // An attacker on the right side flips the sign. For example, an attacker straight to the
        // right gives 90 degrees, which becomes -90 on the indicator's z axis.
        if (Vector3.Dot(transform.right, relativePos) > 0)
        {
            rot = -rot;
        }
        direction.localRotation = Quaternion.Euler(0, 0, rot);



        // The direction indicator stays visible for two seconds, unless DestroyMe stops this
        // coroutine first.
        yield return new WaitForSeconds(2f);
        img_direction.enabled = false;


    }
}
