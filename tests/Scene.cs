/*
 * Rebuilds the level in a fresh state before each test, and offers helpers to fetch components and
 * drive the level.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's level afresh, with its own PlayerPrefs file, for each test.</summary>
public abstract class Scene
{
    protected Scene()
    {
        // A new temp file per test keeps saved prefs from leaking between tests.
        PlayerPrefs.path = Path.GetTempFileName();
        Time.timeScale = 1;
        Input.mousePosition = new Vector3(700, 250, 0);
        Host.levels = new Action[] { Level.Build };
        Host.Load(0);
    }

    /// <summary>
    /// A null name matches any object, and First throws if no matching object yields a T.
    /// </summary>
    protected static T Find<T>(string name = null) where T : Component =>
        Host.objects.Where(g => name == null || g.name == name).Select(g => g.GetComponent(typeof(T)) as T).First(c => c);

    protected static string Step(string line) => Level.Step(line);
}
