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
        Manager made = Manager.Instance;
        Assert.Equal("Manager", made.name);
        Assert.Same(made, Manager.Instance);

        GameObject duplicate = new GameObject("dup");
        duplicate.AddComponent<Manager>();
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
        Assert.Null(Unregistered.Instance);
        Assert.Equal(2, Object.FindObjectsOfType<Unregistered>().Length);
    }

    [Fact]
    public void KeepOnLoadSurvivesASceneLoad()
    {
        World.Fresh();
        SceneManager.RegisterScene(0, "First", () => new GameObject("scenery"));
        SceneManager.RegisterScene(1, "Second", () => { });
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
        Assert.Equal(new[] { ra, rb }, new[] { a, b, a, none }.GetComponents<Rigidbody>());
        Assert.Empty(new GameObject[0].GetComponents<Rigidbody>());
    }
}
