// The host's scene-building helpers: small makers for the objects that a scene file would hold.
using UnityEngine;

public static class Make
{
    public static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0, string tag = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>An object showing a sprite.</summary>
    public static GameObject Spr(string name, string sprite, GameObject parent, float x, float y, float z = 0, string tag = null)
    {
        var g = Obj(name, parent, x, y, z, tag);
        g.AddComponent<tk2dSprite>().SetSprite(sprite);
        return g;
    }

    /// <summary>A sprite with a MeshRenderer, for the scripts that switch a renderer on and off.</summary>
    public static GameObject Mesh(string name, string sprite, GameObject parent, float x, float y, float z = 0)
    {
        var g = Spr(name, sprite, parent, x, y, z);
        g.AddComponent<MeshRenderer>();
        return g;
    }

    public static tk2dTextMesh Text(string name, string text, GameObject parent, float x, float y, float z = 0)
    {
        var t = Obj(name, parent, x, y, z).AddComponent<tk2dTextMesh>();
        t.text = text;
        t.Commit();
        return t;
    }

    public static BoxCollider Box(GameObject g, float w, float h, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider>();
        c.size = new Vector3(w, h, 1f);
        c.isTrigger = trigger;
        return c;
    }

    public static Rigidbody Body(GameObject g, float mass = 1f)
    {
        var r = g.AddComponent<Rigidbody>();
        r.mass = mass;
        return r;
    }

    /// <summary>A button: collider, sprite and ButtonScript sending Message to target.</summary>
    public static GameObject Button(string name, string sprite, GameObject target, string message, GameObject parent,
        float x, float y, float z = -1, float w = 1.6f, float h = 1.2f)
    {
        var g = sprite == null ? Obj(name, parent, x, y, z) : Spr(name, sprite, parent, x, y, z);
        Box(g, w, h);
        var b = g.AddComponent<ButtonScript>();
        b.Target = target;
        b.Message = message;
        return g;
    }

    public static Animation Anim(GameObject g, string clip)
    {
        var a = g.AddComponent<Animation>();
        a.clip = new AnimationClip { name = clip };
        a.AddClip(a.clip, clip);
        return a;
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>A prefab of a short particle effect that removes itself (DestroyScript).</summary>
    public static GameObject Fx(string name, bool animator = false)
    {
        var g = new GameObject(name);
        g.AddComponent<ParticleSystem>();
        if (animator) g.AddComponent<ParticleAnimator>();
        g.AddComponent<DestroyScript>().LifeTime = 1f;
        return Engine.Prefab(g);
    }

    public static GameObject Camera()
    {
        var g = Obj("Main Camera", null, 0, 0, -20, "MainCamera");
        var c = g.AddComponent<Camera>();
        c.orthographic = true;
        c.orthographicSize = 10;
        g.AddComponent<PickScript>();
        return g;
    }

    /// <summary>A box that bursts on a click (DestroyBox, or a LastBox), with its sprite child and effect.</summary>
    public static T BurstBox<T>(string name, GameObject parent, float x, float y, float w, float h, bool body,
        GameObject explode, string tag = null) where T : DestroyBox
    {
        var g = Obj(name, parent, x, y, 0, tag);
        Box(g, w, h);
        if (body) Body(g);
        Mesh(name + "Sprite", "BoxWood", g, 0, 0);
        var d = g.AddComponent<T>();
        d.Explode = explode;
        return d;
    }

    /// <summary>The music object prefab (tag Music).</summary>
    public static GameObject MusicPrefab()
    {
        var g = new GameObject("MusicManager");
        g.tag = "Music";
        g.AddComponent<AudioSource>();
        g.AddComponent<MusicManager>();
        return Engine.Prefab(g);
    }

    /// <summary>The store: child 0 is the panel, shown once the scripts hide the store the first time.</summary>
    public static GameObject Store(GameObject closeTarget)
    {
        var s = Obj("Store", null, 0, 0, -8);
        s.AddComponent<Assets.MyResources.Scripts.StoreScript>();
        Spr("StorePanel", "StoreWindow", s, 0, 0).SetActive(false);
        Text("StoreText", "Store", s, 0, 4);
        Button("CloseStore", "ButtonClose", closeTarget, "OpenStore", s, 9, 6);
        return s;
    }
}
