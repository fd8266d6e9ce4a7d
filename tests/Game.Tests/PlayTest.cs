using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's scene the way the start does; each test begins from a fresh scene with
/// empty PlayerPrefs and an unpaid store.
/// </summary>
public abstract class PlayTest
{
    private static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");

    protected PlayTest()
    {
        Host.Launch(null);
    }

    /// <summary>Starts again on the PlayerPrefs as they are now.</summary>
    protected static string Relaunch()
    {
        PlayerPrefs.SaveTo(PrefsFile);
        return Host.Launch(PrefsFile);
    }

    protected static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Run));
    }

    protected static GameObject Obj(string name)
    {
        return Engine.Objects.First(o => o.name == name);
    }

    protected static GameObject Child(string parent, string name)
    {
        Transform root = Obj(parent).transform;
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).gameObject).First(o => o.name == name);
    }

    protected static string Text(string name)
    {
        return Obj(name).GetComponent<UILabel>().text;
    }

    protected static bool Shown(string name)
    {
        return Obj(name).activeInHierarchy;
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)Scene.Get(target, name);
    }

    protected static Circle Current
    {
        get { return Field<Circle>(GamePlayCTl._instance, "_CircleCurrent"); }
    }

    protected static Knife KnifeReady
    {
        get { return Field<bool>(GamePlayCTl._instance, "_isHaveKnife") ? null : Field<Knife>(GamePlayCTl._instance, "_KnifeCurrent"); }
    }

    protected static int KnivesInBar(string bar = "KnifeBar")
    {
        Transform grid = Obj(bar).transform;
        return Enumerable.Range(0, grid.childCount).Count(i => grid.GetChild(i).gameObject.activeSelf);
    }

    /// <summary>Taps into the rim until the current circle breaks, then lets the stack move.</summary>
    protected static void ClearCircle()
    {
        Circle circle = Current;
        for (int i = 0; i < 20 && circle.Health > 0; i++)
        {
            Do("tap");
        }
        Assert.Equal(0, circle.Health);
        Do("wait 1");
    }
}
