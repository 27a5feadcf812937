// The thrown items built in code: grenades, "Mine", "Medipack", "Ammopack" and their explosion effects.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class Items
{
    public static GameObject grenade, antiTankGrenade, mine, explosion;

    public static void Prefabs()
    {
        explosion = Engine.Prefab("Explosion", g => g.Add<ParticleSystem>());
        GameObject Grenade(string name, bool antiTank) => Engine.Prefab(name, g =>
        {
            g.Add<Rigidbody>();
            g.Add<SphereCollider>().radius = 0.1f;
            var gb = g.Add<GrenadeBase>();
            gb.explosionPrefab = explosion;
            gb.isTankGrenade = antiTank;
            gb.grenadeTransform = Obj("Model", g).transform;
            gb.dropSource = g.Add<AudioSource>();
            gb.dropClip = Clip("drop");
            gb.rotateSpeed = 360;
        });
        grenade = Grenade("Grenade", false);
        antiTankGrenade = Grenade("AntiTankGrenade", true);
        mine = PhotonNetwork.prefabs["Mine"] = Engine.Prefab("Mine", g =>
        {
            g.Add<Rigidbody>();
            g.Add<BoxCollider>().radius = 0.2f;
            var view = g.Add<PhotonView>();
            var mb = g.Add<MineBase>();
            mb.pv = view;
            mb.ptv = g.Add<PhotonTransformView>();
            mb.explosionPrefab = explosion;
            mb.mineTransform = Obj("Model", g).transform;
            mb.raycastPos = Obj("RaycastPos", g).transform;
        });
        PhotonNetwork.prefabs["Medipack"] = Pack<MedipackBase>("Medipack", "MedipackEffect");
        PhotonNetwork.prefabs["Ammopack"] = Pack<AmmopackBase>("Ammopack", "AmmopackEffect");
    }

    static GameObject Pack<T>(string name, string effectTag) where T : MonoBehaviour => Engine.Prefab(name, g =>
    {
        var view = g.Add<PhotonView>();
        var pack = g.Add<T>();
        Set(pack, "pv", view);
        Set(pack, "ptv", g.Add<PhotonTransformView>());
        Set(pack, "rigid", g.Add<Rigidbody>());
        Set(pack, "boxCollider", g.Add<BoxCollider>());
        Set(pack, "boxCollider1", g.Add<BoxCollider>());
        Set(pack, "img_cooldownCircle", Img("img_cooldownCircle", g));
        var effect = Obj(effectTag, g);
        effect.tag = effectTag;
        var trigger = effect.Add<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 4;
    });
}
