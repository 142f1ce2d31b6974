// The base of every test: a fresh PlayerPrefs file, the scene built by the host's own code, and
// no exception logged by the game when the test ends.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json"));
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    /// <summary>A launch: the scene is built and its first frame runs.</summary>
    protected void Launch() => Scene.Build();

    protected static GameObject Obj(string path) => GameObject.Find(path);
    protected static GameManager Game => GameManager.Instance;
    protected const string Menu = "Canvas/zhuye(Clone)";
    protected const string Hud = "Canvas/zhandouPanel";

    /// <summary>Taps StartGame and lets the loading finish.</summary>
    protected void StartMatch()
    {
        Scene.Click(Menu + "/Down/StartGame");
        Scene.Wait(1);
    }

    /// <summary>The safe zone knocks the NPC out for good (revives used up, low HP, far outside),
    /// with the score it has then.</summary>
    protected static string KnockOut(Enemy npc, int score)
    {
        npc.Score = score;
        Game.zhandouScript.SetPaiHangText();
        npc.FuhuoCiShu = Game.constData.MaxFuhuo;
        npc.currentHP = 1000;
        npc.transform.position = new Vector3(0, Map.Rad + 200, 0);
        Scene.Wait(1.5f);
        return npc.PlayerName;
    }

    public void Dispose() => Assert.Empty(Engine.Errors);
}
