// The vehicle prefabs ("Tanks/<name>", "Planes/<name>"), the turret and the breakable walls of the match scenes, built in code.
using System.Collections.Generic;
using System.Linq;
using AirStrikeKit;
using DG.Tweening;
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the vehicle prefabs and the objects of a match scene in code. Prefabs must run first: it
/// fills the static fields with the shared projectile and explosion prefabs, then builds six tanks
/// and six planes, stores them in the caller's dictionaries and registers them in
/// PhotonNetwork.prefabs. Tank and Plane each build a root with a PhotonView, a kinematic rigidbody
/// without gravity and a network component, and both use Parts for health, repair UI and hit box.
/// Scene places one turret, three breakable walls and a three-part fence along x from the map
/// value, with fixed Photon view ids.
/// </summary>
public static class Vehicles
{
    /// <summary>
    /// Prefabs sets these once. Tank reads shell, Plane reads bomb, Parts reads vehicleExplosion
    /// and Scene reads turretBullet; until Prefabs has run they are null.
    /// </summary>
    static GameObject shell, bomb, turretBullet, vehicleExplosion;

    /// <summary>
    /// Entries are assigned by key, so a name already in a dictionary is replaced. The registration
    /// loops copy every entry of each dictionary to PhotonNetwork.prefabs, including any entries
    /// the caller added beforehand.
    /// </summary>
    public static void Prefabs(Dictionary<string, GameObject> tanks, Dictionary<string, GameObject> planes)
    {
        GameObject Fx(string n) => Engine.Prefab(n, g => g.Add<ParticleSystem>());
        // Shot makes a projectile prefab with a rigidbody, a sphere collider of radius 0.2, an
        // audio source and a component T. T's explosionPrefab gets its own effect prefab, for
        // example TankShellExplosion for TankShell.
        GameObject Shot<T>(string n) where T : Component => Engine.Prefab(n, g =>
        {
            g.Add<Rigidbody>();
            g.Add<SphereCollider>().radius = 0.2f;
            g.Add<AudioSource>();
            Set(g.Add<T>(), "explosionPrefab", Fx(n + "Explosion"));
        });
        // The shared effects and projectiles are built before any vehicle, because Parts, Tank and
        // Plane read them while building.
        vehicleExplosion = Fx("VehicleExplosion");
        shell = Shot<RTC_Projectile>("TankShell");
        bomb = Shot<PlaneBomb>("PlaneBomb");
        turretBullet = Shot<TurretBullet>("TurretBullet");
        foreach (var side in new[] { "Allied", "Axis" })
        {
            var t = new[] { "LightTank", "MediumTank", "HeavyTank" };
            // The index i is cast to TankType, pairing LightTank with value 0, MediumTank with 1
            // and HeavyTank with 2. This gives keys such as AlliedLightTank and AxisHeavyTank.
            for (int i = 0; i < 3; i++) tanks[side + t[i]] = Tank(side + t[i], (SetupTankStats.TankType)i);
            var p = new[] { "Fighter", "FighterBomber", "Bomber" };
            // Planes follow the same scheme: Fighter is PlaneType 0, FighterBomber 1 and Bomber 2.
            for (int i = 0; i < 3; i++) planes[side + p[i]] = Plane(side + p[i], (SetupPlaneStats.PlaneType)i);
        }
        // The prefabs are registered under paths such as Tanks/AlliedLightTank and
        // Planes/AxisBomber.
        foreach (var t in tanks) PhotonNetwork.prefabs["Tanks/" + t.Key] = t.Value;
        foreach (var p in planes) PhotonNetwork.prefabs["Planes/" + p.Key] = p.Value;
    }

