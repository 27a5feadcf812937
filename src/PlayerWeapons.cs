/*
 * Switches a networked soldier between two loadout weapons and mirrors the choice on other
 * clients. Each Weapon entry groups several models of one gun plus its IK hand targets, and
 * toggles them together with its holstered model. On the owning client, ChangeWeapon alternates
 * between weapons[0] and weapons[1], re-equips through the controller and inventory, and sends a
 * buffered RPC. Remote copies then show the matching model and aim their IK hands at it.
 */
using CoverShooter;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Weapon
{
    public int id;
    public string _name;
    public GameObject mainWeapon;
    public GameObject fakeWeapon;
    public GameObject ikWeapon;
    public GameObject holsterWeapon;
    public Transform ikRightHand;
    public Transform ikLeftHand;

    /// <summary>
    /// Hides the drawn models and shows the holstered one. EnableWeapon does the reverse.
    /// </summary>
    public void DisableWeapon()
    {
        mainWeapon.SetActive(false);
        fakeWeapon.SetActive(false);
        ikWeapon.SetActive(false);
        holsterWeapon.SetActive(true);
    }
    public void EnableWeapon()
    {
        mainWeapon.SetActive(true);
        fakeWeapon.SetActive(true);
        ikWeapon.SetActive(true);
        holsterWeapon.SetActive(false);
    }
}
public class PlayerWeapons : MonoBehaviour
{
    /// <summary>
    /// Starts false, so the first ChangeWeapon call from Start equips the primary.
    /// </summary>
    private bool isPrimaryWeapon = false;
    public bool isSniper;
    public List<Weapon> weapons;
    public Weapon selectedPrimaryWeapon;
    public Weapon selectedSecondaryWeapon;
    public Weapon currentWeapon;
    public PhotonView pv;
    public ThirdPersonController _controller;
    public CharacterInventory _inventory;
    public IKHandler ikHandler;
    public GunNetworking gunNetworking;
    public SniperManager sm;
    public ThirdPersonInput tpi;
    public GameObject btn_pistol_Shoot;
    public GameObject btn_sniper_shoot;
    public GameObject btn_right_pistol_shoot;

    /// <summary>
    /// Toggles between primary and secondary, clearing zoom and scope first. currentWeapon.id
    /// indexes the inventory's Weapons list, so each id must match an inventory slot.
    /// </summary>
    public void ChangeWeapon()
    {
        _controller.ZoomInput = false;
        _controller.ScopeInput = false;
        if (isPrimaryWeapon)
        {
            isPrimaryWeapon = false;
            currentWeapon = selectedSecondaryWeapon;        
        }
        else
        {
            isPrimaryWeapon = true;
            currentWeapon = selectedPrimaryWeapon;
        }
        _controller.InputUnequip();
        _controller.InputEquip(_inventory.Weapons[currentWeapon.id]);
        // In sniper mode the on-screen fire buttons follow the equipped gun type: one sniper
        // button, or the two pistol buttons.
        if (isSniper)
        {
            if (currentWeapon.mainWeapon.GetComponent<BaseGun>().Type == WeaponType.Sniper)
            {
                tpi.hasSniper = true;
                btn_pistol_Shoot.SetActive(false);
                btn_right_pistol_shoot.SetActive(false);
                btn_sniper_shoot.SetActive(true);
            }
            else
            {
                tpi.hasSniper = false;
                btn_sniper_shoot.SetActive(false);
                btn_pistol_Shoot.SetActive(true);
                btn_right_pistol_shoot.SetActive(true);
            }
           
        }
        // AllBuffered stores each switch, so players who join later replay them and finish on the
        // latest weapon.
        pv.RPC("ShowWeaponOthers", PhotonTargets.AllBuffered, currentWeapon.id);
    }
    [PunRPC]
    public void ShowWeaponOthers(int id)
    {
        // The owner already equipped the gun through the controller. Only remote copies rebuild
        // the visible models here.
        if (!pv.isMine)
        {
            foreach (Weapon w in weapons)
            {
                if (w.id != id)
                {
                    w.DisableWeapon();
                }
                else
                {
                    w.EnableWeapon();
                    // The gun is selected by the main model's GameObject name, so that name must
                    // match what GunNetworking expects.
                    gunNetworking.ChangeWeapon(w.mainWeapon.name);
                    ikHandler.rightHandTarget = w.ikRightHand;
                    ikHandler.leftHandTarget = w.ikLeftHand;
                    currentWeapon = w;
                }
            }
        }
    }
    void Start()
    {
        // The list needs at least two entries: index 0 is primary and index 1 is secondary.
        selectedPrimaryWeapon = weapons[0];
        selectedSecondaryWeapon = weapons[1];
        if (pv.isMine)
        {
            ChangeWeapon();
        }
    }
    void Update()
    {
        if (pv.isMine)
        {
            // Key 1 only acts while the secondary is out and key 2 only while the primary is out,
            // so pressing the active slot's key does nothing.
            if (Input.GetKeyDown(KeyCode.Alpha1) && !isPrimaryWeapon)
            {
                ChangeWeapon();
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2) && isPrimaryWeapon)
            {
                ChangeWeapon();
            }
        }
    }
}
