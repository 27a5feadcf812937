/*
 * Aims a turret from mouse axes and fires shells over the network with a cooldown. FixedUpdate
 * turns vertical input into a clamped pitch and horizontal input into yaw, and advances the
 * cooldown shown on img_TurretFillCD. act_FireTurret resets the cooldown and sends the Fire RPC.
 * Every client plays that RPC locally, but only the owner arms its shell, and the shell calls
 * HitCrosshairProcess when it reports a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurretController : MonoBehaviour
{
    [SerializeField] float horizontalSpeed = 40.0f;
    [SerializeField] float verticalSpeed = 0.5F;

    [SerializeField] PhotonView pv;
    [SerializeField] Transform gunVertical;
    [SerializeField] Transform gunHorizontal;
    float vertAngle = 0;
    float vertMin = -10;
    float vertMax = 55;

    [SerializeField] DOTweenAnimation barrelTween;
    [SerializeField] DOTweenAnimation cameraTween;

    [SerializeField] Image img_TurretFillCD;

    [SerializeField] float fireRate=1;
    [SerializeField] float currentFireRate=1;
    [SerializeField] Transform firePoint;
    [SerializeField] ParticleSystem shootFX;
    [SerializeField] AudioSource shootSource;
    [SerializeField] AudioSource rotateSource;
    [SerializeField] List<AudioClip> fireClips;

    public RepairingSystem rs;

    [SerializeField] GameObject turretBullet;


    #region "hit crosshair"

    public DOTweenAnimation tw_hitCrosshair;
    public Image img_hitCrosshair;

    #endregion

    void Awake()
    {
        fireRate = GameSettings.turret_fire_rate;
        // Starting at fireRate makes the turret ready as soon as the first FixedUpdate adds time,
        // since the check is a strict greater-than.
        currentFireRate = fireRate;
    }

    public void act_FireTurret()
    {
        if (currentFireRate > fireRate && !rs.isRepairing)
        {
            currentFireRate = 0;
            pv.RPC("Fire", PhotonTargets.All, null);
        }
    }




    void FixedUpdate()
    {
        // Pitch accumulates each step without Time.deltaTime and is clamped to -10..55 degrees.
        // The yaw below is scaled by time.
        vertAngle += verticalSpeed * ControlFreak2.CF2Input.GetAxis("Mouse Y")*OptionsManager.turretSensivity;
        vertAngle = Mathf.Clamp(vertAngle, vertMin, vertMax);
        gunVertical.localEulerAngles = new Vector3(vertAngle, 0, 0);

        float angleX = horizontalSpeed * ControlFreak2.CF2Input.GetAxis("Mouse X") * OptionsManager.turretSensivity;
        gunHorizontal.Rotate(Vector3.forward * angleX * Time.deltaTime);

        currentFireRate += Time.deltaTime;
        img_TurretFillCD.fillAmount = currentFireRate / fireRate;
    }

    #region "Photon Functions"
    [PunRPC]
    public void Fire()
    {
        barrelTween.DORestart();
        cameraTween.DORestart();
        barrelTween.DOPlay();
        cameraTween.DOPlay();
        GameObject bullet = Instantiate(turretBullet, firePoint.position, firePoint.rotation);
        shootSource.PlayOneShot(fireClips[Random.Range(0,fireClips.Count)]);

        shootFX.time = 0;
        shootFX.Play();
        if (pv.isMine)
        {
            // Only the owner's shell deals damage and reports hits back to this controller.
            bullet.GetComponent<TurretBullet>().SetBomb(true, pv.viewID,this);
        }
    }

    public void HitCrosshairProcess()
    {
        StopCoroutine("CrosshairProcessing");
        StartCoroutine("CrosshairProcessing");
    }

    IEnumerator CrosshairProcessing()
    {
        img_hitCrosshair.enabled = true;
        tw_hitCrosshair.DORestart();
        tw_hitCrosshair.DOPlay();
        yield return new WaitForSeconds(1f);
        img_hitCrosshair.enabled = false;
    }

    #endregion
}
