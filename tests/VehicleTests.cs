/*
 * Exercises the vehicle gameplay of a networked match end to end: deploying, entering and leaving
 * tanks, turrets and planes, their weapons, damage, repair, level-based stats, destroyable walls
 * and helper components. Each test starts a match, drives the local player "Robert" through
 * scripted clicks and keys, and simulates remote players by adding them to the test network and
 * running RPCs as them. Shared helpers spawn an enemy soldier once per test instance, seat that
 * soldier in vehicles and attribute damage to a lazily created enemy shooter. Timing is advanced
 * with Host.Wait or Host.Frame, and assertions read component state, the active camera and the
 * messages each remote player received.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameSettings;

public class VehicleTests : MatchTest
{
    /// <summary>
    /// Remote player created on first use by EnemySoldier; every later enemy spawn and RPC in the
    /// same test reuses it.
    /// </summary>
    PhotonPlayer enemy;
    /// <summary>
    /// Enemy soldier credited with damage from Hit; created on the first Hit and reused, so later
    /// assertions can compare against it.
    /// </summary>
    GameObject shooter;

    /// <summary>
    /// Any logged exception or PhotonView error fails the test. The log is filtered before base
    /// teardown runs, and the assertion comes last so a failure cannot skip the teardown.
    /// </summary>
    public override void Dispose()
    {
        var errors = Debug.lines.Where(l => l.StartsWith("Exception") || l.StartsWith("Error: PhotonView")).ToList();
        base.Dispose();
        Assert.Empty(errors);
    }

    static PhotonView View(GameObject g) => g.GetComponent<PhotonView>();
    /// <summary>
    /// Searches inactive children too and returns the first transform with the exact name; First
    /// throws if no child matches.
    /// </summary>
    static T Part<T>(GameObject g, string child) => g.GetComponentsInChildren<Transform>(true).First(t => t.name == child).GetComponent<T>();
    static GameObject Child(GameObject g, string child) => Part<Transform>(g, child).gameObject;
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Picks the newest live instance of a prefab, because clones carry the "(Clone)" suffix and
    /// Last returns the most recent match.
    /// </summary>
    static GameObject Clone(string name) => Engine.Live().Last(g => g.name == name + "(Clone)");
    /// <summary>
    /// Runs the named RPC on the object's PhotonView through the test network, with the arguments
    /// in order.
    /// </summary>
    static void From(PhotonPlayer p, GameObject g, string method, params object[] args) => PhotonNetwork.Execute(View(g), method, args);

    /// <summary>
    /// Sets the war supply to 2000 before the match starts so deployment costs can be checked
    /// against a known balance; the teams passed in add other players to the room.
    /// </summary>
    static Room Start(params PunTeams.Team[] others)
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 2000);
        return StartMatch(1, true, others);
    }

    /// <summary>
    /// Tab 1 deploys the current tank, tab 2 the current plane, and any other tab the soldier. A
    /// unit above 0 selects that entry first, while 0 keeps the current selection. The returned
    /// object is the newest clone of the selected vehicle, or "Robert".
    /// </summary>
    GameObject Deploy(int tab, int unit = 0)
    {
        Do("click World SelectTab " + tab);
        if (unit > 0) Do("click World SelectSoldier " + unit);
        Do("click World act_Deploy");
        return tab == 1 ? Clone(dm.currentTank.name) : tab == 2 ? Clone(dm.currentPlane.name) : Obj("Robert");
    }

    GameObject EnemySoldier(Vector3 at)
    {
        // The enemy is created once per test, on the red team, so its units are hostile to the
        // local blue player.
        if (enemy == null) { enemy = PhotonNetwork.AddRemotePlayer("Enemy"); enemy.SetTeam(PunTeams.Team.red); }
        var s = PhotonNetwork.Spawn("Soldiers/AxisAssault", at, Quaternion.identity, enemy);
        From(enemy, s, "SetTeamMesh", "Red Force", "Enemy");
        return s;
    }

    void Hit(GameObject vehicle, int damage)
    {
        // The shooter is placed 30 units along z from the vehicle the first time and reused for
        // later hits.
        shooter ??= EnemySoldier(vehicle.transform.position + new Vector3(0, 0, 30));
        From(enemy, vehicle, "TakeDamage", damage, View(shooter).viewID);
    }

    /// <summary>
    /// Seats an enemy soldier in a vehicle. The driver spawns 1000 units up, matching the height a
    /// seated driver is moved to (see DeployAVehicle). The path "Turret" reuses the scene turret
    /// instead of instantiating one.
    /// </summary>
    GameObject EnemyIn(string path, Vector3 at)
    {
        var driver = EnemySoldier(at + Vector3.up * 1000);
        var v = path == "Turret" ? Obj("Turret") : PhotonNetwork.InstantiateSceneObject(path, at, Quaternion.identity, 0, null);
        // Every child view, inactive ones included, moves to the enemy so the gun and turret parts
        // follow the hull's owner.
        foreach (var view in v.GetComponentsInChildren<PhotonView>(true)) view.TransferOwnership(enemy);
        // Only one of these stat setups runs, depending on whether the object is a tank or a
        // plane; a turret has neither component.
        v.GetComponent<SetupTankStats>()?.SetupMyTank();
        v.GetComponent<SetupPlaneStats>()?.SetupMyPlane();
        // The enter RPC is chosen by the vehicle type present, and the driver's view id is passed
        // so the vehicle can find its driver.
        From(enemy, v, v.GetComponent<TankNetwork>() ? "EnterTankRPC" : v.GetComponent<PlaneNetwork>() ? "EnterPlaneRPC" : "EnterTurretRPC", View(driver).viewID, 0);
        From(enemy, v, "SetHealthBar", "Red Force");
        return v;
    }

    [Fact]
    public void DeployAVehicle()
    {
        Start();
        var tank = Deploy(1);
        var soldier = Obj("Robert");
        Assert.Equal("Tanks/AlliedLightTank", View(tank).prefabPath);
        Assert.Equal(dm.deployAreas[1].tankSpawnPoints[0].position, tank.transform.position);
        var tn = tank.GetComponent<TankNetwork>();
        // Entering moves the soldier to at least 1000 units up, out of the playfield.
        Assert.True(tn.isUsing && View(tank).isMine && tn.tankUI.activeInHierarchy && soldier.transform.position.y >= 1000);
        Assert.Same(soldier.GetComponent<PlayerVehicleManager>(), tn.currentDriver);
        Assert.Equal(tank_light_health, (int)tn.vehicleHealth.health);
        Assert.Same(tn.tankCamera.transform, WorldManager.currentCamera);
        Assert.False(soldier.GetComponent<PlayerHealth>().myHealthUI.activeInHierarchy || Active("DeploymentScreen"));

        var plane = Deploy(2);
        Assert.Equal("Planes/AlliedFighter", View(plane).prefabPath);
        // Planes use spawn point index 1 of deploy area 1, while tanks use index 0.
        Assert.Equal(dm.deployAreas[1].planeSpawnPoints[1].position, plane.transform.position);
        var pn = plane.GetComponent<PlaneNetwork>();
        Assert.True(pn.isUsing && pn.planeController.enabled && pn.planeUI.activeInHierarchy);
        Assert.Equal(plane_fighter_movespeed, pn.flightSystem.Speed);
        Assert.Same(pn.planeCamera.transform, WorldManager.currentCamera);
        // Both deployments are charged: 2000 minus the light tank cost minus the fighter cost.
        Assert.Equal(2000 - tank_light_warsupply - plane_fighter_warsupply, EncryptedPlayerPrefs.GetInt("warSupply"));
    }

    /// <summary>
    /// Places the soldier 1 below and 3.5 behind the turret hit box so the enter check can detect
    /// the turret.
    /// </summary>
    static void FaceTurret(GameObject soldier) => soldier.transform.position = Child(Obj("Turret"), "TurretHitBox").transform.position + new Vector3(0, -1, -3.5f);

    static void EnterTurret(GameObject soldier)
    {
        FaceTurret(soldier);
        // The enter button only appears after about 3 seconds in range (see
        // EnterAndLeaveVehicles), so the click waits 3.1 seconds.
        Host.Wait(3.1f);
        Do("click Robert act_EnterVehicle");
    }

    [Fact]
    public void EnterAndLeaveVehicles()
    {
        Start();
        var soldier = Deploy(0);
        var pvm = soldier.GetComponent<PlayerVehicleManager>();
        var tank = PhotonNetwork.InstantiateSceneObject("Tanks/AlliedMediumTank", soldier.transform.position + new Vector3(0, 0, 4), Quaternion.identity, 0, null);
        var tn = tank.GetComponent<TankNetwork>();
        // The button stays hidden at 2.9 seconds and shows by 3.1, which bounds the range delay.
        Host.Wait(2.9f);
        Assert.False(Active("btn_EnterVehicle"));
        Host.Wait(0.2f);
        Assert.True(Active("btn_EnterVehicle"));
        Assert.Equal("tankIcon", pvm.vehicleEnterIcon.sprite.name);
        // Moving the tank 100 units away hides the button within one frame, and moving it back
        // restores it.
        tank.transform.position += new Vector3(0, 0, 100);
        Host.Frame();
        Assert.False(Active("btn_EnterVehicle"));
        tank.transform.position -= new Vector3(0, 0, 100);
        Host.Frame();
        Do("click Robert act_EnterVehicle");
        Assert.True(tn.currentDriver == pvm && tn.tankUI.activeSelf && tn.tankCamera.activeSelf);
        Assert.False(pvm.soldierUI.activeSelf || Active("Soldier Camera") || soldier.GetComponent<CoverShooter.CharacterMotor>().enabled);
        Assert.Equal("Blue Force", tn.vehicleHealth.vehicleTeam);
        // Clearing the rank sprite lets the test prove that leaving the vehicle reassigns "rank0".
        pvm.rankImage.sprite = null;
        Do("key H");
        Assert.False(tn.isUsing || tn.tankUI.activeSelf);
        // Leaving puts the soldier at the vehicle's spawn point and turns the soldier controls and
        // camera back on.
        Assert.Equal(tn.spawnPoint.position, soldier.transform.position);
        Assert.True(pvm.soldierUI.activeSelf && soldier.GetComponent<CoverShooter.CharacterMotor>().enabled);
        Assert.Equal("Soldier Camera", WorldManager.currentCamera.name);
        Assert.Equal("rank0", pvm.rankImage.sprite.name);

        var turret = Obj("Turret").GetComponent<TurretNetwork>();
        EnterTurret(soldier);
        Assert.Equal("turretIcon", pvm.vehicleEnterIcon.sprite.name);
        Assert.True(turret.currentDriver == pvm && Active("TurretUI"));
        Assert.Same(turret.turretCamera.transform, WorldManager.currentCamera);
    }

    [Fact]
    public void UsedTankOrDestroyedTurretCannotBeEntered()
    {
        Start();
        var soldier = Deploy(0);
        var pvm = soldier.GetComponent<PlayerVehicleManager>();
        // This tank already has an enemy driver, so entering must be refused.
        var tank = EnemyIn("Tanks/AxisLightTank", soldier.transform.position + new Vector3(0, 0, 4));
        Host.Wait(3.1f);
        Do("click Robert act_EnterVehicle");
        // One restart of the enter tween is the only feedback for the refusal; the driver stays
        // unchanged and the soldier UI stays on.
        Assert.Equal(1, pvm.tweenEnterVehicles[0].restartCount);
        Assert.NotSame(pvm, tank.GetComponent<TankNetwork>().currentDriver);
        Assert.True(pvm.soldierUI.activeSelf);
        // Once the turret is destroyed, standing in front of it no longer shows the enter button.
        View(Obj("Turret")).RPC("TurretDestroyed", PhotonTargets.All);
        FaceTurret(soldier);
        Host.Frame();
        Assert.False(Active("btn_EnterVehicle"));
    }

    [Fact]
    public void VehicleSpawnOnlyForListedPathsAndSeatsOnlyItsOwner()
    {
        Start();
        var driver = EnemySoldier(new Vector3(0, 1000, 0));
        // Counting views before the RPC shows that a non-vehicle path such as a soldier prefab
        // spawns nothing.
        int views = All<PhotonView>().Length;
        From(enemy, Obj("World"), "SpawnVehicle", "Soldiers/AxisHeavy", Vector3.zero, Quaternion.identity, View(driver).viewID, enemy.ID);
        Assert.Equal(views, All<PhotonView>().Length);
        From(enemy, Obj("World"), "SpawnVehicle", "Tanks/AxisHeavyTank", Vector3.zero, Quaternion.identity, View(driver).viewID, enemy.ID);
        var tank = Clone("AxisHeavyTank");
        // The spawned tank is a scene object, not yet in use. The owner receives HelpForEnter with
        // the tank's view id and its own player ID as the third argument, so seating happens on
        // that owner's side.
        Assert.True(View(tank).isSceneView);
        Assert.False(tank.GetComponent<TankNetwork>().isUsing);
        Assert.Contains(enemy.received, m => m.method == "HelpForEnter" && (int)m.args[0] == View(tank).viewID && (int)m.args[2] == enemy.ID);
        // The deployment screen stays open because the local player was not seated.
        Assert.True(Active("DeploymentScreen"));
    }

    [Fact]
    public void Tank()
    {
        Start();
        var tank = Deploy(1);
        var tn = tank.GetComponent<TankNetwork>();
        // Both the hull view and the main-gun view belong to the local player while driving.
        Assert.All(new[] { View(tank), tn.mainGunPhotonView }, v => Assert.Equal(PhotonNetwork.player.ID, v.ownerId));
        Assert.True(tn.conquestSoldier.enabled && tn.tankController.enabled && tn.checkSoldierDestroyer.activeSelf && !tn.rigidTank.isKinematic);
        Assert.Equal("Blue Force", tn.conquestSoldier.teamName);
        Assert.Equal("rank0", tn.rankImage.sprite.name);

        var victim = EnemySoldier(tank.transform.position);
        var body = Part<Collider>(victim, "BodyHitBox");
        // The same trigger does not kill at first but does once the engine audio volume is raised
        // to 0.8, so the run-over check depends on the engine sound level.
        tn.checkSoldierDestroyer.SendMessage("OnTriggerEnter", body);
        Assert.False(victim.GetComponent<PlayerHealth>().isDead);
        tn.tankController.engineRunningAudio.volume = 0.8f;
        tn.checkSoldierDestroyer.SendMessage("OnTriggerEnter", body);
        Assert.True(victim.GetComponent<PlayerHealth>().isDead);

        // A player joining mid-match receives a replay of EnterTankRPC naming Robert, and after
        // 0.2 seconds a serialized update whose first value is the 0.8 engine volume.
        var late = PhotonNetwork.AddRemotePlayer("Late");
        Assert.Contains(late.received, m => m.method == "EnterTankRPC" && (int)m.args[0] == View(Obj("Robert")).viewID);
        Host.Wait(0.2f);
        Assert.Equal(0.8f, (float)late.received.Last(m => m.method == "OnPhotonSerializeView" && m.viewID == View(tank).viewID).args[0]);
        var wall = Obj("Wall0").transform.position;
        var other = EnemyIn("Tanks/AxisHeavyTank", wall + new Vector3(4, 0, 0));
        // Feeds a serialized update to the enemy tank. Its first value becomes the running sound
        // volume and its third the x offset of the track trail texture.
        PhotonStreaming.Read(View(other), 0.6f, 1.2f, 0.25f, 0.5f);
        Assert.Equal(0.6f, other.GetComponent<TankNetwork>().runningSound.volume);
        Assert.Equal(0.25f, other.GetComponent<TankNetwork>().trailR.material.mainTextureOffset.x);

        var gun = tn.gunController;
        // Fires a shell by hand at a wall with the enemy tank 4 units to the side. The impact
        // damages that tank by the light tank's damage and destroys exactly one wall.
        var shell = Object.Instantiate(gun.bullet, gun.barrelOut.position, gun.barrelOut.rotation);
        shell.GetComponent<RTC_Projectile>().SetBullet(true, View(tank).viewID, gun, gun.damage);
        Host.Frame();
        shell.transform.position = wall + new Vector3(0, 0, 1.5f);
        shell.SendMessage("OnCollisionEnter", new Collision(Scene.Get<Collider>("Wall0")));
        Host.Frame();
        Assert.Equal(tank_heavy_health - tank_light_damage, (int)other.GetComponent<VehicleHealth>().currentHealth);
        Assert.Equal(1, All<DestroyableWall>().Count(w => w.isDestroyed));
        // The hit is counted once, the hit crosshair is shown, an explosion is spawned and the
        // shell object is destroyed.
        Assert.True(gun.hitCount == 1 && gun.hitCrosshairShown && Clone("TankShellExplosion") && !shell);

        Do("key H");
        Assert.False(tn.isUsing || tn.conquestSoldier.enabled || tn.tankController.enabled);
        // Leaving returns both views to scene ownership and silences the running sound.
        Assert.True(View(tank).isSceneView && tn.mainGunPhotonView.isSceneView && tn.runningSound.volume == 0);
        Assert.Equal(tn.spawnPoint.position, Obj("Robert").transform.position);
    }

    [Fact]
    public void Turret()
    {
        // The sensitivity is set before Start so the gun angles asserted below are computed under
        // a fixed setting.
        EncryptedPlayerPrefs.SetInt("turretSensivity", 0);
        Start();
        var soldier = Deploy(0);
        var turret = Obj("Turret");
        var tn = turret.GetComponent<TurretNetwork>();
        EnterTurret(soldier);
        Assert.True(tn.turretController.enabled);
        Assert.All(new[] { View(turret), tn.pvHorizontal, tn.pvVertical }, v => Assert.True(v.isMine && !v.isSceneView));
        Assert.Equal(turret_health.ToString(), Scene.Text("txt_TurretHealth"));

        // The axes are held for 0.2 seconds and then zeroed, so the asserted angles reflect only
        // that interval.
        Input.SetAxis("Mouse Y", 200);
        Input.SetAxis("Mouse X", 1);
        Host.Wait(0.2f);
        Input.SetAxis("Mouse Y", 0);
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(55f, Child(turret, "GunVertical").transform.localEulerAngles.x, 2);
        Assert.Equal(40 * 0.5f * 0.2f, Child(turret, "GunHorizontal").transform.localEulerAngles.z, 2);

        // Two quick clicks produce one bullet, so the fire rate blocks the second shot.
        Do("click Turret act_FireTurret");
        Do("click Turret act_FireTurret");
        var bullet = Assert.Single(All<TurretBullet>());
        var target = EnemyIn("Tanks/AxisLightTank", turret.transform.position + new Vector3(0, 0, 30));
        bullet.transform.position = target.transform.position;
        bullet.SendMessage("OnCollisionEnter", new Collision(Part<Collider>(target, "TankHitBox")));
        Assert.Equal(tank_light_health - turret_damage, (int)target.GetComponent<VehicleHealth>().currentHealth);
        Assert.True(Scene.Get<Image>("img_TurretHitCrosshair").enabled && Clone("TurretBulletExplosion"));
        // After a 1 second wait a new shot is allowed. Single still holds because the first bullet
        // was consumed by its hit.
        Host.Wait(1f);
        Do("click Turret act_FireTurret");
        Assert.Single(All<TurretBullet>());

        // TurretDestroyed retags the shelter and swaps in the destroyed model with effects;
        // FixTurret reverses the tag and models.
        View(turret).RPC("TurretDestroyed", PhotonTargets.All);
        Assert.True(tn.shelterTurret.tag == "DestroyedTurret" && tn.destroyedTurret.activeSelf && !tn.workingTurret.activeSelf && tn.destroyFX.isPlaying && tn.smokeFX.isPlaying);
        View(turret).RPC("FixTurret", PhotonTargets.All);
        Assert.True(tn.shelterTurret.tag == "Turret" && tn.workingTurret.activeSelf && !tn.destroyedTurret.activeSelf);

        Do("key H");
        Assert.False(tn.isUsing || tn.turretController.enabled);
        // Leaving returns the turret's hull view and both rotation views to scene ownership.
        Assert.All(new[] { View(turret), tn.pvHorizontal, tn.pvVertical }, v => Assert.True(v.isSceneView));
        Assert.Equal(tn.spawnPoint.position, soldier.transform.position);
    }

    /// <summary>
    /// Click command prefix for the fighter-bomber clone, deployed as unit 1 of the plane tab.
    /// </summary>
    const string Bomber = "click AlliedFighterBomber(Clone) ";

    [Fact]
    public void Plane()
    {
        Start();
        var plane = Deploy(2, 1);
        var pw = plane.GetComponent<PlaneWeapons>();
        var mg = pw.machineWeapon;
        var target = EnemyIn("Tanks/AxisHeavyTank", plane.transform.position + new Vector3(0, -1, 20));
        var health = target.GetComponent<VehicleHealth>();
        Do(Bomber + "act_FireDown");
        Host.Wait(0.5f);
        Do(Bomber + "act_FireUP");
        // Takes an active pooled bullet and checks that it moves forward in z over one frame.
        var bullet = mg.bullets.First(b => b.gameObject.activeSelf).transform;
        var z = bullet.position.z;
        Host.Frame();
        Assert.True(bullet.position.z > z);
        int left = mg.leftShootingFX.playCount, right = mg.rightShootingFX.playCount;
        // The two guns alternate with the left firing first, so left leads right by at most one
        // shot.
        Assert.True(left > 1 && left - right <= 1 && right <= left);
        // Every muzzle shot counts as one hit on the tank 20 units ahead; for example, 3 left and
        // 2 right shots take off 5 times the machine gun damage.
        Assert.Equal(tank_heavy_health - (left + right) * pw.mg_damage, (int)health.currentHealth);
        Assert.True(pw.img_hitCrosshair.enabled && pw.heatScreen.activeSelf && pw.currentHeat > 0);
        Host.Wait(0.6f);
        // 0.6 seconds after firing stops, every pooled bullet is deactivated again.
        Assert.All(mg.bullets, b => Assert.False(b.gameObject.activeSelf));

        Host.Wait(plane_fighterbomber_bomb_cooldown);
        Do(Bomber + "act_Bombardment");
        // A second bombing click right after the first drops nothing, so exactly one bomb exists.
        Do(Bomber + "act_Bombardment");
        var bomb = Assert.Single(All<PlaneBomb>());
        var wall = Scene.Get<DestroyableWall>("Wall0");
        // The target is moved 4 units from the wall so the bomb's impact on the wall reaches it.
        target.transform.position = wall.transform.position + new Vector3(4, 0, 0);
        int before = health.currentHealth;
        bomb.transform.position = wall.transform.position - new Vector3(0, 0, 2);
        bomb.SendMessage("OnCollisionEnter", new Collision(wall.boxCollider));
        Assert.Equal(before - pw.bomb_damage, (int)health.currentHealth);
        Assert.True(wall.isDestroyed && pw.img_hitCrosshair.enabled && Clone("PlaneBombExplosion"));

        // The driver and exit point are read before bailing out because the plane is destroyed.
        var driver = pw.pn.currentDriver;
        var exit = pw.pn.spawnPoint.position;
        Do("key F");
        Host.Wait(0.2f);
        // Pressing F destroys the plane with an explosion and drops the driver at the plane's
        // spawn point with an open parachute.
        Assert.True(!plane && Clone("VehicleExplosion") && driver.GetComponent<ParachuteManager>().parachute.activeSelf);
        Assert.Equal(exit, driver.transform.position);
        Assert.Equal("Soldier Camera", WorldManager.currentCamera.name);
    }

    [Fact]
    public void PlaneGunsOverheatAndTheBomberDropsFive()
    {
        // Shortening the bomber cooldown to 1 second lets the 1.1 second wait below cover it.
        plane_bomber_bomb_cooldown = 1;
        Start();
        var pw = Deploy(2).GetComponent<PlaneWeapons>();
        Do("click AlliedFighter(Clone) act_FireDown");
        // Holding fire for 5.1 seconds overheats the guns; for the next second no shot is fired
        // and the overheat sound has played.
        Host.Wait(5.1f);
        Assert.True(pw.isBurning);
        Assert.Contains(pw.heatUpSFX, pw.machineWeapon.leftSource.played);
        int shots = pw.machineWeapon.leftShootingFX.playCount;
        Host.Wait(1f);
        Assert.Equal(shots, pw.machineWeapon.leftShootingFX.playCount);
        Do("click AlliedFighter(Clone) act_FireUP");
        // 3.1 seconds after release the guns have cooled, the heat screen is hidden and the gun
        // volume is 0.5.
        Host.Wait(3.1f);
        Assert.False(pw.isBurning || pw.heatScreen.activeSelf);
        Assert.Equal(0.5f, pw.machineWeapon.leftSource.volume);

        Deploy(2, 2);
        Host.Wait(1.1f);
        // One bomber release drops five local bombs, each playing the bomb sound.
        Do("key Mouse0");
        Host.Wait(0.5f);
        Assert.Equal(5, All<PlaneBomb>().Count(b => b.isMine));
        Assert.Equal(5, Clone("AlliedBomber").transform.Find("BombAudio").GetComponent<AudioSource>().played.Count);
    }

    [Fact]
    public void PlaneCrashKillsTheDriver()
    {
        Start();
        var plane = Deploy(2);
        var driver = plane.GetComponent<PlaneNetwork>().currentDriver.GetComponent<PlayerHealth>();
        var flak = new GameObject("Flak").AddComponent<SphereCollider>();
        flak.tag = "BigBullet";
        // A collider tagged "BigBullet" does not kill the driver, but hitting a wall does, counts
        // a death and switches to the death camera. The plane is removed one frame later.
        plane.SendMessage("OnCollisionEnter", new Collision(flak));
        Assert.False(driver.isDead);
        plane.SendMessage("OnCollisionEnter", new Collision(Scene.Get<Collider>("Wall0")));
        Assert.True(driver.isDead);
        Assert.Equal(1, PhotonNetwork.player.GetScore("deaths"));
        Assert.Equal("DeathCamera", WorldManager.currentCamera.name);
        Host.Frame();
        Assert.True(!plane && Clone("VehicleExplosion"));
    }

    [Fact]
    public void VehiclesLeftWithoutADriverAreResetOrRemoved()
    {
        Start();
        var tank = EnemyIn("Tanks/AxisLightTank", new Vector3(0, 0, 100)).GetComponent<TankNetwork>();
        var turret = EnemyIn("Turret", default).GetComponent<TurretNetwork>();
        var plane = EnemyIn("Planes/AxisBomber", new Vector3(0, 80, 100));
        Host.Wait(1f);
        // Removing every soldier leaves all three vehicles without drivers.
        foreach (var s in All<PlayerVehicleManager>()) PhotonNetwork.Destroy(s.gameObject);
        Host.Wait(1.9f);
        // Nothing changes 1.9 seconds after the drivers are removed. By 2.3 seconds the tank and
        // turret are released back to scene views with their health labels hidden, and the plane
        // is destroyed with an explosion.
        Assert.True(tank.isUsing && turret.isUsing && plane);
        Host.Wait(0.4f);
        Assert.False(tank.isUsing || tank.vehicleHealth.worldHealthUI.activeSelf);
        Assert.True(View(tank.gameObject).isSceneView && tank.mainGunPhotonView.isSceneView);
        Assert.False(turret.isUsing || turret.vehicleHealth.worldHealthUI.activeSelf);
        Assert.True(turret.pvHorizontal.isSceneView && turret.pvVertical.isSceneView);
        Assert.True(!plane && Clone("VehicleExplosion"));
    }

    [Fact]
    public void VehicleHealth()
    {
        Start();
        var soldier = Deploy(0);
        var tank = EnemyIn("Tanks/AxisMediumTank", soldier.transform.position + new Vector3(0, 0, 20));
        var vh = tank.GetComponent<VehicleHealth>();
        var box = Part<VehicleHitBox>(tank, "TankHitBox");
        Assert.True(vh.worldHealthUI.activeSelf && vh.txt_PlayerName.text == "Enemy" && vh.txt_PlayerName.color == Color.red);
        // TakeDamage returns true when the hit is accepted. A 300 hit leaves 200, which implies
        // 500 starting health, and the hit is forwarded to the owning enemy.
        Assert.True(box.TakeDamage(300, View(soldier).viewID));
        Assert.Equal(200, (int)vh.currentHealth);
        Assert.Equal(0.4f, vh.othersHealthBar.localScale.x, 3);
        Assert.True(vh.damagedParticles[0].isPlaying);
        // The shooter sees a vehicle hit reward message.
        Assert.Equal("VEHICLE HIT +100", Scene.Text("txt_vehicleHit"));
        Assert.Contains(enemy.received, m => m.method == "TakeDamage" && (int)m.args[0] == 300);
        // Another 200 and 300 bring the tank below zero, credit one kill and one blue point, and
        // show a tank kill icon and a notice naming both players.
        box.TakeDamage(200, View(soldier).viewID);
        box.TakeDamage(300, View(soldier).viewID);
        Assert.Equal(1, PhotonNetwork.player.GetScore("kills"));
        Assert.Equal(1, (int)sm.bluePoint);
        Assert.Equal("tank", Obj("cont_killIcons").transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Contains(Obj("NotifyScreen").GetComponentsInChildren<KillNotify>(), n => n.txt_killerName.text.Contains("Robert") && n.txt_killedName.text.Contains("Enemy"));
        Assert.NotNull(Clone("VehicleExplosion"));
    }

    [Fact]
    public void MyTankWarnsWhenHurtAndItsLossKillsMe()
    {
        Start();
        var tank = Deploy(1);
        var vh = tank.GetComponent<VehicleHealth>();
        // A 140 hit leaves 110, which implies 250 light-tank health. The vignette stays black
        // until a further 60 brings health to 50, which turns it red and the health bar to the
        // low-health colour.
        Hit(tank, 140);
        Assert.True(vh.damagedParticles[0].isPlaying && vh.img_direction.enabled);
        Assert.Equal("110", vh.txt_Health.text);
        Assert.Equal(Color.black, WorldManager.img_vignette.color);
        Hit(tank, 60);
        Assert.Equal(Color.red, WorldManager.img_vignette.color);
        Assert.Equal(vh.lowHealthColor, vh.myHealthBar.GetComponent<Image>().color);
        // A late joiner receives the team of the health bar and the current health of 50 within
        // 1.1 seconds.
        var late = PhotonNetwork.AddRemotePlayer("Late");
        Host.Wait(1.1f);
        Assert.Contains(late.received, m => m.method == "SetHealthBar" && (string)m.args[0] == "Blue Force");
        Assert.Contains(late.received, m => m.method == "SyncHealth" && (int)m.args[0] == 50);

        var driver = Obj("Robert").GetComponent<PlayerHealth>();
        // A final 60 destroys the tank, killing the driver with a death but no kill. The death
        // camera follows the shooter, and the tank object is removed next frame.
        Hit(tank, 60);
        Assert.True(driver.isDead && PhotonNetwork.player.GetScore("deaths") == 1 && PhotonNetwork.player.GetScore("kills") == 0);
        Assert.Same(shooter.transform, driver.deathCam.target);
        Assert.Equal("DeathCamera", WorldManager.currentCamera.name);
        Host.Frame();
        Assert.False(tank);
    }

    [Fact]
    public void VehicleDamageRefusedFromFriendsAndWhileUndriven()
    {
        // A red teammate in the room is the other player that must not receive a TakeDamage
        // message.
        var room = Start(PunTeams.Team.red);
        var mine = Deploy(1);
        // Damage to a friendly vehicle is refused and leaves health unchanged.
        Assert.False(Part<VehicleHitBox>(mine, "TankHitBox").TakeDamage(100, 1));
        Assert.Equal(tank_light_health, (int)mine.GetComponent<VehicleHealth>().currentHealth);
        Assert.DoesNotContain(room.players[0].received, m => m.method == "TakeDamage");
        // An enemy tank without a driver also refuses damage, even after its stats are set up.
        var idle = PhotonNetwork.InstantiateSceneObject("Tanks/AxisLightTank", new Vector3(0, 0, 100), Quaternion.identity, 0, null);
        idle.GetComponent<SetupTankStats>().SetupMyTank();
        Assert.False(Part<VehicleHitBox>(idle, "TankHitBox").TakeDamage(100, 1));
        Assert.Equal(tank_light_health, (int)idle.GetComponent<VehicleHealth>().currentHealth);
    }

    [Fact]
    public void Repair()
    {
        var room = Start(PunTeams.Team.red);
        var vh = Deploy(1).GetComponent<VehicleHealth>();
        Hit(vh.gameObject, 100);
        Do("key Y");
        Assert.True(vh.GetComponent<TankNetwork>().rs.isRepairing);
        // One repair cycle of 4.3 seconds adds 25, so 250 minus 100 plus 25 gives the 175 synced
        // to the other player. It plays "repairing" 8 times and then "repaired".
        Host.Wait(4.3f);
        Assert.Equal(tank_light_health - 100 + 25, (int)vh.currentHealth);
        Assert.Contains(room.players[0].received, m => m.method == "SyncHealth" && (int)m.args[0] == 175);
        var played = Obj("WorldAudio3").GetComponent<AudioSource>().played.Select(c => c.name).ToList();
        Assert.Equal(8, played.Count(n => n == "repairing"));
        Assert.Equal("repaired", played.Last());
    }

    [Fact]
    public void RepairAtMostEvery4SecondsUpToFullAndHoldsTheDriver()
    {
        Start();
        var tank = Deploy(1);
        var vh = tank.GetComponent<VehicleHealth>();
        Hit(tank, 10);
        Do("click TankUI act_Repair");
        Host.Wait(1f);
        // A second repair request one second in is ignored, and H cannot release the driver while
        // repairing.
        Do("click TankUI act_Repair");
        Do("key H");
        Assert.True(tank.GetComponent<TankNetwork>().isUsing);
        Host.Wait(4.5f);
        // 10 damage is healed back to full, capped at maximum health, with a single "repaired"
        // sound.
        Assert.Equal(tank_light_health, (int)vh.currentHealth);
        Assert.Single(Obj("WorldAudio3").GetComponent<AudioSource>().played, c => c.name == "repaired");
    }

    [Fact]
    public void VehicleStatsByLevel()
    {
        EncryptedPlayerPrefs.SetInt("heavyTankLevel", 6);
        EncryptedPlayerPrefs.SetInt("fighterBomberLevel", 3);
        var room = Start(PunTeams.Team.red);
        // Level 6 adds its bonuses to the heavy tank's base stats, shortens the reload and enables
        // both the level 4 and level 6 props.
        var tank = Deploy(1, 2).GetComponent<SetupTankStats>();
        Assert.Equal(6, tank.currentLevel);
        Assert.Equal(tank_heavy_damage + 30, tank.tankGunController.damage);
        Assert.Equal(tank_heavy_speed + 7.2f, tank.tankController.maxSpeed, 3);
        Assert.Equal(tank_heavy_torque + 1200, tank.tankController.engineTorque);
        Assert.Equal(tank_heavy_health + 120, (int)tank.tankHealth.currentHealth);
        Assert.Equal(tank_heavy_fireRate - 1.2f, tank.tankGunController.reloadTime, 3);
        Assert.True(Child(tank.gameObject, "Level4Prop").activeSelf && Child(tank.gameObject, "Level6Prop").activeSelf);
        Assert.Contains(room.players[0].received, m => m.method == "SetupTank" && (int)m.args[0] == 6);

        var plane = Deploy(2, 1).GetComponent<SetupPlaneStats>();
        var pw = plane.planeWeapons;
        // Integer division: the plane's machine gun damage is half of base plus 9, rounded down.
        Assert.Equal((plane_mg_damage + 9) / 2, pw.mg_damage);
        Assert.Equal(plane_bomb_damage + 30, pw.bomb_damage);
        Assert.Equal(plane_fighterbomber_bomb_cooldown - 0.6f, pw.bombWeapon.fireRate, 3);
        Assert.Equal(plane_fighterbomber_health + 60, (int)plane.planeHealth.health);
        Assert.Equal(plane_fighterbomber_movespeed + 9, plane.flightSystem.SpeedMax);
        Assert.Equal(plane_fighterbomber_rotateSpeed + 6, plane.flightSystem.RotationSpeed);

        // A late joiner gets SetupTank with the gun damage and SyncHealth for the tank. SetupPlane
        // carries the unhalved machine gun value, since its second argument halved equals
        // mg_damage.
        var late = PhotonNetwork.AddRemotePlayer("Late").received;
        int id = View(tank.gameObject).viewID;
        Assert.Contains(late, m => m.method == "SetupTank" && m.viewID == id && (int)m.args[1] == tank.tankGunController.damage);
        Assert.Contains(late, m => m.method == "SyncHealth" && m.viewID == id);
        Assert.Contains(late, m => m.method == "SetupPlane" && m.viewID == View(plane.gameObject).viewID && (int)m.args[1] / 2 == pw.mg_damage && (int)m.args[2] == pw.bomb_damage);
    }

    [Fact]
    public void BreakableWalls()
    {
        var room = Start(PunTeams.Team.red);
        var wall = Scene.Get<DestroyableWall>("Wall1");
        // Destroying a wall untags it, swaps to the moving model, disables its collider and sends
        // DamageToWall with index 1 to the other players.
        wall.TakeDamage();
        Assert.True(wall.isDestroyed && wall.tag == "Untagged" && wall.motionWall.activeSelf && !wall.optimizedWall.activeSelf && !wall.boxCollider.enabled && wall.destroyParticle.isPlaying);
        Assert.Contains("explosion", wall.wallAnim.triggers);
        Assert.Single(wall.wallAnim.GetComponent<AudioSource>().played);
        Assert.Contains(room.players[0].received, m => m.method == "DamageToWall" && (int)m.args[0] == 1);
        // The destroyed wall is still active at 2.9 seconds and deactivated by 3.1.
        Host.Wait(2.9f);
        Assert.True(wall.gameObject.activeSelf);
        Host.Wait(0.2f);
        Assert.False(wall.gameObject.activeSelf);

        var late = PhotonNetwork.AddRemotePlayer("Late");
        // The wall sync sent to a late joiner marks destroyed walls true, by index.
        Assert.Equal(new[] { false, true, false }, (bool[])late.received.Single(m => m.method == "SyncHealths").args[0]);
        var first = Scene.Get<DestroyableWall>("Wall0");
        // A master sync marks Wall0 destroyed and hides it at once without playing its particles.
        From(room.master, Obj("DestroyablesManager"), "SyncHealths", new[] { true, true, false });
        Assert.True(first.isDestroyed && !first.gameObject.activeSelf && !first.destroyParticle.isPlaying);
    }

    [Fact]
    public void FollowersAndSpinners()
    {
        Start();
        var label = EnemyIn("Tanks/AxisLightTank", new Vector3(0, 0, 100)).GetComponent<VehicleHealth>().worldHealthUI.transform;
        var propeller = EnemyIn("Planes/AxisFighter", new Vector3(0, 80, 100)).transform.Find("Propeller");
        Host.Frame();
        // The health label faces along identity rotation before any soldier camera exists.
        Assert.Equal(Quaternion.identity, label.rotation);
        var spin = propeller.localRotation;
        Host.Wait(0.1f);
        // The propeller turns 72 degrees in 0.1 seconds, that is 720 degrees per second.
        Assert.Equal(72f, Quaternion.Angle(spin, propeller.localRotation), 1);

        var soldier = Deploy(0);
        Host.Frame();
        // Once a soldier is deployed the label turns to face the soldier camera, and after
        // entering the turret it faces the turret camera.
        Assert.True(Vector3.Angle(Obj("Soldier Camera").transform.position - label.position, label.forward) < 0.1f);
        EnterTurret(soldier);
        var cam = Obj("TurretCamera").transform;
        Host.Wait(3f);
        // The turret camera reaches its target point within 3 seconds.
        Assert.True(Vector3.Distance(cam.position, Child(Obj("Turret"), "TurretCamTarget").transform.position) < 0.1f);
        Assert.True(Vector3.Angle(cam.position - label.position, label.forward) < 0.1f);
    }

    [Fact]
    public void TankKitHelpers()
    {
        // The platform is faked as Android to check the mobile controls and restored in finally so
        // later tests see the real platform.
        var platform = Application.platform;
        Application.platform = RuntimePlatform.Android;
        try
        {
            Start();
            Deploy(1);
            Assert.True(Active("MobileControls"));
            Assert.False(Active("DesktopControls"));
        }
        finally { Application.platform = platform; }
        var tank = Clone("AlliedLightTank");
        Assert.Equal(tank.GetComponent<RTC_SetCom>().COM, tank.GetComponent<Rigidbody>().centerOfMass);

        // The horn, created with a 1 second clip and all three flags true, plays in 3D and is gone
        // after 1.05 seconds, while the quiet source stays silent and 2D.
        var horn = RTC_CreateAudioSource.NewAudioSource(tank, "Horn", 1, 50, 0.7f, new AudioClip { length = 1 }, false, true, true);
        var quiet = RTC_CreateAudioSource.NewAudioSource(tank, "Quiet", 0, 0, 0.7f, null, false, false, false);
        Assert.All(new[] { horn, quiet }, a => Assert.Same(tank.transform.Find("All Audio Sources"), a.transform.parent));
        Assert.True(horn.isPlaying && horn.spatialBlend == 1 && !quiet.isPlaying && quiet.spatialBlend == 0);
        Host.Wait(1.05f);
        Assert.True(!horn && quiet);

        var model = new GameObject("WheelModel");
        model.transform.SetParent(tank.transform, false);
        model.transform.localPosition = new Vector3(0, 0, 4);
        model.transform.localScale = new Vector3(0.3f, 1.2f, 1.2f);
        model.AddComponent<MeshRenderer>();
        var trail = new GameObject("Trail", typeof(TrailRenderer));
        trail.transform.SetParent(tank.transform, false);
        trail.transform.localPosition = new Vector3(0, 0, 100);
        // The rotation is reset so the local offsets used here line up with the world axes of the
        // expected bounds center.
        tank.transform.rotation = Quaternion.identity;
        // The collider is parented under "Wheel Colliders" with the model's name, and a null model
        // yields null.
        var wc = RTC_CreateWheelCollider.CreateWheelCollider(tank, model.transform);
        Assert.Same(tank.transform.Find("Wheel Colliders/WheelModel"), wc.transform);
        Assert.True(wc.radius == 0.6f && wc.GetComponent<RTC_WheelCollider>());
        Assert.Null(RTC_CreateWheelCollider.CreateWheelCollider(tank, null));
        Assert.NotEqual(Vector3.zero, tank.transform.position);
        Assert.Equal(tank.transform.position + new Vector3(0, 0, 2.05f), RTC_GetBounds.GetBoundsCenter(tank.transform));

        var parts = Enumerable.Range(0, 3).Select(i => Scene.Get<Rigidbody>("FencePart" + i)).ToArray();
        Assert.All(parts, p => Assert.True(p.isKinematic));
        // A fence part stays kinematic when hit by another part at 3 or by the tank at 1, and
        // breaks loose when the tank hits at 3.
        parts[0].SendMessage("OnCollisionEnter", new Collision(parts[1].GetComponent<Collider>(), new Vector3(0, 0, 3)));
        parts[0].SendMessage("OnCollisionEnter", new Collision(Part<Collider>(tank, "TankHitBox"), new Vector3(0, 0, 1)));
        Assert.True(parts[0].isKinematic);
        parts[0].SendMessage("OnCollisionEnter", new Collision(Part<Collider>(tank, "TankHitBox"), new Vector3(0, 0, 3)));
        Assert.False(parts[0].isKinematic);
        // A falling crate next to part 1 frees only that part; part 2 stays kinematic.
        var crate = new GameObject("Crate", typeof(Rigidbody), typeof(SphereCollider));
        crate.transform.position = parts[1].transform.position - new Vector3(0, 0, 3);
        Host.Frame();
        Assert.True(!parts[1].isKinematic && parts[2].isKinematic);

        // The prefab's pistol state is changed first to show that a spawned remote soldier still
        // starts with the pistol hidden and holstered.
        var prefab = Match.soldiers["AxisAssault"];
        Child(prefab, "Pistol").SetActive(true);
        Child(prefab, "Pistol_Holster").SetActive(false);
        var remote = EnemySoldier(Vector3.zero);
        Assert.False(Child(remote, "Pistol").activeSelf);
        Assert.True(Child(remote, "Pistol_Holster").activeSelf);
    }
}
