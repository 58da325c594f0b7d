/*
 * Builds the game's scene in code: it creates the camera, the two canvases, the share camera, the
 * borders, the background and the GameManager object, then steps one frame. Execute then runs one
 * typed command at a time. Most verbs step a frame before acting and another after, so each input
 * lands on a settled scene and its effects show. Find, tap and Show all walk the same active tree
 * in the order objects were added, so the dialog added last wins a name clash. Show prints the
 * canvases' UI state, the world's children, the ball sprite and the game state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Scripts.Logic.GameObjects;
using Scripts.UI;

namespace Player
{
    /// <summary>
    /// Builds the scene's root objects as the game's scene holds them and runs the typed commands.
    /// </summary>
    public class Session
    {
        private readonly TextWriter _out;

        public Session(TextWriter output)
        {
            _out = output;
        }

        public void Open()
        {
            // The Glitch and LoFiPalette effects are added so game code that asks the camera for
            // them finds them, then switched off; z -10 puts the camera in front of sprites at z
            // 0.
            GameObject camera = Root("camera", typeof(Camera), typeof(FollowTarget), typeof(CameraColorfulStyle),
                typeof(Colorful.Glitch), typeof(Colorful.LoFiPalette));
            camera.transform.position = new Vector3(0, 0, -10);
            camera.GetComponent<Colorful.Glitch>().enabled = false;
            camera.GetComponent<Colorful.LoFiPalette>().enabled = false;
            Root("Canvas", typeof(RectTransform), typeof(Canvas));
            Root("ShareCanvas", typeof(RectTransform), typeof(Canvas));
            Root("ShareCamera", typeof(Camera));
            // The borders sit just outside y = ±5.2; GameObject.Find reaches them by name
            // afterwards only because they are active root objects.
            Root("topBorder", typeof(Border), typeof(BoxCollider2D)).transform.position = new Vector3(0, 5.2f, 0);
            Root("bottomBorder", typeof(Border), typeof(BoxCollider2D)).transform.position = new Vector3(0, -5.2f, 0);
            GameObject.Find("topBorder").GetComponent<Border>().BoardType = Border.BoarderType.Up;
            GameObject.Find("bottomBorder").GetComponent<Border>().BoardType = Border.BoarderType.Down;
            GameObject.Find("topBorder").tag = "Boarder";
            GameObject.Find("bottomBorder").tag = "Boarder";

            GameObject background = new GameObject("background");
            // The background stays inactive while its sprite array is set, because Unity runs
            // Awake on an inactive object only when it is switched on, so Background sees _bgs
            // already filled.
            background.SetActive(false);
            background.AddComponent<Background>()._bgs = new Sprite[] { (Sprite)Resources.Load("Background/bg_1", typeof(Sprite)) };
            background.SetActive(true);

            // The GameManager object is switched on last, once its ShareSDK reference is set, so
            // Awake sees the scene as Unity loads it.
            GameObject manager = new GameObject("GameManager");
            manager.SetActive(false);
            GameManager gameManager = manager.AddComponent<GameManager>();
            gameManager._ssdk = manager.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
            manager.AddComponent<SoundManager>();
            manager.SetActive(true);
            // One frame here lets Start run on every new component before the first command is
            // read.
            EngineHost.Step();
        }

        /// <summary>
        /// Adds the components in the order listed.
        /// </summary>
        private static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        /// <summary>Runs one command; false once the game or the player quits.</summary>
        public bool Execute(string line)
        {
            // With a count of 3 the third word keeps the rest of the line, spaces included: "type
            // name Bob Smith" gives "type", "name" and "Bob Smith".
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            string arg = words.Length > 1 ? words[1] : string.Empty;
            // wait advances time itself, show only reads and quit leaves at once, so none of them
            // steps first.
            if (words[0] != "wait" && words[0] != "show" && words[0] != "quit")
            {
                // A person's input comes at the earliest a frame later, once what the last
                // command opened has started.
                EngineHost.Step();
            }
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" mean half a second whatever the machine's
                    // locale.
                    EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                case "click":
                    Act(arg, go => PointerInput.Click(go));
                    break;
                case "tap":
                    // The last TouchScreen in traversal order belongs to the object added most
                    // recently, so a tap goes to the topmost screen. Only a press is sent, then
                    // one frame.
                    TouchScreen touch = Active().Select(go => go.GetComponent<TouchScreen>()).LastOrDefault(t => t != null);
                    if (touch == null)
                    {
                        _out.WriteLine("no touch screen");
                        break;
                    }
                    PointerInput.Down(touch.gameObject);
                    EngineHost.Step();
                    break;
                case "type":
                    // The text is set directly to the third word onward, or to empty when there is
                    // none.
                    Act(arg, go => go.GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty);
                    break;
                case "toggle":
                    // Flips the current state, so two toggles in a row restore it.
                    Act(arg, go => go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn);
                    break;
                case "contact":
                    GameObject a = Find(arg);
                    GameObject b = words.Length > 2 ? Find(words[2]) : null;
                    if (a == null || b == null)
                    {
                        // When both objects are missing, only the first name is reported.
                        _out.WriteLine("not found: " + (a == null ? arg : words[2]));
                        break;
                    }
                    EngineHost.Contact(a, b);
                    EngineHost.Step();
                    break;
                case "key":
                    // The argument is ignored: key always sends Escape.
                    EngineHost.PressKey(KeyCode.Escape);
                    EngineHost.Step();
                    break;
                case "pause":
                case "resume":
                    EngineHost.SetPaused(words[0] == "pause");
                    EngineHost.Step();
                    break;
                case "offline":
                    // Only "on" switches offline mode on; any other word, or none, switches it
                    // off. No frame is stepped.
                    EngineHost.Offline = arg == "on";
                    break;
                case "quit":
                    return false;
                default:
                    _out.WriteLine("unknown command: " + words[0]);
                    break;
            }
            // A command that makes the game ask to quit ends the loop as well.
            return !EngineHost.QuitRequested;
        }

        /// <summary>
        /// When the name is not found, nothing runs and no frame is stepped; otherwise the action
        /// is followed by one frame so its effects show.
        /// </summary>
        private void Act(string name, Action<GameObject> action)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                _out.WriteLine("not found: " + name);
                return;
            }
            action(go);
            EngineHost.Step();
        }

        /// <summary>Every active object of the scene, depth first, in the order they were added.</summary>
        private static IEnumerable<GameObject> Active()
        {
            // Inactive roots are skipped here and inactive children in Tree, so every object
            // yielded is active along its whole parent chain.
            return EngineHost.RootObjects.Where(go => go.activeSelf).SelectMany(go => Tree(go.transform)).Select(t => t.gameObject);
        }

        private static IEnumerable<Transform> Tree(Transform t)
        {
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                if (t.GetChild(i).gameObject.activeSelf)
                {
                    foreach (Transform child in Tree(t.GetChild(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        private static string PathOf(Transform t)
        {
            // Gives the slash path from the root, e.g. "Canvas/Panel/OkButton".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>
        /// The active object of that name, or whose path ends with "A/B/C"; the last one added (the
        /// dialog on top) when several match, or the k-th of them for "NAME#k".
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('#');
            // The "/" prefix keeps suffix matches whole: "ball/_ball" matches
            // "GameObjects/ball/_ball" but not "GameObjects/xball/_ball".
            GameObject[] matches = Active().Where(go => go.name == parts[0] || PathOf(go.transform).EndsWith("/" + parts[0])).ToArray();
            // Without "#k", k is the match count, so the last match is picked; with no matches k
            // is 0 and the result is null. "#2" picks the second match in traversal order.
            int k = parts.Length > 1 ? int.Parse(parts[1]) : matches.Length;
            return k >= 1 && k <= matches.Length ? matches[k - 1] : null;
        }

        private void Show()
        {
            foreach (string root in new[] { "Canvas", "ShareCanvas" })
            {
                GameObject canvas = GameObject.Find(root);
                if (canvas != null)
                {
                    Print(canvas.transform, 0);
                }
            }
            GameObject world = GameObject.Find("GameObjects");
            if (world != null)
            {
                // Only direct children of the world root are listed, and Tree has already dropped
                // the inactive ones.
                _out.WriteLine("world: " + string.Join(" ", Tree(world.transform).Where(t => t.parent == world.transform).Select(t => t.name)));
            }
            GameObject ball = Find("ball/_ball");
            if (ball != null && ball.GetComponent<SpriteRenderer>() != null && ball.GetComponent<SpriteRenderer>().sprite != null)
            {
                _out.WriteLine("ball sprite: " + ball.GetComponent<SpriteRenderer>().sprite.name);
            }
            // Assumes GameManager.Instance exists, which Open arranges.
            _out.WriteLine("state: " + GameManager.Instance.CurrentState);
        }

        private void Print(Transform t, int depth)
        {
            // Each depth level indents two spaces, so the printout follows the hierarchy.
            string text = new string(' ', depth * 2) + t.name;
            Text label = t.GetComponent<Text>();
            if (label != null)
            {
                text += " \"" + label.text + "\"";
            }
            Button button = t.GetComponent<Button>();
            if (button != null)
            {
                text += button.interactable ? " [button]" : " [button, disabled]";
            }
            InputField input = t.GetComponent<InputField>();
            if (input != null)
            {
                text += " [input \"" + input.text + "\"]";
            }
            Toggle toggle = t.GetComponent<Toggle>();
            if (toggle != null)
            {
                text += toggle.isOn ? " [toggle on]" : " [toggle off]";
            }
            Image image = t.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                text += " (" + image.sprite.name + ")";
            }
            _out.WriteLine(text);
            // Only active children are printed, the same set Find can reach.
            for (int i = 0; i < t.childCount; i++)
            {
                if (t.GetChild(i).gameObject.activeSelf)
                {
                    Print(t.GetChild(i), depth + 1);
                }
            }
        }
    }
}
