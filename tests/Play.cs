/*
 * Base class for the xunit tests, whose constructor resets the process-wide state each test
 * shares: saved prefs, the random seed and console output. It then builds a Game and runs one
 * frame. Helpers drive the GameManager singleton and the scene's components directly, so each test
 * can arrange play without going through input. Parallel test runs are off because these tests
 * share Console, PlayerPrefs and GameManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene that the start builds, through its commands and the stand-in's frames.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter log = new StringWriter();
    protected Game game;

    protected Play()
    {
        // Wiping prefs stops a high score saved by an earlier test from reaching this one.
        PlayerPrefs.DeleteAll();
        // A fixed seed makes random choices repeat from run to run.
        UnityEngine.Random.InitState(7);
        // Console output goes into log so tests can count printed lines.
        Console.SetOut(log);
        game = new Game();
        game.Frame();
    }

    protected static GameManager Manager => GameManager.Instance;

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            game.Run(command);
        }
    }

    /// <summary>
    /// Status is read as space-separated name=value pairs, so with "state=over hearts=0" the name
    /// "hearts" gives "0". An unknown name makes First throw.
    /// </summary>
    protected string Status(string name) =>
        game.Status().Split(' ').Select(pair => pair.Split('=')).First(pair => pair[0] == name)[1];

    protected static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();

    protected static int Count(string name) => All<Transform>().Count(t => t.gameObject.name == name);

    // Play starts without a swing, and the enemies hold their fire unless asked.
    protected void StartPlay(bool guns = false)
    {
        Manager.TransToPlayingState();
        game.Frame();
        foreach (var gun in All<EnemyGun>())
        {
            gun.enabled = guns;
        }
    }

    protected Bullet Fire(Vector3 position, Vector3 direction)
    {
        // This copies the bullet of the first EnemyGun in the scene, so at least one must exist.
        var bullet = Object.Instantiate(All<EnemyGun>()[0].bullet, position, Quaternion.identity);
        bullet.Init(true, direction, 8, 10);
        return bullet;
    }

    protected static void ClearWave()
    {
        foreach (var enemy in All<Enemy>())
        {
            enemy.Damage(10);
        }
    }

    protected static Enemy PlaceEnemy(Vector3 position)
    {
        var enemy = All<Enemy>()[0];
        enemy.transform.position = position;
        // Movement is switched off so the enemy stays where it was placed.
        enemy.GetComponent<EnemyMove>().enabled = false;
        return enemy;
    }

    protected static void Throw(Vector3 position, Vector3 velocity)
    {
        var ball = Manager.CurrentBall;
        ball.Shoot(Vector3.forward, 0);
        ball.transform.position = position;
        ball.GetComponent<Rigidbody>().velocity = velocity;
    }
}
