// The host's commands: click, set, drag, wait, show (see the README). Each click, set or drag is
// followed by one frame, as a tap is in the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each new Shell reloads the scene from scratch. Run takes one command line and returns an
    /// empty string when the command succeeds, or a one-line message when it fails or is refused.
    /// </summary>
    public class Shell
    {
        public const string SceneName = "Main";

        /// <summary>The native plugin's answers: only the plugin (here its stand-in) sends them.</summary>
        private static readonly string[] PluginAnswers = { "IAP_CallBack", "VideoAwardCallBack" };

        public Shell()
        {
            // The quit flag and the engine loop are reset before the scene is registered and
            // loaded, so a new Shell does not carry over state from an earlier run.
            Application.ResetQuit();
            EngineLoop.Restart();
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Output"));
            var scene = new Scene();
            SceneManager.RegisterScene(SceneName, scene.Build);
            SceneManager.LoadScene(SceneName);
            // Running the loop for zero time lets the scene load take effect before the first Tap.
            EngineLoop.Run(0);
            Tap(); // Unity runs the scene's Start before any input
        }

        /// <summary>Ends the run: saves PlayerPrefs as the engine does on exit.</summary>
        public void Stop()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The line is split on spaces into at most three parts, so the last part keeps its inner
        /// spaces. For example, "set Panel/Name Big Tree" gives the path "Panel/Name" and the value
        /// "Big Tree". If a required part is missing, indexing throws and the catch below reports
        /// the error.
        /// </summary>
        public string Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are treated as comments and produce no
            // output.
            if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (parts[0])
                {
                    case "click": return Click(parts[1], parts.Length > 2 ? parts[2] : null);
                    case "set": return Set(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                    case "drag": return Drag(parts[1], parts[2]);
                    case "wait":
                        // The invariant culture makes "wait 0.5" parse the same way under every
                        // system locale.
                        EngineLoop.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "show": return Show(parts.Length > 1 ? parts[1] : null);
                    default: return "error: unknown command " + parts[0];
                }
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // The loop above unwraps TargetInvocationException, so a method called by
                // reflection in Click reports the game's own exception message.
                return "error: " + e.Message;
            }
        }

        /// <summary>
        /// Advances the loop by one EngineLoop.RealStep.
        /// </summary>
        private static void Tap()
        {
            EngineLoop.Run(EngineLoop.RealStep);
        }

        /// <summary>A path of names from a root; a name also matches the game's "name_index", and "name[n]" picks the n-th of that name.</summary>
        public static GameObject Find(string path)
        {
            // Each root whose name matches the first segment is tried in turn, and the first root
            // from which the whole path resolves wins. For "Canvas/List/Row[1]", the roots Canvas
            // or Canvas_* are tried, then the child List, then the second child matching Row.
            var names = path.Trim('/').Split('/');
            var candidates = SceneManager.GetActiveScene().GetRootGameObjects().Where(r => Matches(r, names[0])).ToList();
            foreach (var root in candidates)
            {
                var t = root.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                {
                    // "name[n]": the n-th child of that name (rows made from one prefab share it)
                    string name = names[i];
                    int index = 0, open = name.LastIndexOf('[');
                    // Only a bracket after the first character counts. For "Row[2]", open is 3 and
                    // the substring is "2". For "Row[x]", TryParse fails and sets index to 0, so
                    // the name stays "Row[x]" unchanged.
                    if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index)) name = name.Substring(0, open);
                    Transform next = null;
                    for (int c = 0; c < t.childCount; c++)
                        if (Matches(t.GetChild(c).gameObject, name) && index-- == 0) { next = t.GetChild(c); break; }
                    t = next;
                }
                // t becomes null as soon as a segment has no match, in which case the next root
                // candidate is tried.
                if (t != null) return t.gameObject;
            }
            throw new Exception("no object " + path);
        }

        private static bool Matches(GameObject go, string name)
        {
            // Either an exact name or the name followed by "_" matches, so "Row" matches "Row_3"
            // but not "Rowan". A null object never matches.
            return go == null ? false : go.name == name || go.name.StartsWith(name + "_", StringComparison.Ordinal);
        }

        /// <summary>
        /// Without rest, the Button's On Click is invoked. With rest, its first word names a method
        /// on one of the object's MonoBehaviours, and the remainder of rest, if any, is its single
        /// argument.
        /// </summary>
        private string Click(string path, string rest)
        {
            var go = Find(path);
            var button = go.GetComponent<Button>();
            // The interactable and active checks apply only when the object has a Button, but then
            // they apply to both forms of click.
            if (button != null && (!button.interactable || !go.activeInHierarchy)) return "not interactable: " + path;
            if (rest == null)
            {
                if (button == null) return "error: " + path + " has no button";
                if (button.onClick.ListenerCount == 0) return "nothing happens: " + path + " has no On Click";
                button.onClick.Invoke();
                Tap();
                return string.Empty;
            }
            var words = rest.Split(new[] { ' ' }, 2);
            string method = words[0];
            // Named plugin callbacks are refused before any lookup, whatever component defines
            // them.
            if (Array.IndexOf(PluginAnswers, method) >= 0) return "refused: " + method + " is the native plugin's answer, sent by the plugin alone";
            foreach (var component in go.GetComponents<MonoBehaviour>())
            {
                // An exact arity is tried first: one parameter if an argument was given, otherwise
                // none. If that fails, any method whose parameters are all optional is accepted.
                // With "Buy 3", Buy(x) is preferred; with plain "Buy", Buy() is preferred and
                // Buy(int n = 1) is the fallback. The first component, in GetComponents order,
                // that has a match is used.
                var m = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (words.Length > 1 ? 1 : 0))
                    ?? component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().All(p => p.IsOptional));
                if (m == null) continue;
                var ps = m.GetParameters();
                // Only the first parameter receives the converted word; every other parameter gets
                // its declared default.
                var args = ps.Select((p, i) => i == 0 && words.Length > 1 ? Convert(words[1], p.ParameterType) : p.DefaultValue).ToArray();
                m.Invoke(component, args);
                Tap();
                return string.Empty;
            }
            return "error: no method " + method + " on " + path;
        }

        /// <summary>
        /// Numbers are parsed with the invariant culture, and bool.Parse accepts "true" or "false"
        /// in any letter case. Any other type is read as an object path, returning the object
        /// itself or its component of the requested type.
        /// </summary>
        private static object Convert(string arg, Type type)
        {
            if (type == typeof(string)) return arg;
            if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(arg);
            var go = Find(arg);
            if (type == typeof(GameObject)) return go;
            return go.GetComponent(type);
        }

        private string Set(string path, string value)
        {
            var go = Find(path);
            // The checks are made in order (InputField, then Toggle, then Slider), and only the
            // first one found receives the value.
            if (go.GetComponent<InputField>() is InputField input) input.text = value;
            else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
            else if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            else return "error: " + path + " takes no value";
            Tap();
            return string.Empty;
        }

        /// <summary>
        /// The first IBeginDragHandler in the source or its children is used. It needs an enabled
        /// Image with raycastTarget on the same object, and it must also implement IDragHandler and
        /// IEndDragHandler, or the casts throw and Run reports the error.
        /// </summary>
        private string Drag(string fromPath, string toPath)
        {
            var from = Find(fromPath);
            var to = Find(toPath);
            var drag = from.GetComponentsInChildren<MonoBehaviour>().OfType<IBeginDragHandler>().FirstOrDefault();
            var dragImage = drag == null ? null : ((Component)drag).GetComponent<Image>();
            if (drag == null || dragImage == null || !dragImage.raycastTarget || !dragImage.enabled) return "nothing to drag: " + fromPath;
            // The pointer position is the target's transform position.
            var data = new PointerEventData { pointerDrag = ((Component)drag).gameObject, position = to.transform.position };
            drag.OnBeginDrag(data);
            ((IDragHandler)drag).OnDrag(data);
            var image = to.GetComponent<Image>();
            var drop = to.GetComponentInParent<IDropHandler>();
            string result = string.Empty;
            // The drop handler is searched for on the target and its parents, while the raycast
            // Image and the active check are taken from the target itself. OnEndDrag runs whether
            // or not a drop happened.
            if (drop != null && image != null && image.raycastTarget && to.activeInHierarchy) drop.OnDrop(data);
            else result = "no drop target: " + toPath;
            ((IEndDragHandler)drag).OnEndDrag(data);
            Tap();
            return result;
        }

        private string Show(string path)
        {
            var sb = new StringBuilder();
            // With no path, every root is shown; otherwise only the subtree at that path.
            var roots = path == null ? SceneManager.GetActiveScene().GetRootGameObjects().ToList() : new List<GameObject> { Find(path) };
            foreach (var root in roots)
            {
                if (!root.activeInHierarchy) continue;
                // The parent's path is used as a prefix, so a subtree's lines carry full paths
                // from the root.
                string prefix = root.transform.parent == null ? string.Empty : PathOf(root.transform.parent) + "/";
                ShowTree(root, prefix, sb);
            }
            // Only the trailing newline is removed, so an empty result stays an empty string.
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Builds the path recursively from the root down, joined with "/", for example
        /// "Canvas/Panel/Title".
        /// </summary>
        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>
        /// An object that is inactive itself is skipped together with all its children. For
        /// example, a Text reading "Hello\nWorld" is printed as "Canvas/Title: Hello | World".
        /// Buttons and Toggles that are not interactable are flagged, and each Toggle's on or off
        /// state is listed.
        /// </summary>
        private static void ShowTree(GameObject go, string prefix, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            string path = prefix + go.name;
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) sb.Append(path).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
            var selectable = go.GetComponent<Selectable>();
            if ((selectable is Button || selectable is Toggle) && !selectable.interactable) sb.Append(path).Append(": [not interactable]\n");
            if (selectable is Toggle toggle) sb.Append(path).Append(": [").Append(toggle.isOn ? "on" : "off").Append("]\n");
            for (int i = 0; i < go.transform.childCount; i++) ShowTree(go.transform.GetChild(i).gameObject, path + "/", sb);
        }
    }
}
