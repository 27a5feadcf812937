/*
 * Plays other players' gunfire and reload effects from their synced state. The owner writes
 * isReloading and isFiring in OnPhotonSerializeView. Other clients read these into realReloading
 * and realFiring, and in Update call Shoot while firing and not reloading. Shoot is gated by the
 * weapon's fire-rate timer, plays a sound only when enough time has passed since the last sound,
 * and restarts the muzzle flash. ChangeWeapon picks by name which FakeWeapon supplies these
 * effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunNetworking : MonoBehaviour
{
    [System.Serializable]
    public class FakeWeapon
    {
        public string name;
        public List<AudioClip> shootSFXs;
        public ParticleSystem muzzle;
        public AudioClip reload;
        public float fireRate = 1;
        public float currentFireRate = 1;
    }

    public bool isFiring;
    public bool isReloading;

    private bool realFiring;
    private bool realReloading;
    public List<FakeWeapon> fakeWeapons;
    public FakeWeapon currentWeapon;
    public AudioSource weaponAudioSource;

    public PhotonView pv;
    private float ellapsedTimeForHit;

    public void ChangeWeapon(string _name)
    {

        // The whole list is scanned, so with duplicate names the last match wins. If no name
        // matches, currentWeapon stays unchanged.
        foreach (var weapon in fakeWeapons)
        {
            if (weapon.name == _name)
                currentWeapon = weapon;
        }
    }

    private void Update()
    {
        if (!pv.isMine)
        {
            // The timers advance only on copies this client doesn't own, because only those play
            // the effects.
            currentWeapon.currentFireRate += Time.deltaTime;
            ellapsedTimeForHit += Time.deltaTime;

            if (realFiring && !realReloading)
            {
                Shoot();
            }
        }
    }

    [PunRPC]
    public void Reload()
    {
        // The reload plays at 0.3 volume. Shoot sets the volume back to 1 before each gun sound.
        weaponAudioSource.volume = 0.3f;
        weaponAudioSource.PlayOneShot(currentWeapon.reload);
    }

    private void Shoot()
    {
        if (currentWeapon.currentFireRate > currentWeapon.fireRate)
        {
            // Sound is throttled. With fireRate 0.1 and shots every 0.11 s, the next shot has 0.11
            // > 0.165 false, while the one after has 0.22 > 0.165, so the sound plays on every
            // second shot.
            if (ellapsedTimeForHit > currentWeapon.currentFireRate * 1.5f)
            {
                weaponAudioSource.volume = 1;
                weaponAudioSource.PlayOneShot(currentWeapon.shootSFXs[Random.Range(0, currentWeapon.shootSFXs.Count)]);
                ellapsedTimeForHit = 0;
            }
           
            currentWeapon.currentFireRate = 0;

            // Stopping and then starting restarts the 0.5 s muzzle burst on each shot, instead of
            // letting an older timer stop the new flash early.
            StopCoroutine("muzzleTimer");
            StartCoroutine("muzzleTimer");
        }
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // The read order below must match this write order: reloading first, then firing.
            stream.SendNext(isReloading);
            stream.SendNext(isFiring);
        }
        else
        {
            realReloading = (bool)stream.ReceiveNext();
            realFiring = (bool)stream.ReceiveNext();
        }
    }

    IEnumerator muzzleTimer()
    {
        currentWeapon.muzzle.time = 0;
        currentWeapon.muzzle.Play();

        yield return new WaitForSeconds(.5f);
        currentWeapon.muzzle.Stop();
    }
}
