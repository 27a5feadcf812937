/*
 * Splits a networked player between its owner and remote copies. In Awake the owner switches on
 * physics, controls, weapons and inventory, while remote copies enable IK and create a shoulder
 * helper object. OnPhotonSerializeView streams the owner's aim mode and aim target. On remote
 * copies, LateUpdate uses those values to point and place the shoulder. The Disable and Enable
 * methods flip one shared set of components together.
 */
using UnityEngine;
using CoverShooter;

public class PlayerNetwork : Photon.MonoBehaviour
{
    // public
    public Animator anim;
    public Rigidbody rigid;
    public CapsuleCollider capsuleCollider;
    public CharacterMotor characterMotor;
    public Actor actor;
    public ThirdPersonController tpc;
    public ThirdPersonInput tpi;
    public CharacterSounds cs;
    public PlayerInventory pi;
    public GameObject IKSolverShoulder;
    public GameObject playerWeapons;

    public Transform aimTarget;
    public Transform targetRightHand;
    public Transform targetLeftHand;
    public bool isAiming;
    public Vector3 tempAimPos = Vector3.zero;
    private Vector3 tempBodyTarget = Vector3.zero;
    public IKHandler ikHandler;
    public Transform idleAimTrans;
    public Vector3 idleAimPos = Vector3.zero;
    public PlayerVehicleManager pvm;
    public ConquestSoldier conquestSoldier;
    public PlayerTriggerManager ptm;
    public GameObject detectCollider;
    public bool isDead;
    public Transform shoulderTrans;
    public Transform rightShoulder;
    private GameObject rsp;
    public PhotonAnimatorView pav;
    public PhotonTransformView ptv;

    #region Awake
    /// <summary>
    /// The animator float is zeroed on every copy. Only the owner gets its gameplay components and
    /// hides detectCollider.
    /// </summary>
    void Awake()
    {
        anim.SetFloat("BodyValue0", 0);

        if (photonView.isMine)
        {
            // only mine
            detectCollider.SetActive(false);
            rigid.isKinematic = false;
            capsuleCollider.enabled = true;
            characterMotor.enabled = true;
            IKSolverShoulder.SetActive(false);
            actor.enabled = true;
            tpc.enabled = true;
            tpi.enabled = true;
            cs.enabled = true;
            playerWeapons.SetActive(true);
            pvm.enabled = true;
            conquestSoldier.enabled = true;
            pi.enabled = true;
            ptm.enabled = true;
        }
        else
        {
            // other
            ikHandler.enabled = true;

            // Created at the scene root, named after this player's root object. HandleShoulder
            // later moves it under this player.
            rsp = new GameObject();
            rsp.name = transform.root.name + " Right Shoulder IK Helper";
        }
    }
    #endregion

    #region Stream
    /// <summary>
    /// Writes and reads must keep the same order: the aiming bool first, then the Vector3 aim
    /// target.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(tpc._mode == ThirdPersonController.Mode.Aim);
            stream.SendNext(characterMotor.AimTarget);
        }
        else
        {
            isAiming = (bool)stream.ReceiveNext();
            tempAimPos = (Vector3)stream.ReceiveNext();
        }
    }
    #endregion

    void LateUpdate()
    {
        if (!photonView.isMine)
        {
            HandleShoulder();
        }
    }

    /// <summary>
    /// Runs from LateUpdate, after animation, so it overrides the animated shoulder. It aims at the
    /// idle transform or the received target, then moves the shoulder onto the right shoulder's
    /// world position through the helper.
    /// </summary>
    void HandleShoulder()
    {
        idleAimPos = idleAimTrans.position;

        if (isAiming == false)
        {
            shoulderTrans.LookAt(idleAimPos);
        }
        else
        {
            shoulderTrans.LookAt(tempAimPos);
        }

        rsp.transform.position = rightShoulder.TransformPoint(Vector3.zero);
        rsp.transform.parent = transform;
        shoulderTrans.position = rsp.transform.position;
    }

    #region Player Manager

    /// <summary>
    /// Besides the Awake set, it also turns off the animator and both Photon views.
    /// EnablePlayerFunctions reverses exactly this list, and neither touches detectCollider or
    /// IKSolverShoulder.
    /// </summary>
    public void DisablePlayerFunctions()
    {
        rigid.isKinematic = true;
        capsuleCollider.enabled = false;
        characterMotor.enabled = false;
        actor.enabled = false;
        tpc.enabled = false;
        tpi.enabled = false;
        cs.enabled = false;
        playerWeapons.SetActive(false);
        pvm.enabled = false;
        conquestSoldier.enabled = false;
        pi.enabled = false;
        anim.enabled = false;
        pav.enabled = false;
        ptv.enabled = false;
        ptm.enabled = false;
    }

    public void EnablePlayerFunctions()
    {
        rigid.isKinematic = false;
        capsuleCollider.enabled = true;
        characterMotor.enabled = true;
        actor.enabled = true;
        tpc.enabled = true;
        tpi.enabled = true;
        cs.enabled = true;
        playerWeapons.SetActive(true);
        pvm.enabled = true;
        conquestSoldier.enabled = true;
        pi.enabled = true;
        anim.enabled = true;
        pav.enabled = true;
        ptv.enabled = true;
        ptm.enabled = true;
    }
    #endregion
}
