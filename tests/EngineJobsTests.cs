/*
 * Checks the engine helpers, each test on a fresh World. They cover singletons that find, create
 * or refuse a second instance, one kept across a scene load, component gathering over a GameObject
 * array, a camera's focused point, and stitching clothing onto a skeleton. The singleton tests
 * rely on Instance searching the scene when nothing is registered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineJobsTests
{
    public class Manager : MonoBehaviourSingleton<Manager> { }

    public class Keeper : MonoBehaviourSingletonKeepOnLoad<Keeper> { }

    [Fact]
    public void SingletonFindsCreatesAndRefusesTwo()
    {
        World.Fresh();
        // With no Manager in the scene, Instance creates one on an object named after the type,
        // and later reads return that same one.
        Manager made = Manager.Instance;
        Assert.Equal("Manager", made.name);
        Assert.Same(made, Manager.Instance);

        GameObject duplicate = new GameObject("dup");
        duplicate.AddComponent<Manager>();
        // A frame after the second Manager is added, its object is destroyed and one Manager is
        // left.
        EngineLoop.Frame();
        Assert.True(duplicate == null);
        Assert.Single(Object.FindObjectsOfType<Manager>());
    }

    // A subclass that does not register itself on Awake, so two can stand side by side.
    public class Unregistered : MonoBehaviourSingleton<Unregistered> { public override void Awake() { } }

    [Fact]
    public void SingletonWithTwoInstancesGivesNull()
    {
        World.Fresh();
        new GameObject("a").AddComponent<Unregistered>();
        new GameObject("b").AddComponent<Unregistered>();
        // Both instances are found and neither registered itself, so Instance gives null instead
        // of picking one.
        Assert.Null(Unregistered.Instance);
        Assert.Equal(2, Object.FindObjectsOfType<Unregistered>().Length);
    }

    [Fact]
    public void KeepOnLoadSurvivesASceneLoad()
    {
        World.Fresh();
        SceneManager.RegisterScene(0, "First", () => new GameObject("scenery"));
        SceneManager.RegisterScene(1, "Second", () => { });
        // Scene 0 builds a scenery object. Loading scene 1 must remove it while the kept instance
        // survives and is still the one Instance returns.
        SceneManager.LoadScene(0);
        EngineLoop.Frame();
        Keeper kept = Keeper.Instance;
        SceneManager.LoadScene(1);
        EngineLoop.Frame();
        Assert.True(kept != null);
        Assert.Same(kept, Keeper.Instance);
        Assert.Null(GameObject.Find("scenery"));
    }

    [Fact]
    public void ComponentsOverAGameObjectArrayComeOnceEach()
    {
        World.Fresh();
        GameObject a = new GameObject("a"), b = new GameObject("b"), none = new GameObject("none");
        Rigidbody ra = a.AddComponent<Rigidbody>(), rb = b.AddComponent<Rigidbody>();
        // Duplicates and objects without the component are passed over: a, b, a, none gives ra,
        // rb, in the order first seen. An empty array gives none.
        Assert.Equal(new[] { ra, rb }, new[] { a, b, a, none }.GetComponents<Rigidbody>());
        Assert.Empty(new GameObject[0].GetComponents<Rigidbody>());
    }

    [Fact]
    public void FocusedPointIsTheHitElseThePointAtTheDistance()
    {
        World.Fresh();
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera camera = cam.AddComponent<Camera>();
        GameObject wall = new GameObject("wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        wall.transform.position = new Vector3(0, 0, 5);
        Vector3 hit = camera.GetFocusedPoint(50);
        // The ray from the origin along +z hits the wall, centred at z 5 and 1 deep, on its near
        // face at 4.5.
        Assert.Equal(new Vector3(0, 0, 4.5f), hit);
        cam.transform.rotation = Quaternion.Euler(0, 180, 0);
        // Turned round, the ray hits nothing, so the point is 50 along the view: (0,0,-50). The
        // untagged Scope camera likewise gives the point 50 ahead of its own position.
        Vector3 far = camera.GetFocusedPoint(50);
        Assert.True((far - new Vector3(0, 0, -50)).magnitude < 0.01f, far.ToString());
        Camera scope = new GameObject("Scope").AddComponent<Camera>();
        scope.transform.position = new Vector3(0, 20, 0);
        Vector3 scoped = scope.GetFocusedPoint(50);
        Assert.True((scoped - new Vector3(0, 20, 50)).magnitude < 0.01f, scoped.ToString());
    }

    [Fact]
    public void StitchPutsClothingMeshesOnTheSkeletonBonesByName()
    {
        World.Fresh();
        GameObject avatar = new GameObject("avatar");
        Transform Bone(GameObject parent, string name)
        {
            GameObject bone = new GameObject(name);
            bone.transform.SetParent(parent.transform);
            return bone.transform;
        }
        Transform root = Bone(avatar, "root");
        Transform pelvis = Bone(root.gameObject, "pelvis");
        pelvis.gameObject.AddComponent<CapsuleCollider>();
        Bone(pelvis.gameObject, "thigh_l").gameObject.AddComponent<CapsuleCollider>();
        Bone(pelvis.gameObject, "thigh_r").gameObject.AddComponent<CapsuleCollider>();

        GameObject clothing = new GameObject("clothing");
        Transform clothRoot = Bone(clothing, "root");
        Transform clothPelvis = Bone(clothRoot.gameObject, "pelvis");
        Transform shirt = Bone(clothing, "shirt");
        SkinnedMeshRenderer skin = shirt.gameObject.AddComponent<SkinnedMeshRenderer>();
        skin.bones = new[] { clothPelvis, Bone(clothing, "tail") };
        Cloth cloth = shirt.gameObject.AddComponent<Cloth>();
        Bone(clothing, "shirt");    // an empty object named as the mesh, after it

        // Stitch puts the shirt under a new Outfit object on the avatar and maps its bones by
        // name: pelvis to the avatar's pelvis, and tail, which the avatar lacks, to null. It sets
        // root as the root bone, gives the cloth the avatar's three capsules and removes the
        // clothing's own skeleton.
        Stitcher.Stitch(clothing, avatar, "Outfit");
        EngineLoop.Frame();

        Transform outfit = avatar.transform.Find("Outfit");
        Assert.NotNull(outfit);
        Assert.Same(outfit, shirt.parent);
        Assert.Same(pelvis, skin.bones[0]);
        Assert.Null(skin.bones[1]);
        Assert.Same(root, skin.rootBone);
        Assert.Equal(3, cloth.capsuleColliders.Length);
        Assert.True(clothRoot == null, "the clothing's own skeleton is removed");
    }
}