    static Transform At(string n, GameObject parent, float x, float y, float z)
    {
        var t = Obj(n, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    static RectTransform Bar(string n, GameObject parent, Color c)
    {
        var r = new GameObject(n, typeof(RectTransform));
        r.transform.SetParent(parent.transform, false);
        r.Add<Image>().color = c;
        return (RectTransform)r.transform;
    }

    static Image Off(Image i) { i.enabled = false; return i; }

    /// <summary>
    /// Parts is shared by tanks, planes and the turret. kind must match a VehicleType name exactly,
    /// because Enum.Parse here is case-sensitive and throws ArgumentException otherwise. It adds
    /// VehicleHealth with screen and world UI, a RepairingSystem on the ui object and a
    /// VehicleHitBox child, and it returns the rank image it makes under the world UI.
    /// </summary>
    static (VehicleHealth, RepairingSystem, Image) Parts(GameObject g, PhotonView pv, string kind, GameObject ui, float size)
    {
        var vh = g.Add<VehicleHealth>();
        vh.pv = pv;
        vh.vehicleType = System.Enum.Parse<VehicleHealth.VehicleType>(kind);
        // The score HUD name is the lowercased kind, for example "tank".
        vh.ScoreHud_Name = kind.ToLower();
        vh.ScoreHud_ExplodePoint = 150;
        vh.redColor = Color.red; vh.blueColor = Color.blue;
        vh.lowHealthColor = new Color(1, 0, 0, 0.8f); vh.normalHealthColor = Color.green;
        vh.myHealthBar = Bar(kind + "HealthBar", ui, Color.green);
        vh.txt_Health = Txt("txt_" + kind + "Health", ui);
        vh.direction = Bar(kind + "HurtDirection", ui, Color.red);
        vh.img_direction = Off(vh.direction.GetComponent<Image>());
        vh.imageTweener = vh.direction.gameObject.Add<DOTweenAnimation>();
        var world = Obj(kind + "WorldHealthUI", g, false);
        // The world UI floats size + 2 above the root: 4.5 for tanks, 5 for planes and 4 for the
        // turret.
        world.transform.localPosition = new Vector3(0, size + 2, 0);
        world.Add<LookAtTarget>();
        vh.worldHealthUI = world;
        vh.othersHealthBar = Bar(kind + "OthersHealthBar", world, Color.white);
        vh.txt_PlayerName = Txt("txt_" + kind + "PlayerName", world);
        vh.damagedParticles = new List<ParticleSystem> { Add<ParticleSystem>(kind + "DamageSmoke", g) };
        // This reads the static effect prefab that Prefabs creates.
        vh.destroyFX = vehicleExplosion;

        var rs = ui.Add<RepairingSystem>();
        rs.vehicleHealth = vh;
        rs.dotween_RepairIcon = Img("img_" + kind + "RepairIcon", ui).gameObject.Add<DOTweenAnimation>();
        rs.img_Fill = Img("img_" + kind + "RepairFill", ui);
        rs.repairColor = Color.cyan; rs.standartColor = Color.green;
        rs.repairClips = new List<AudioClip> { Clip("repairing"), Clip("repaired") };

        // The hit box child is named kind + "HitBox" and tagged with kind; Scene later finds
        // TurretHitBox by this name. Its sphere radius is size: 2.5, 3 or 2.
        var box = Add<VehicleHitBox>(kind + "HitBox", g);
        box.tag = kind;
        box.vh = vh;
        box.transform.localPosition = new Vector3(0, 1, 0);
        box.gameObject.Add<SphereCollider>().radius = size;
        return (vh, rs, Img("img_" + kind + "Rank", world));
    }

    /// <summary>
    /// Builds one tank; type is used only by SetupTankStats.
    /// </summary>
    static GameObject Tank(string name, SetupTankStats.TankType type) => Engine.Prefab(name, g =>
    {
        var pv = g.Add<PhotonView>();
        var rigid = g.Add<Rigidbody>();
        rigid.isKinematic = true; rigid.useGravity = false;
        var tn = g.Add<TankNetwork>();
        var ui = Obj("TankUI", g, false);
        var (vh, rs, rank) = Parts(g, pv, "Tank", ui, 2.5f);
        var stats = g.Add<SetupTankStats>();
        var tc = g.Add<RTC_TankController>();
        var cq = g.Add<ConquestSoldier>();
        // The driving controller and ConquestSoldier start disabled, and the engine audio starts
        // at volume 0.
        tc.enabled = cq.enabled = false;
        // The center of mass is set 0.5 below the root.
        g.Add<RTC_SetCom>().COM = new Vector3(0, -0.5f, 0);
        tc.engineRunningAudio = Add<AudioSource>("EngineAudio", g);
        tc.engineRunningAudio.volume = 0;
        // The tank's view serializes only TankNetwork; the main gun gets a PhotonView of its own
        // below.
        pv.ObservedComponents = new List<Component> { tn };

        // The main gun is a child 2 up and 1 ahead, with its own kinematic rigidbody without
        // gravity.
        var gun = At("MainGun", g, 0, 2, 1).gameObject;
        tn.mainGunPhotonView = gun.Add<PhotonView>();
        tn.rigidMainGun = gun.Add<Rigidbody>();
        tn.rigidMainGun.isKinematic = true; tn.rigidMainGun.useGravity = false;
        var gc = gun.Add<RTC_TankGunController>();
        gc.enabled = false;
        gc.bullet = shell;
        // The barrel exit sits 4 ahead of the gun, and the gun's bullet is the shared TankShell
        // prefab.
        gc.barrelOut = At("BarrelOut", gun, 0, 0, 4);

        tn.rigidTank = rigid; tn.tankController = tc; tn.gunController = gc; tn.conquestSoldier = cq;
        tn.tankCamera = Obj("TankCamera", g, false);
        tn.tankCamera.Add<Camera>();
        tn.runningSound = tc.engineRunningAudio;
        tn.trailL = Add<SkinnedMeshRenderer>("TrackLeft", g);
        tn.trailR = Add<SkinnedMeshRenderer>("TrackRight", g);
        // The exit point is 4 to the side of the tank.
        tn.spawnPoint = At("TankExitPoint", g, 4, 0, 0);
        tn.tankUI = ui; tn.vehicleHealth = vh; tn.rankImage = rank; tn.rs = rs;
        tn.wheelCollider = Obj("WheelColliders", g, false);
        tn.trackBones_left = Obj("TrackBonesLeft", g, false);
        tn.trackBones_right = Obj("TrackBonesRight", g, false);
        tn.checkSoldierDestroyer = Obj("SoldierDestroyer", g, false);
        var hit = tn.checkSoldierDestroyer.Add<TankHitSoldier>();
        Set(hit, "pv", pv); Set(hit, "tn", tn);
        // A trigger sphere of radius 3 sits on the soldier destroyer object beside TankHitSoldier.
        // TankHitSoldier gets the tank's view and network by member name.
        var trigger = tn.checkSoldierDestroyer.Add<SphereCollider>();
        trigger.isTrigger = true; trigger.radius = 3;
        vh.tankNetwork = tn;

        stats.tankGunController = gc; stats.tankController = tc; stats.tankHealth = vh; stats.photonView = pv; stats.tankType = type;
        // Each upgrade level gets a list with one prop object.
        Set(stats, "level4props", new List<GameObject> { Obj("Level4Prop", g, false) });
        Set(stats, "level6props", new List<GameObject> { Obj("Level6Prop", g, false) });

        // Mobile and desktop controls are separate children of the tank UI, and the switcher gets
        // one of each.
        var sw = ui.Add<RTC_MobileGameobjectSwitcher>();
        sw.gameobjectsForMobile = new[] { Obj("MobileControls", ui) };
        sw.gameobjectsForNotMobile = new[] { Obj("DesktopControls", ui, false) };
    });

    /// <summary>
    /// Builds one plane; type decides the weapon flags and goes to SetupPlaneStats.
    /// </summary>
    static GameObject Plane(string name, SetupPlaneStats.PlaneType type) => Engine.Prefab(name, g =>
    {
        var pv = g.Add<PhotonView>();
        var rigid = g.Add<Rigidbody>();
        rigid.isKinematic = true; rigid.useGravity = false;
        var pn = g.Add<PlaneNetwork>();
        var ui = Obj("PlaneUI", g, false);
        var (vh, rs, rank) = Parts(g, pv, "Plane", ui, 3);
        var pw = g.Add<PlaneWeapons>();
        var stats = g.Add<SetupPlaneStats>();
        var fs = g.Add<FlightSystem>();
        var wc = g.Add<WeaponController>();
        // The flight system and weapon controller start disabled.
        fs.enabled = wc.enabled = false;
        g.Add<PlaneDestroyer>().vh = vh;
        // The plane's view serializes only PlaneWeapons.
        pv.ObservedComponents = new List<Component> { pw };

        // PlaneController sits on its own child with its own PhotonView and starts disabled.
        var control = Obj("PlaneController", g);
        control.Add<PhotonView>();
        pn.planeController = control.Add<PlaneController>();
        pn.planeController.enabled = false;
        pn.myRigid = rigid; pn.flightSystem = fs; pn.weaponController = wc;
        pn.planeCamera = Obj("PlaneCamera", g, false);
        pn.planeCamera.Add<Camera>();
        // The exit point is 5 below the plane.
        pn.spawnPoint = At("PlaneExitPoint", g, 0, -5, 0);
        pn.runningSound = Add<AudioSource>("EngineAudio", g);
        pn.planeUI = ui; pn.vehicleHealth = vh; pn.rankImage = rank; pn.rs = rs;
        vh.planeNetwork = pn;
        // The propeller child, 3 ahead, gets a Wheel with rotateSpeed 720.
        Set(At("Propeller", g, 0, 0, 3).gameObject.Add<Wheel>(), "rotateSpeed", 720f);

        pw.pn = pn; pw.pv = pv; pw.rs = rs;
        // A fighter gets the machine gun but no bomb. A bomber gets the bomb, no machine gun and
        // isBigBomber. Any other type, such as FighterBomber, gets both.
        pw.hasMachineGun = type != SetupPlaneStats.PlaneType.bomber;
        pw.hasBombWeapon = type != SetupPlaneStats.PlaneType.fighter;
        pw.isBigBomber = type == SetupPlaneStats.PlaneType.bomber;
        pw.heatScreen = Obj("HeatScreen", ui, false);
        pw.heatFiller = Img("img_HeatFiller", pw.heatScreen);
        pw.icon_Fire = Img("img_FireIcon", pw.heatScreen);
        // Heat rises at 20, cools at 25 and caps at 100, in the units PlaneWeapons uses.
        pw.heatingSpeed = 20; pw.coolingSpeed = 25; pw.maxHeat = 100;
        pw.heatUpSFX = Clip("heatUp");
        pw.img_hitCrosshair = Off(Img("img_PlaneHitCrosshair", ui));
        pw.tw_hitCrosshair = pw.img_hitCrosshair.gameObject.Add<DOTweenAnimation>();
        var left = At("LeftFirePoint", g, -2, 1, 2);
        var right = At("RightFirePoint", g, 2, 1, 2);
        // The machine gun is built for every type, whatever hasMachineGun says. It fires from two
        // points 2 to each side and keeps a pool of four BulletFX objects, Bullet0 to Bullet3,
        // each at speed 300.
        pw.machineWeapon = new PlaneWeapons.Weapon
        {
            name = "MachineGun", weaponType = PlaneWeapons.WeaponType.MachineGun, fireRate = 0.1f,
            leftFirePoint = left, rightFirePoint = right,
            leftShootingFX = left.gameObject.Add<ParticleSystem>(), rightShootingFX = right.gameObject.Add<ParticleSystem>(),
            leftSource = Add<AudioSource>("LeftGunAudio", g), rightSource = Add<AudioSource>("RightGunAudio", g),
            shootSFXS = new List<AudioClip> { Clip("mg1"), Clip("mg2") },
            bullets = Enumerable.Range(0, 4).Select(i =>
            {
                var b = Add<BulletFX>("Bullet" + i, g, false);
                b.speed = 300; b.resetTimer = 0.5f;
                return b;
            }).ToList(),
        };
        // The bomb weapon is also built for every type, but a fighter gets a null bomb prefab
        // because its hasBombWeapon is false.
        pw.bombWeapon = new PlaneWeapons.Weapon
        {
            name = "Bomb", weaponType = PlaneWeapons.WeaponType.Bomb,
            bombSpawnPoint = At("BombSpawnPoint", g, 0, -2, 0), bomb = pw.hasBombWeapon ? bomb : null,
            img_bombardFillCD = Img("img_BombardFill", ui), bombSource = Add<AudioSource>("BombAudio", g),
            bombReleaseMetalSFXS = new List<AudioClip> { Clip("bombRelease1"), Clip("bombRelease2") },
        };

        stats.planeWeapons = pw; stats.flightSystem = fs; stats.planeHealth = vh; stats.photonView = pv; stats.planeType = type;
    });

    /// <summary>
    /// Scene places the turret at x = map, with the walls 30 and the fence 60 further along x, all
    /// at z -20; map is used directly as a coordinate. It needs Prefabs to have run first so
    /// turretBullet and vehicleExplosion are set.
    /// </summary>
    public static void Scene(int map, GameObject world, GameObject canvas)
    {
        var g = Obj("Turret");
        g.transform.position = new Vector3(map, 0, -20);
        var pv = g.Add<PhotonView>();
        // The view ids are fixed: 10 for the turret, 11 and 12 for its gun parts and 13 for the
        // wall manager. No other view in the scene may use them.
        pv.viewID = 10;
        var tn = g.Add<TurretNetwork>();
        // The turret UI goes under the given canvas, not under the turret.
        var ui = Obj("TurretUI", canvas, false);
        var (vh, rs, rank) = Parts(g, pv, "Turret", ui, 2);
        var tc = g.Add<TurretController>();
        tc.enabled = false;
        tc.rs = rs;

        // The hierarchy runs working turret, then horizontal part, then vertical part 2 up, then
        // fire point 3 ahead. Turning the horizontal part therefore carries the vertical part and
        // the fire point with it.
        var working = Obj("WorkingTurret", g);
        var horizontal = Obj("GunHorizontal", working);
        var vertical = At("GunVertical", horizontal, 0, 2, 0).gameObject;
        var fire = At("TurretFirePoint", vertical, 0, 0, 3);
        var cam = Obj("TurretCamera", g, false);
        cam.Add<Camera>();
        var follow = cam.Add<TurretCamera>();
        // The camera follows a target 2 up and 6 behind the vertical gun part, at speed 2.
        Set(follow, "cameraTarget", At("TurretCamTarget", vertical, 0, 2, -6));
        Set(follow, "speed", 2f);

        // The controller's fields are filled by member name through Set.
        Set(tc, "pv", pv);
        Set(tc, "gunVertical", vertical.transform);
        Set(tc, "gunHorizontal", horizontal.transform);
        Set(tc, "barrelTween", vertical.Add<DOTweenAnimation>());
        Set(tc, "cameraTween", cam.Add<DOTweenAnimation>());
        Set(tc, "img_TurretFillCD", Img("img_TurretFillCD", ui));
        Set(tc, "firePoint", fire);
        Set(tc, "shootFX", fire.gameObject.Add<ParticleSystem>());
        Set(tc, "shootSource", Add<AudioSource>("TurretShootAudio", g));
        Set(tc, "rotateSource", Add<AudioSource>("TurretRotateAudio", g));
        Set(tc, "fireClips", new List<AudioClip> { Clip("turretShot1"), Clip("turretShot2") });
        Set(tc, "turretBullet", turretBullet);
        tc.img_hitCrosshair = Off(Img("img_TurretHitCrosshair", ui));
        tc.tw_hitCrosshair = tc.img_hitCrosshair.gameObject.Add<DOTweenAnimation>();

        tn.turretCamera = cam;
        tn.spawnPoint = At("TurretExitPoint", g, 0, 0, -4);
        tn.turretUI = ui; tn.vehicleHealth = vh; tn.turretController = tc; tn.rankImage = rank; tn.rs = rs;
        tn.workingTurret = working;
        tn.destroyedTurret = Obj("DestroyedTurret", g, false);
        // This finds the hit box that Parts added as TurretHitBox. It must run after Parts, or
        // Find returns null and .gameObject throws NullReferenceException.
        tn.shelterTurret = g.transform.Find("TurretHitBox").gameObject;
        tn.destroyFX = Add<ParticleSystem>("TurretDestroyFX", g);
        tn.smokeFX = Add<ParticleSystem>("TurretSmokeFX", g);
        tn.pvHorizontal = horizontal.Add<PhotonView>();
        tn.pvHorizontal.viewID = 11;
        tn.pvVertical = vertical.Add<PhotonView>();
        tn.pvVertical.viewID = 12;
        vh.turretNetwork = tn;

        var walls = Obj("DestroyablesManager");
        walls.transform.position = new Vector3(map + 30, 0, -20);
        var dm = walls.Add<DestroyablesManager>();
        dm.pv = walls.Add<PhotonView>();
        dm.pv.viewID = 13;
        // Three walls, Wall0 to Wall2, are placed 3 apart along local z, and each id equals its
        // index in destroyableWalls.
        dm.destroyableWalls = Enumerable.Range(0, 3).Select(i =>
        {
            var w = Add<DestroyableWall>("Wall" + i, walls);
            w.tag = "DestroyableWall";
            w.transform.localPosition = new Vector3(0, 0, i * 3);
            w.dm = dm; w.id = i;
            w.boxCollider = w.gameObject.Add<BoxCollider>();
            w.boxCollider.radius = 1.5f;
            // Each wall has an optimized child and a motion child; the motion child carries the
            // animator and an audio source.
            w.optimizedWall = Obj("Wall" + i + "Optimized", w.gameObject);
            w.motionWall = Obj("Wall" + i + "Motion", w.gameObject, false);
            w.wallAnim = w.motionWall.Add<Animator>();
            w.motionWall.Add<AudioSource>();
            w.destroyClips = Clip("wallBreak");
            w.destroyParticle = Add<ParticleSystem>("Wall" + i + "Particles", w.gameObject);
            return w;
        }).ToList();

        var fence = Obj("Fence");
        fence.transform.position = new Vector3(map + 60, 0, -20);
        // Three fence parts are placed 2 apart along x on the Fragment layer, each with a
        // rigidbody, a box collider and RTC_Fragments.
        for (int i = 0; i < 3; i++)
        {
            var part = At("FencePart" + i, fence, i * 2, 0.5f, 0).gameObject;
            part.layer = LayerMask.NameToLayer("Fragment");
            part.Add<Rigidbody>();
            part.Add<BoxCollider>();
            part.Add<RTC_Fragments>();
        }
    }
}
