/*
 * Tests in-match soldier behaviour on a started match through a fake Photon network. Deploy puts
 * the local soldier "Robert" into the world. Remote spawns soldiers owned by one remote player and
 * assigns their team through the SetTeamMesh RPC. Throw chains match start, deploy and an
 * inventory action, and returns the thrown clone. Damage goes either through TakeDamage RPCs or
 * directly through hit boxes. Late-joiner checks add a remote player and inspect the messages it
 * was sent.
 */
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoldierTests : MatchTest
{
    /// <summary>
    /// The remote owner shared by every soldier Remote spawns within a test. It is created by the
    /// first Remote call.
    /// </summary>
    PhotonPlayer enemy;

    /// <summary>
    /// The index picks the soldier class: 1 carries medipacks and mines, 2 ammopacks and 3 a sniper
    /// rifle. The spawned object is looked up by the local nickname.
    /// </summary>
    GameObject Deploy(int soldier = 0)
    {
        Do("click World SelectSoldier " + soldier);
        Do("click World act_Deploy");
        return Obj("Robert");
    }

    GameObject Remote(string prefab, string team, Vector3 at)
    {
        // Created only once, so kills and notifications in a test are all credited to the same
        // "Enemy" player.
        enemy ??= PhotonNetwork.AddRemotePlayer("Enemy");
        var go = PhotonNetwork.Spawn("Soldiers/" + prefab, at, Quaternion.identity, enemy);
        PhotonNetwork.Execute(go.GetComponent<PhotonView>(), "SetTeamMesh", team, "Enemy");
        // One frame lets the team RPC take effect before the caller inspects the soldier.
        Host.Frame();
        return go;
    }

    GameObject Throw(string item, int soldier = 0)
    {
        StartMatch();
        Deploy(soldier);
        // The one-second wait comes before the item action, because Consumables shows an action is
        // only accepted after that delay. The half-second wait afterwards gives the thrown object
        // time to spawn before it is found by its clone name.
        Host.Wait(1f);
        Do("click Robert act_" + item);
        Host.Wait(0.5f);
        return Obj(item + "(Clone)");
    }

    /// <summary>
    /// The view id identifies the attacker in damage calls and messages.
    /// </summary>
    static int Id(GameObject go) => go.GetComponent<PhotonView>().viewID;
    /// <summary>
    /// Searches inactive children too, so parts that are switched off can still be found. First
    /// throws when no child has the name.
    /// </summary>
    static T Part<T>(GameObject go, string name) => go.GetComponentsInChildren<Transform>(true).First(t => t.name == name).GetComponent<T>();

    [Fact]
    public void SoldierDamageAndDeath()
    {
        StartMatch();
        var me = Deploy();
        var foe = Remote("AxisAssault", "Red Force", me.transform.position + new Vector3(0, 0, 10));
        var health = me.GetComponent<PlayerHealth>();

        // 40 damage from full health leaves 60, shown as text and as a bar scaled to 0.6. The
        // direction marker appears because an attacker id is given.
        PhotonNetwork.Execute(health.pv, "TakeDamage", 40, Id(foe), false);
        Assert.Equal(60, (int)health.currentHealth);
        Assert.Equal("60", health.txt_Health.text);
        Assert.Equal(0.6f, health.myHealthBar.localScale.x, 3);
        Assert.True(health.img_direction.enabled);

        // Hitting the local soldier's body hit box directly returns true but leaves health at 60.
        Assert.True(Part<SoldierHitBox>(me, "BodyHitBox").TakeDamageFromSoldier(50, Id(foe), false));
        Assert.Equal(60, (int)health.currentHealth);

        var foeHealth = foe.GetComponent<PlayerHealth>();
        // A 30-point head hit takes the foe from 100 to 10, so the head applies three times the
        // damage. The call returns false because the foe survives.
        Assert.False(Part<SoldierHitBox>(foe, "HeadHitBox").TakeDamageFromSoldier(30, Id(me), false));
        Assert.Equal(10, (int)foeHealth.currentHealth);
        // The next 30-point body hit exceeds the 10 left, which kills the foe. It scores one kill,
        // raises the rating from 1500 to 1501 and gives the blue team a point.
        Part<SoldierHitBox>(foe, "BodyHitBox").TakeDamageFromSoldier(30, Id(me), false);
        Assert.True(foeHealth.isDead);
        Assert.Equal(1, PhotonNetwork.player.GetScore("kills"));
        Assert.Equal(1501, EncryptedPlayerPrefs.GetInt("rating"));
        Assert.Equal(1, (int)sm.bluePoint);
        Assert.Equal("ROBERT  +" + GameSettings.score_StandartSoldier / 3, Scene.Text("txt_killedPlayer"));
        // The kill notification sent to the remote player carries the killer's name at index 1 and
        // the victim's at index 3.
        Assert.Contains(enemy.received, s => s.method == "AddNotification" && (string)s.args[1] == "Robert" && (string)s.args[3] == "Enemy");

        PhotonNetwork.Execute(health.pv, "TakeDamage", 100, Id(foe), false);
        Assert.True(health.isDead);
        Assert.Equal(1, PhotonNetwork.player.GetScore("deaths"));
        // Dying takes the rating from 1501 back to 1500 and adds one death.
        Assert.Equal(1500, EncryptedPlayerPrefs.GetInt("rating"));
        Host.Wait(1.05f);
        // About a second after death the death camera follows the killer. About five seconds later
        // the deployment screen returns and the soldier has been removed.
        Assert.True(Active("DeathCamera"));
        Assert.Same(foe.transform, Scene.Get<UnityStandardAssets.Utility.SmoothFollow>("DeathCamera").target);
        Host.Wait(5.2f);
        Assert.True(Active("DeploymentScreen"));
        Assert.Null(Obj("Robert"));
    }

    [Fact]
    public void SuicideAndLateJoinerHealth()
    {
        StartMatch();
        var me = Deploy();
        var health = me.GetComponent<PlayerHealth>();
        // SyncHealth sets health on every client, and it is replayed to players who join
        // afterwards, as the late joiner's messages show.
        health.pv.RPC("SyncHealth", PhotonTargets.All, 70);
        Assert.Equal("70", health.txt_Health.text);
        var late = PhotonNetwork.AddRemotePlayer("Late");
        Assert.Contains(late.received, s => s.method == "SyncHealth" && (int)s.args[0] == 70);
        Do("click World act_Suicide");
        Assert.True(health.isDead);
        Assert.Equal(1, PhotonNetwork.player.GetScore("deaths"));
        // Respawn after suicide needs only 1.3 s, far less than the wait after being killed.
        Host.Wait(1.3f);
        Assert.True(Active("DeploymentScreen"));
        Assert.Null(Obj("Robert"));
    }

    [Fact]
    public void Consumables()
    {
        StartMatch();
        var me = Deploy(1);
        var inv = me.GetComponent<PlayerInventory>();
        Assert.Equal("2", Part<Text>(me, "txt_GrenadeCount").text);
        Assert.Equal("1", Part<Text>(me, "txt_MineCount").text);
        Assert.True(Active("btn_Medipack"));
        Assert.False(Active("btn_AntiTank") || Active("btn_Ammopack"));

        Host.Wait(1f);
        // Grenade and bandage each use one: the grenade count falls from 2 to 1 and the bandage
        // count ends at 3.
        inv.act_Grenade();
        inv.act_Bandage();
        Assert.Equal(1, (int)inv.consumables[0].count);
        Assert.Equal(3, (int)inv.consumables[1].count);
        Host.Wait(1.1f);
        // A second grenade 1.1 s after the first is refused: the count stays 1 and only one
        // grenade exists.
        inv.act_Grenade();
        Assert.Equal(1, (int)inv.consumables[0].count);
        Assert.Equal(1, Engine.Live().Count(g => g.name == "Grenade(Clone)"));

        var health = me.GetComponent<PlayerHealth>();
        health.pv.RPC("SyncHealth", PhotonTargets.All, 80);
        inv.act_Bandage();
        Assert.Equal(2, (int)inv.consumables[1].count);
        Host.Wait(2.9f);
        // Bandage healing lands all at once around three seconds after use: still 80 at 2.9 s,
        // full 100 at 3.1 s.
        Assert.Equal(80, (int)health.currentHealth);
        Host.Wait(0.2f);
        Assert.Equal(100, (int)health.currentHealth);

        // The inventory button toggles the panel tween, playing it forward and then back.
        inv.act_Inventory();
        var panel = Part<DG.Tweening.DOTweenAnimation>(me, "Inventory");
        Assert.True(panel.isForward);
        inv.act_Inventory();
        Assert.False(panel.isForward);

        inv.act_Mine();
        Host.Wait(1.1f);
        inv.act_Medipack();
        Host.Wait(0.5f);
        Assert.Single(inv.myMines);
        Assert.Single(inv.myMedipacks);
        // InventoryDie destroys every mine and medipack this soldier placed; they are gone one
        // frame later.
        inv.InventoryDie();
        Host.Frame();
        Assert.Null(Obj("Mine(Clone)"));
        Assert.Null(Obj("Medipack(Clone)"));
    }

    [Fact]
    public void Grenade()
    {
        var grenade = Throw("Grenade");
        var me = Obj("Robert");
        var inv = me.GetComponent<PlayerInventory>();
        // The grenade is moved 20 units ahead, so the ally and foe placed 3 units to either side
        // are within its blast and the thrower is not.
        grenade.transform.position = me.transform.position + Vector3.forward * 20;
        var ally = Remote("AlliedAssault", "Blue Force", grenade.transform.position + Vector3.left * 3);
        var foe = Remote("AxisAssault", "Red Force", grenade.transform.position + Vector3.right * 3);
        // Contact starts the fuse. Health is unchanged at 1.9 s, and by 2.1 s the grenade has
        // exploded.
        grenade.SendMessage("OnCollisionEnter", new Collision(null));
        Host.Wait(1.9f);
        Assert.Equal(100, (int)foe.GetComponent<PlayerHealth>().currentHealth);
        Host.Wait(0.2f);
        Assert.Null(Obj("Grenade(Clone)"));
        Assert.NotNull(Obj("Explosion(Clone)"));
        Assert.Equal(100 - GameSettings.grenade_damage, (int)foe.GetComponent<PlayerHealth>().currentHealth);
        // Only the Red Force soldier loses grenade_damage; the ally on the thrower's side takes
        // none.
        Assert.Equal(100, (int)ally.GetComponent<PlayerHealth>().currentHealth);
        // The hit crosshair confirms the hit and hides again about a second later.
        Assert.True(inv.img_hitCrosshair.enabled);
        Host.Wait(1.1f);
        Assert.False(inv.img_hitCrosshair.enabled);

        // After waiting out the cooldown, a grenade thrown with no contact goes off near the
        // thrower within 5.5 s. It leaves the distant foe's health as it was.
        Host.Wait(9f);
        inv.act_Grenade();
        Host.Wait(5.5f);
        Assert.Null(Obj("Grenade(Clone)"));
        Assert.Equal(100 - GameSettings.grenade_damage, (int)foe.GetComponent<PlayerHealth>().currentHealth);
    }

    [Fact]
    public void AntiTankGrenadeExplodesOnContact()
    {
        var grenade = Throw("AntiTankGrenade");
        var me = Obj("Robert");
        var foe = Remote("AxisHeavy", "Red Force", grenade.transform.position + Vector3.right * 4);
        grenade.SendMessage("OnCollisionEnter", new Collision(null));
        // Only the first contact counts: the foe loses antiTank_damage once and a single explosion
        // exists after both calls.
        grenade.SendMessage("OnCollisionEnter", new Collision(null));
        Assert.Equal(100 - GameSettings.antiTank_damage, (int)foe.GetComponent<PlayerHealth>().currentHealth);
        Assert.Single(Engine.Live(), g => g.name == "Explosion(Clone)");
    }

    [Fact]
    public void Mine()
    {
        var mine = Throw("Mine");
        var me = Obj("Robert");
        // The mine is owned by the local client, whose copy checks for enemies.
        Assert.True(mine.GetComponent<PhotonView>().isMine);
        var foe = Remote("AxisAssault", "Red Force", mine.transform.position + new Vector3(20, 0, 0));
        Host.Wait(2f);
        Assert.NotNull(Obj("Mine(Clone)"));
        // The foe is first kept 20 units away, where the mine ignores it. It is then moved 1.15
        // units below the mine, which sets it off within 1.1 s and kills the foe.
        foe.transform.position = mine.transform.position + new Vector3(0, -1.15f, 0);
        Host.Wait(1.1f);
        Assert.Null(Obj("Mine(Clone)"));
        Assert.True(foe.GetComponent<PlayerHealth>().isDead);
        Assert.True(me.GetComponent<PlayerInventory>().img_hitCrosshair.enabled);
    }

    [Fact]
    public void MineExplodesOnContactOnlyWhenArmed()
    {
        var mine = Throw("Mine");
        var me = Obj("Robert");
        // A contact right after placing does nothing; the same contact after 2 s makes the mine
        // explode. This shows the mine arms after a delay.
        mine.SendMessage("OnCollisionEnter", new Collision(null));
        Host.Frame();
        Assert.NotNull(Obj("Mine(Clone)"));
        Host.Wait(2f);
        mine.SendMessage("OnCollisionEnter", new Collision(null));
        Host.Frame();
        Assert.Null(Obj("Mine(Clone)"));
        Assert.NotNull(Obj("Explosion(Clone)"));
    }

    [Fact]
    public void MedipackAndAmmoPack()
    {
        var pack = Throw("Medipack", 1);
        var me = Obj("Robert");
        var base_ = pack.GetComponent<MedipackBase>();
        // The pack falls under physics at first. By 2 s it is kinematic with both box colliders
        // off, so it stays where it landed.
        Assert.False(base_.rigid.isKinematic);
        Host.Wait(2f);
        Assert.True(base_.rigid.isKinematic);
        Assert.False(base_.boxCollider.enabled || base_.boxCollider1.enabled);
        Host.Wait(10f);
        // Twelve seconds after the throw, the cooldown circle is between 75% and 85% filled.
        Assert.InRange(base_.img_cooldownCircle.fillAmount, 0.75f, 0.85f);
        var late = PhotonNetwork.AddRemotePlayer("Late");
        Assert.Contains(late.received, s => s.method == "Lock");
        // A late joiner is sent the lock state and the pack's current value, here between 47 and
        // 48, so its copy matches.
        Assert.Contains(late.received, s => s.method == "SetMedipackForNew" && (float)s.args[0] > 47 && (float)s.args[0] < 48);

        var effect = Part<Collider>(pack, "MedipackEffect");
        var health = me.GetComponent<PlayerHealth>();
        health.pv.RPC("SyncHealth", PhotonTargets.All, 50);
        // Setting health to 50 and then taking 10 damage leaves 40.
        PhotonNetwork.Execute(health.pv, "TakeDamage", 10, 1, false);
        for (int i = 0; i < 60; i++) { me.SendMessage("OnTriggerStay", effect); Host.Frame(); }
        Host.Wait(1f);
        // Standing in the effect right after taking damage heals nothing, and the healing icon is
        // red.
        Assert.Equal(40, (int)health.currentHealth);
        Assert.Equal(Color.red, me.GetComponent<PlayerTriggerManager>().img_medipackHealing.color);
        // The suicide button is hidden after the hit and shows again within three seconds.
        Assert.False(Scene.Find("btn_suicide").activeSelf);
        Host.Wait(3f);
        Assert.True(Scene.Find("btn_suicide").activeSelf);
        for (int i = 0; i < 150; i++) { me.SendMessage("OnTriggerStay", effect); Host.Frame(); }
        // Once the post-damage block has passed, 150 frames in the effect heal from 40 to 55.
        Assert.Equal(55, (int)health.currentHealth);
        Host.Wait(45f);
        // The pack removes itself once its time has run out.
        Assert.Null(Obj("Medipack(Clone)"));
    }

    [Fact]
    public void AmmoPackRefillsEveryTenSeconds()
    {
        var effect = Part<Collider>(Throw("Ammopack", 2), "AmmopackEffect");
        var me = Obj("Robert");
        var guns = me.GetComponentsInChildren<Gun>(true);
        foreach (var g in guns) g.BulletInventory = 0;
        // With the half second inside Throw, 9.5 s have passed since the throw when the soldier
        // first stands in the pack.
        Host.Wait(9f);
        me.SendMessage("OnTriggerStay", effect);
        // The first stay refills every gun, active or not, to MaxBullet.
        Assert.All(guns, g => Assert.Equal(g.MaxBullet, g.BulletInventory));
        foreach (var g in guns) g.BulletInventory = 0;
        me.SendMessage("OnTriggerStay", effect);
        // A second stay straight after gives nothing, so refills are spaced in time per soldier.
        Assert.Equal(0, guns[0].BulletInventory);
        me.SendMessage("OnTriggerExit", effect);
        // Leaving the trigger hides the ammo icon.
        Assert.False(me.GetComponent<PlayerTriggerManager>().img_ammopackGetting.enabled);
    }

    [Fact]
    public void SoldierWeapons()
    {
        StartMatch();
        var me = Deploy(3);
        var motor = me.GetComponent<CharacterMotor>();
        Assert.Equal("SniperRifle", motor.Weapon.RightItem.name);
        Assert.True(Active("btn_SniperShoot"));
        Assert.False(Active("btn_PistolShoot"));
        // Alpha2 selects the pistol and pressing it again keeps it. Alpha1 returns to the sniper
        // rifle, and each weapon has its own fire button.
        Do("key Alpha2");
        Assert.Equal("Pistol", motor.Weapon.RightItem.name);
        Assert.True(Active("btn_PistolShoot"));
        Do("key Alpha2");
        Assert.Equal("Pistol", motor.Weapon.RightItem.name);
        Do("key Alpha1");
        Assert.Equal("SniperRifle", motor.Weapon.RightItem.name);

        // The first scope call shows the sniper screen and hides the normal scope object; the
        // second call undoes both.
        me.GetComponent<SniperManager>().act_Scope();
        Assert.True(Active("SniperScreen"));
        Assert.False(Active("ScopeObject0"));
        me.GetComponent<SniperManager>().act_Scope();
        Assert.True(Active("ScopeObject0"));
        Assert.False(Active("SniperScreen") || Active("ScopeObject4"));

        var foe = Remote("AxisAssault", "Red Force", new Vector3(50, 0, 50));
        var view = foe.GetComponent<PhotonView>();
        PhotonNetwork.Execute(view, "ShowWeaponOthers", 1);
        Assert.True(Part<Transform>(foe, "Pistol_Fake").gameObject.activeSelf);
        Assert.False(Part<Transform>(foe, "Rifle_Fake").gameObject.activeSelf);
        var gun = foe.GetComponent<GunNetworking>();
        Assert.Equal("Pistol", gun.currentWeapon.name);
        // A streamed update with its last flag set makes the remote copy fire. Within 1.2 s a shot
        // sound and the muzzle effect have played.
        PhotonStreaming.Read(view, false, Vector3.zero, false, true);
        Host.Wait(1.2f);
        Assert.True(gun.weaponAudioSource.played.Count > 0);
        Assert.True(gun.currentWeapon.muzzle.playCount > 0);
        PhotonNetwork.Execute(view, "Reload");
        Assert.Equal("Pistol_reload", gun.weaponAudioSource.played.Last().name);
    }

    [Fact]
    public void SoldierLookAndNetworkRole()
    {
        EncryptedPlayerPrefs.SetInt("assaultLevel", 6);
        StartMatch();
        var me = Deploy();
        Assert.Equal("Blue Force", me.GetComponent<ConquestSoldier>().teamName);
        Assert.Equal(Color.blue, Part<Text>(me, "txt_PlayerName").color);
        // Assault level 6 switches on the level 6 clothes and hides both helmets. Exactly one
        // beard variant is active.
        Assert.True(Part<Transform>(me, "Level6Cloth1").gameObject.activeSelf);
        Assert.False(Part<Transform>(me, "Helmet1").gameObject.activeSelf || Part<Transform>(me, "Helmet2").gameObject.activeSelf);
        Assert.Equal(1, me.GetComponentsInChildren<Transform>(true).Count(t => t.name.StartsWith("Beard") && t.gameObject.activeSelf));
        Assert.True(me.GetComponent<CharacterMotor>().enabled && me.GetComponent<PlayerInventory>().enabled);
        // The local soldier runs its own motor and inventory and keeps DetectCollider switched
        // off.
        Assert.False(Part<Transform>(me, "DetectCollider").gameObject.activeSelf);

        var late = PhotonNetwork.AddRemotePlayer("Late");
        // A late joiner receives the team RPC with the owner's name and the props. After 0.2 s it
        // also gets a serialized view update of four values.
        Assert.Contains(late.received, s => s.method == "SetTeamMesh" && (string)s.args[1] == "Robert");
        Assert.Contains(late.received, s => s.method == "SetProps");
        Host.Wait(0.2f);
        Assert.Contains(late.received, s => s.method == "OnPhotonSerializeView" && s.viewID == Id(me) && s.args.Length == 4);

        var network = me.GetComponent<PlayerNetwork>();
        // DisablePlayerFunctions turns off movement and the weapon holder, and
        // EnablePlayerFunctions restores both.
        network.DisablePlayerFunctions();
        Assert.False(me.GetComponent<CharacterMotor>().enabled || Part<Transform>(me, "PlayerWeapons").gameObject.activeSelf);
        network.EnablePlayerFunctions();
        Assert.True(me.GetComponent<CharacterMotor>().enabled && Part<Transform>(me, "PlayerWeapons").gameObject.activeSelf);

        var foe = Remote("AxisAssault", "Red Force", new Vector3(50, 0, 50));
        // A remote soldier has IK but no motor and is renamed after its owner's nickname.
        Assert.True(foe.GetComponent<IKHandler>().enabled);
        Assert.False(foe.GetComponent<CharacterMotor>().enabled);
        Assert.Equal("Enemy", foe.name);
        // A streamed update with its first flag set marks the remote soldier as aiming.
        PhotonStreaming.Read(foe.GetComponent<PhotonView>(), true, new Vector3(60, 1, 60), false, false);
        Assert.True(foe.GetComponent<PlayerNetwork>().isAiming);

        me.GetComponent<PhotonView>().RPC("OpenParachute", PhotonTargets.All);
        // The parachute opens through the Open animator trigger and shows within 0.15 s; closing
        // hides it at once.
        Host.Wait(0.15f);
        Assert.True(Active("Parachute"));
        Assert.Contains("Open", Part<Animator>(me, "Parachute").triggers);
        me.GetComponent<PhotonView>().RPC("CloseParachute", PhotonTargets.All);
        Assert.False(Active("Parachute"));
    }

    [Fact]
    public void Sounds()
    {
        StartMatch();
        HitSoundEffects.SoldierHitSound();
        HitSoundEffects.MetalHitSound();
        // Body hit sounds go to WorldAudio1 and metal hit sounds to WorldAudio0, one clip each.
        Assert.StartsWith("body", Scene.Get<AudioSource>("WorldAudio1").played.Single().name);
        Assert.StartsWith("metal", Scene.Get<AudioSource>("WorldAudio0").played.Single().name);
    }
}
