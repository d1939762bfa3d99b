/*
 * Runs the game host in isolation for one test. The constructor points PlayerPrefs at a new temp
 * folder and can write a save into it. It then fixes culture, random seed and time scale, and only
 * after that creates the Shell, which tests drive with text commands. Run sends each command and
 * fails the test on any reply starting with "error"; Show, Text and NewGame are built on it, while
 * Backpack and Count read the live backpack slots. Restart replaces the Shell on the same file so
 * a test can check what a save kept. Culture, PlayerPrefs, Time and Random are process-wide, so
 * the assembly turns off parallel tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>One run of the host on a fresh PlayerPrefs file (or a saved one), driven by commands.</summary>
    public class GameSession
    {
        /// <summary>
        /// A fresh folder per session, so no test sees another's PlayerPrefs file; the "N" format
        /// gives the Guid as 32 hex digits without dashes.
        /// </summary>
        public readonly string Folder;
        public Shell Shell;

        public GameSession(int seed = 1, string culture = "en-US", Dictionary<string, object> save = null)
        {
            // Culture is set before the Shell exists, so start-up parsing and texts already follow
            // it; the de-DE and zh-CN tests rely on this.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
            Folder = Path.Combine(Path.GetTempPath(), "survivor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            PlayerPrefs.FilePath = Path.Combine(Folder, "PlayerPrefs.txt");
            Application.dataPath = Path.Combine(Folder, "Assets");
            if (save != null)
            {
                foreach (var pair in save)
                {
                    // Values must be int, float or string; anything else goes to the string cast.
                    if (pair.Value is int i) PlayerPrefs.SetInt(pair.Key, i);
                    else if (pair.Value is float f) PlayerPrefs.SetFloat(pair.Key, f);
                    else PlayerPrefs.SetString(pair.Key, (string)pair.Value);
                }
                // Written before the Shell starts, so the host finds the save on its first load.
                PlayerPrefs.Save();
            }
            // Random and Time.timeScale are static, so they are reset here. Otherwise one test's
            // seed, a leftover pause (0) or a sleep speed (20) would reach the next test.
            UnityEngine.Random.InitState(seed);
            Time.timeScale = 1;
            Shell = new Shell();
        }

        /// <summary>A saved game of the first character (the Chef) to continue from.</summary>
        public static Dictionary<string, object> Saved(params (string key, object value)[] values)
        {
            // The base save marks a life in progress, so the host continues instead of showing the
            // character panel. Entries passed in are applied afterwards and override these keys;
            // for example, ("KEY_CHARACTER_INDEX", 1) switches to the Worker.
            var save = new Dictionary<string, object> { ["KEY_HAVE_SURVIVAL_LIFE"] = 1, ["KEY_PLAYER_NAME"] = "Ann", ["KEY_CHARACTER_INDEX"] = 0 };
            foreach (var v in values) save[v.key] = v.value;
            return save;
        }

        /// <summary>Starts the host again on the same PlayerPrefs file.</summary>
        public void Restart()
        {
            Shell.Stop();
            // The file path is static, so it is set again before the new Shell reads it.
            PlayerPrefs.FilePath = Path.Combine(Folder, "PlayerPrefs.txt");
            Shell = new Shell();
        }

        public string Run(params string[] lines)
        {
            var outputs = new List<string>();
            foreach (var line in lines)
            {
                string output = Shell.Run(line);
                // Only "error" replies fail the test. Other replies, such as "not interactable",
                // are returned so tests can assert on them.
                Assert.False(output.StartsWith("error"), line + " -> " + output);
                // Empty replies add nothing, so the result holds only the non-empty replies joined
                // by newlines.
                if (output.Length > 0) outputs.Add(output);
            }
            return string.Join("\n", outputs);
        }

        public string Show(string path = null) { return Run(path == null ? "show" : "show " + path); }

        /// <summary>The text of one Text object, or null when it is hidden.</summary>
        public string Text(string path)
        {
            // Looks for the "path: text" line that show prints for the object itself. When no such
            // line comes back, the object counts as hidden and the result is null.
            foreach (var line in Show(path).Split('\n'))
                if (line.StartsWith(path + ": ")) return line.Substring(path.Length + 2);
            return null;
        }

        public bool Active(string path)
        {
            // activeInHierarchy is also false when a parent is inactive.
            return Shell.Find(path).activeInHierarchy;
        }

        public T Get<T>(string path) { return Shell.Find(path).GetComponent<T>(); }

        /// <summary>
        /// Read through the CareerController singleton, so it is meaningful only once a game has
        /// started.
        /// </summary>
        public People People { get { return CareerController.Instance.people; } }

        /// <summary>Starts a new game as the given character with the given name.</summary>
        public string NewGame(string name = "Ann", int character = 0, bool tutorial = false)
        {
            // Both character toggles are set before OnChangeCharacter, so the choice never depends
            // on the panel's earlier state. The name is typed as given, which leaves trimming and
            // length checks to the game.
            return Run(
                "set Canvas/CharacterPanel/characterToggle0 " + (character == 0 ? "true" : "false"),
                "set Canvas/CharacterPanel/characterToggle1 " + (character == 1 ? "true" : "false"),
                "click Canvas/CharacterPanel OnChangeCharacter",
                "set Canvas/CharacterPanel/openGameDescriptionToggle " + (tutorial ? "true" : "false"),
                "set Canvas/CharacterPanel/nameIF " + name,
                "click Canvas/CharacterPanel OnStartNewGame");
        }

        /// <summary>"id,count" of every backpack slot that holds something.</summary>
        public List<string> Backpack()
        {
            var list = new List<string>();
            // Empty slots have no resourceObj and are skipped; the count is the slot's displayed
            // text.
            foreach (var item in UI_GameCanvas.controller.BackpackPanel.items)
                if (item.resourceObj != null) list.Add(item.resourceObj.GetComponent<BaseObject>().ID + "," + item.countTxt.text);
            return list;
        }

        public float Count(string id)
        {
            float count = 0;
            foreach (var item in UI_GameCanvas.controller.BackpackPanel.items)
                if (item.resourceObj != null && item.resourceObj.GetComponent<BaseObject>().ID == id) count += float.Parse(item.countTxt.text, CultureInfo.InvariantCulture);
            return count;
        }
    }
}
