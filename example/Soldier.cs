// The soldier prefabs that PhotonNetwork.Instantiate loads as "Soldiers/<name>", built in code.
using System.Collections.Generic;
using System.Linq;
using CoverShooter;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using Kind = PlayerInventory.SoldierConsumable.ConsumableType;

/// <summary>
/// Builds one networked soldier prefab in code. Make passes Engine.Prefab a callback that adds the
/// gameplay and Photon components to the root object. It then wires those components to one another
/// and to child objects for the UI, hit boxes, body props and weapons. The soldier type picks the
/// primary weapon and its ammo, and the axis flag picks the body object. The three prefabs passed
/// in become the inventory's grenade, anti-tank grenade and mine.
/// </summary>
public static class SoldierPrefabs
{
    /// <summary>
    /// Engine.Prefab runs this callback on the new root g. The local helpers below close over g, so
    /// At always parents to the root.
    /// </summary>
    public static GameObject Make(string name, SetupSoldierStats.SoldierType type, bool axis, GameObject grenade, GameObject antiTankGrenade, GameObject mine) => Engine.Prefab(name, g =>
    {
        // Bar creates the object with a RectTransform from the start, which makes the cast on
        // return valid. It parents with worldPositionStays false, so the bar keeps its local
        // layout under the given UI object.
        RectTransform Bar(string n, GameObject p, Color c) { var r = new GameObject(n, typeof(RectTransform)); r.transform.SetParent(p.transform, false); r.Add<Image>().color = c; return (RectTransform)r.transform; }
        // Off hides an image and returns it, so creating and hiding fit in one assignment.
        Image Off(Image i) { i.enabled = false; return i; }
        // At makes a root child at a local position, for example the grenade throw point at (0.3,
        // 1.5, 0.6).
        Transform At(string n, float x, float y, float z) { var t = Obj(n, g).transform; t.localPosition = new Vector3(x, y, z); return t; }

        var pv = g.Add<PhotonView>();
        var rigid = g.Add<Rigidbody>();
        var capsule = g.Add<CapsuleCollider>();
        var anim = g.Add<Animator>();
        var motor = g.Add<CharacterMotor>();
        var tpc = g.Add<ThirdPersonController>();
        var tpi = g.Add<ThirdPersonInput>();
        var inv = g.Add<CharacterInventory>();
        var actor = g.Add<Actor>();
        var cs = g.Add<CharacterSounds>();
        var ik = g.Add<IKHandler>();
        var ph = g.Add<PlayerHealth>();
        var pi = g.Add<PlayerInventory>();
        var sss = g.Add<SetupSoldierStats>();
        var pvm = g.Add<PlayerVehicleManager>();
        var cc = g.Add<CharacterCustimization>();
        var cq = g.Add<ConquestSoldier>();
        var pn = g.Add<PlayerNetwork>();
        var pw = g.Add<PlayerWeapons>();
        var gn = g.Add<GunNetworking>();
        var ptm = g.Add<PlayerTriggerManager>();
        var sm = g.Add<SniperManager>();
        var pm = g.Add<ParachuteManager>();
        var ptv = g.Add<PhotonTransformView>();
        var pav = g.Add<PhotonAnimatorView>();
        // The ten behaviours listed here are off in the prefab, and so are the capsule collider
        // and the rigidbody's physics. PlayerNetwork gets references to all of them below; nothing
        // in this file turns them back on.
        foreach (var b in new Behaviour[] { motor, tpc, tpi, actor, cs, ik, pvm, cq, pi, ptm }) b.enabled = false;
        rigid.isKinematic = true;
        capsule.enabled = false;
        // Photon serializes these four components for this view: the transform view, the animator
        // view, PlayerNetwork and GunNetworking.
        pv.ObservedComponents = new List<Component> { ptv, pav, pn, gn };

        var ui = Obj("SoldierUI", g, false);
        var world = Obj("WorldHealthUI", g, false);
        // Health starts full at 100 in both fields, which matches the "100" that txt_Health is
        // created with below.
        ph.pv = pv; ph.health = 100; ph.currentHealth = 100; ph.redColor = Color.red; ph.blueColor = Color.blue;
        ph.myHealthUI = ui; ph.worldHealthUI = world; ph.ptm = ptm;
        ph.myHealthBar = Bar("MyHealthBar", ui, Color.green);
        ph.othersHealthBar = Bar("OthersHealthBar", world, Color.white);
        ph.txt_Health = Txt("txt_Health", ui, "100");
        ph.txt_Rating = Txt("txt_Rating", ui);
        ph.txt_PlayerName = Txt("txt_PlayerName", world);
        ph.hurtSource = Add<AudioSource>("HurtAudio", g);
        ph.hurtClips = new List<AudioClip> { Clip("hurt1"), Clip("hurt2") };
        ph.direction = Bar("HurtDirection", ui, Color.red);
        ph.img_direction = Off(ph.direction.GetComponent<Image>());
        ph.imageTweener = ph.direction.gameObject.Add<DOTweenAnimation>();
        // Box adds a SoldierHitBox child at height y with a sphere collider of radius r. The box
        // is tagged and linked back to PlayerHealth with its damage multiplier.
        GameObject Box(string n, string tag, float mult, float y, float r)
        {
            var h = Add<SoldierHitBox>(n, g);
            h.tag = tag; h.ph = ph; h.damageMultiplier = mult;
            h.transform.localPosition = new Vector3(0, y, 0);
            h.gameObject.Add<SphereCollider>().radius = r;
            return h.gameObject;
        }
        // The head box multiplies damage by 3 and sits higher and smaller (height 1.65, radius
        // 0.15) than the body box (height 1, radius 0.3). Both share the tag HitBox and go into
        // hitBoxes.
        ph.hitBoxes = new List<GameObject> { Box("BodyHitBox", "HitBox", 1, 1, 0.3f), Box("HeadHitBox", "HitBox", 3, 1.65f, 0.15f) };
        // The bomb box has its own tag and a wider radius of 0.5, and it is kept out of hitBoxes.
        ph.bombHitBox = Box("BombHitBox", "BombHitbox", 1, 1, 0.5f);

        pi.pv = pv; pi._motor = motor; pi._tpsController = tpc; pi._tpsInput = tpi; pi.anim = anim; pi.playerHealth = ph;
        pi.prefab_Grenade = grenade; pi.prefab_AntiTankGrenade = antiTankGrenade; pi.prefab_Mine = mine;
        pi.grenadeThrowPoint = At("GrenadeThrowPoint", 0.3f, 1.5f, 0.6f);
        pi.mineThrowPoint = At("MineThrowPoint", 0, 0.3f, 0.8f);
        pi.grenadeSource = Add<AudioSource>("GrenadeAudio", g);
        pi.grenadeClip = Clip("grenade"); pi.medipackClip = Clip("medipack"); pi.ammopackClip = Clip("ammopack");
        pi.bandageClip = Clip("bandage"); pi.inventoryClip = Clip("inventory");
        // Target-typed new() gives each field a fresh empty instance of its declared type.
        pi.myMines = new(); pi.myMedipacks = new(); pi.myAmmoPacks = new();
        pi.txt_warSupply = Txt("txt_warSupply", ui);
        pi.img_hitCrosshair = Off(Img("img_HitCrosshair", ui));
        pi.tw_hitCrosshair = pi.img_hitCrosshair.gameObject.Add<DOTweenAnimation>();
        pi.img_healingCircle = Off(Img("img_HealingCircle", ui));
        pi.img_hearth = Off(Img("img_Hearth", pi.img_healingCircle.gameObject));
        // The Inventory panel under the soldier UI holds one button per consumable and has a
        // single tween.
        var panel = Obj("Inventory", ui);
        pi.tweenInventory = new List<DOTweenAnimation> { panel.Add<DOTweenAnimation>() };
        pi.consumables = new();
        // The order of this array fixes the indices in consumables: Grenade 0, Bandage 1, Mine 2,
        // AntiTankGrenade 3, Medipack 4, Ammopack 5.
        foreach (var kind in new[] { Kind.Grenade, Kind.Bandage, Kind.Mine, Kind.AntiTankGrenade, Kind.Medipack, Kind.Ammopack })
        {
            // Only the object names shorten AntiTankGrenade, giving btn_AntiTank,
            // img_AntiTankCooldown and txt_AntiTankCount; the entry's name field keeps the full
            // enum name.
            var n = kind == Kind.AntiTankGrenade ? "AntiTank" : kind.ToString();
            var b = Obj("btn_" + n, panel);
            b.Add<Image>();
            // canBuyable compares enum values, so it is true for each kind declared no later than
            // Mine in ConsumableType. Reordering that enum changes which consumables are buyable.
            pi.consumables.Add(new PlayerInventory.SoldierConsumable { name = kind.ToString(), consumableType = kind, canBuyable = kind <= Kind.Mine, button = b, img_cooldown = Img("img_" + n + "Cooldown", b), txt_consumableCount = Txt("txt_" + n + "Count", b) });
        }
        // These indices rely on the array order above; reordering the array would hand the wrong
        // buttons to these three fields.
        pi.btn_AntiTank = pi.consumables[3].button; pi.btn_Medipack = pi.consumables[4].button; pi.btn_Ammopack = pi.consumables[5].button;

        sss.soldierHealth = ph; sss.characterMotor = motor; sss.photonView = pv; sss.characterCustimization = cc; sss.soldierType = type;

        // The vehicle finder point sits 1 up and 0.8 ahead of the soldier.
        pvm.vehicleFinder = At("VehicleFinder", 0, 1, 0.8f);
        pvm.soldierUI = ui; pvm.myRigid = rigid; pvm.playerNetwork = pn;
        pvm.tankSprite = Sprite("tankIcon"); pvm.turretSprite = Sprite("turretIcon");
        pvm.vehicleEnterButton = Obj("btn_EnterVehicle", ui, false);
        pvm.vehicleEnterIcon = Img("img_EnterVehicle", pvm.vehicleEnterButton);
        pvm.tweenEnterVehicles = new List<DOTweenAnimation> { pvm.vehicleEnterButton.Add<DOTweenAnimation>() };
        pvm.rankImage = Img("img_Rank", world);

        // The axis flag only chooses the name of the body object that holds the customization
        // props.
        var body = Obj(axis ? "AxisBody" : "AlliedBody", g);
        // Props makes count children of body named n1 to n<count>, for example Beard1, Beard2 and
        // Beard3.
        List<GameObject> Props(string n, int count, bool on) => Enumerable.Range(1, count).Select(i => Obj(n + i, body, on)).ToList();
        // The customization component's fields are filled by member name through Set.
        Set(cc, "conquestSoldier", cq); Set(cc, "ph", ph); Set(cc, "playerVehicleManager", pvm);
        Set(cc, "beards", Props("Beard", 3, false)); Set(cc, "puro", Obj("Cigar", body, false));
        Set(cc, "level4cloths", Props("Level4Cloth", 2, false)); Set(cc, "level6cloths", Props("Level6Cloth", 1, false));
        // Helmets are the only props created with the flag set to true; beards, cigar and cloths
        // pass false.
        Set(cc, "helmets", Props("Helmet", 2, true));

        pn.anim = anim; pn.rigid = rigid; pn.capsuleCollider = capsule; pn.characterMotor = motor; pn.actor = actor;
        pn.tpc = tpc; pn.tpi = tpi; pn.cs = cs; pn.pi = pi; pn.ikHandler = ik; pn.pvm = pvm; pn.conquestSoldier = cq; pn.ptm = ptm;
        pn.pav = pav; pn.ptv = ptv;
        pn.IKSolverShoulder = Obj("IKSolverShoulder", g);
        pn.detectCollider = Obj("DetectCollider", g);
        pn.playerWeapons = Obj("PlayerWeapons", g, false);
        pn.idleAimTrans = At("IdleAim", 0, 1.4f, 5);
        pn.shoulderTrans = At("Shoulder", 0.2f, 1.4f, 0);
        pn.rightShoulder = At("RightShoulder", 0.2f, 1.4f, 0);

        var rig = Obj("Rig", g);
        // (int)type indexes this array, so types 0 to 3 give Rifle, SubmachineGun, MachineGun and
        // SniperRifle. Any other value throws IndexOutOfRangeException.
        var primary = new[] { "Rifle", "SubmachineGun", "MachineGun", "SniperRifle" }[(int)type];
        var sniper = type == SetupSoldierStats.SoldierType.sniper;
        // There are two weapon slots: index 0 is the primary and index 1 the pistol. inv.Weapons
        // is sized to match and filled by index in the loop.
        pw.weapons = new(); gn.fakeWeapons = new(); inv.Weapons = new WeaponDescription[2];
        foreach (var (n, wt, i) in new[] { (primary, sniper ? WeaponType.Sniper : WeaponType.Rifle, 0), ("Pistol", WeaponType.Pistol, 1) })
        {
            var gun = Add<Gun>(n, pn.playerWeapons, false);
            gun.Type = wt;
            // The pistol check comes first, so a sniper's pistol still gets 8 rounds; the sniper
            // primary gets 5 and every other primary 30. Each gun starts with a full clip.
            gun.ClipSize = gun.LoadedBullets = wt == WeaponType.Pistol ? 8 : sniper ? 5 : 30;
            // The reserve is four clips: 32 for the pistol, 20 for the sniper rifle and 120 for
            // the other primaries.
            gun.BulletInventory = gun.MaxBullet = gun.ClipSize * 4;
            var ikw = Obj(n + "_IK", rig, false);
            // Each Weapon gets its gun plus fake, IK and holster objects under Rig. The IK hand
            // targets are children of the IK object.
            var w = new Weapon { id = i, _name = n, mainWeapon = gun.gameObject, fakeWeapon = Obj(n + "_Fake", rig, false), ikWeapon = ikw, holsterWeapon = Obj(n + "_Holster", rig), ikRightHand = Obj(n + "_IKRightHand", ikw).transform, ikLeftHand = Obj(n + "_IKLeftHand", ikw).transform };
            pw.weapons.Add(w);
            // The inventory slot carries the gun as its right item and the holster object as its
            // right holster.
            inv.Weapons[i] = new WeaponDescription { RightItem = w.mainWeapon, RightHolster = w.holsterWeapon };
            // Fire rate follows the weapon type. The non-sniper primaries are Rifle type and get
            // 0.1, while the sniper rifle and the pistol get 0.5. Clip names come from the weapon
            // name, for example Pistol_shot1, Pistol_shot2 and Pistol_reload.
            gn.fakeWeapons.Add(new GunNetworking.FakeWeapon { name = n, shootSFXs = new List<AudioClip> { Clip(n + "_shot1"), Clip(n + "_shot2") }, muzzle = Add<ParticleSystem>(n + "_Muzzle", w.fakeWeapon), reload = Clip(n + "_reload"), fireRate = wt == WeaponType.Rifle ? 0.1f : 0.5f });
        }
        // Index 0 of fakeWeapons is the primary, so gun networking starts on the primary weapon.
        gn.currentWeapon = gn.fakeWeapons[0];
        gn.weaponAudioSource = Add<AudioSource>("WeaponAudio", g);
        gn.pv = pv;
        pw.isSniper = sniper; pw.pv = pv; pw._controller = tpc; pw._inventory = inv; pw.ikHandler = ik; pw.gunNetworking = gn; pw.sm = sm; pw.tpi = tpi;
        pw.btn_pistol_Shoot = Obj("btn_PistolShoot", ui);
        pw.btn_right_pistol_shoot = Obj("btn_RightPistolShoot", ui);
        pw.btn_sniper_shoot = Obj("btn_SniperShoot", ui, false);

        ptm.playerHealth = ph; ptm.tpc = tpc; ptm.pw = pw;
        ptm.img_medipackHealing = Off(Img("img_MedipackHealing", ui));
        ptm.img_ammopackGetting = Off(Img("img_AmmopackGetting", ui));

        sm.sniperScreen = Obj("SniperScreen", ui, false);
        // Five scope objects are made, ScopeObject0 to ScopeObject4, and the flag i < 4 is true
        // for the first four only.
        sm.scopeObjects = Enumerable.Range(0, 5).Select(i => Obj("ScopeObject" + i, ui, i < 4)).ToList();

        pm.parachute = Obj("Parachute", g, false);
        pm.anim = pm.parachute.Add<Animator>();
    });
}
