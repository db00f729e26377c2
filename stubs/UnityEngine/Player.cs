// The device (stand-in only, no Unity counterpart): boots the build's level 0, steps frames of
// 1/30 s, turns typed input lines into touches, keys, NGUI clicks and IMGUI presses, and prints
// the screen. Everything the game logs is printed as it happens, with each state change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        static TextWriter output = Console.Out;
        static Queue<List<Action>> frameInput = new Queue<List<Action>>();
        static string pendingClick;
        static string lastState;
        static bool firstFrame;
        static bool quitting;

        public static TextWriter Out
        {
            get { return output; }
            set { output = value ?? Console.Out; }
        }

        /// <summary>True until the game or a `quit` line ends the run.</summary>
        public static bool Running { get { return !quitting; } }

        public static void Print(string line)
        {
            output.WriteLine(line);
        }

        /// <summary>Starts the game as Unity does: level 0 is loaded before the first frame.
        /// PlayerPrefs are kept in playerprefs.xml in the given folder.</summary>
        public static void Boot(string folder)
        {
            Engine.Reset();
            AssetFormat.Reset();
            Time.now = 0f;
            Time.frame = 0;
            Input.touches.Clear();
            Input.keysHeld.Clear();
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            GUI.drawnButtons.Clear();
            GUI.pendingPress = null;
            frameInput.Clear();
            pendingClick = null;
            stateOwner = null;
            lastState = null;
            firstFrame = true;
            quitting = false;
            Application.quitRequested = false;
            // Sets the random seed to 1 on every boot, so each run draws the same numbers, whereas
            // Unity seeds its generator with a value that differs from run to run.
            Random.seed = 1;
            PlayerPrefs.Open(folder);
            Engine.LoadLevel(0);
        }

        #region Frames
        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quitting; ++i)
            {
                Step();
            }
        }

        static void Step()
        {
            if (!firstFrame)
            {
                Time.frame++;
                Time.now += Time.Step;
            }
            firstFrame = false;

            ApplyInput();
            Engine.LoadPendingLevel();
            Engine.StartPending();
            if (pendingClick != null)
            {
                string name = pendingClick;
                pendingClick = null;
                Click(name);
            }
            // FixedUpdate is called exactly once per stepped frame here, while Unity calls it zero
            // or more times per frame, as its fixed timestep requires.
            Engine.CallAll("FixedUpdate");
            Engine.CallAll("Update");
            Engine.RunInvokes();
            Engine.RunCoroutines();
            Engine.UpdateAnimators();
            Engine.CallAll("LateUpdate");
            GUI.drawnButtons.Clear();
            // OnGUI is called once per frame here, while Unity calls it several times per frame,
            // once for each GUI event such as layout, repaint and input.
            Engine.CallAll("OnGUI");
            Engine.FlushDestroyed();
            WatchState();

            if (Application.quitRequested && !quitting)
            {
                Quit();
            }
        }

        static void ApplyInput()
        {
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            for (int i = Input.touches.Count - 1; i >= 0; --i)
            {
                Touch t = Input.touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    Input.touches.RemoveAt(i);
                    continue;
                }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                Input.touches[i] = t;
            }
            if (frameInput.Count > 0)
            {
                foreach (Action a in frameInput.Dequeue())
                {
                    a();
                }
            }
        }

        static void Queue(int frame, Action action)
        {
            while (frameInput.Count <= frame)
            {
                frameInput.Enqueue(new List<Action>());
            }
            int i = 0;
            foreach (List<Action> list in frameInput)
            {
                if (i++ == frame)
                {
                    list.Add(action);
                    break;
                }
            }
        }

        static void Quit()
        {
            quitting = true;
            Application.quitRequested = true;
            Engine.CallAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
        #endregion

        #region Input
        static void Down(float x, float y)
        {
            Touch t = new Touch();
            t.fingerId = 0;
            t.position = new Vector2(x, y);
            t.tapCount = 1;
            t.deltaTime = Time.deltaTime;
            t.phase = TouchPhase.Began;
            Input.touches.Clear();
            Input.touches.Add(t);
        }

        static void Move(float x, float y)
        {
            if (Input.touches.Count == 0)
            {
                Down(x, y);
                return;
            }
            Touch t = Input.touches[0];
            t.deltaPosition = new Vector2(x, y) - t.position;
            t.position = new Vector2(x, y);
            t.phase = TouchPhase.Moved;
            Input.touches[0] = t;
        }

        static void Up()
        {
            if (Input.touches.Count == 0)
            {
                return;
            }
            Touch t = Input.touches[0];
            t.phase = TouchPhase.Ended;
            Input.touches[0] = t;
        }

        /// <summary>A touch that begins in one frame and ends in the next.</summary>
        public static void Tap(float x, float y)
        {
            Queue(0, delegate { Down(x, y); });
            Queue(1, Up);
            Frames(2);
        }

        /// <summary>Touches down, or moves the finger already down.</summary>
        public static void Hold(float x, float y)
        {
            bool down = Input.touches.Count > 0;
            Queue(0, delegate { if (down) Move(x, y); else Down(x, y); });
            Frames(1);
        }

        public static void Release()
        {
            Queue(0, Up);
            Frames(1);
        }

        public static void Key(KeyCode key)
        {
            Queue(0, delegate { Input.keysDown.Add(key); Input.keysHeld.Add(key); });
            Queue(1, delegate { Input.keysHeld.Remove(key); Input.keysUp.Add(key); });
            Frames(2);
        }

        /// <summary>An NGUI click on the active object of that name, delivered in the next frame.</summary>
        public static void ClickOn(string name)
        {
            pendingClick = name;
            Frames(1);
        }

        /// <summary>Presses the IMGUI button with that label at the next OnGUI that draws it,
        /// waiting up to ten seconds for it.</summary>
        public static void PressGui(string label)
        {
            GUI.pendingPress = label;
            for (int i = 0; i < 300 && GUI.pendingPress != null && !quitting; ++i)
            {
                Step();
            }
            if (GUI.pendingPress != null)
            {
                Print("gui: no button " + label);
                GUI.pendingPress = null;
            }
        }

        static void Click(string name)
        {
            GameObject target = null;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    target = go;
                }
            }
            if (target == null)
            {
                Print("click: no active object " + name);
                return;
            }
            Collider col = target.GetComponent<Collider>();
            if (col != null && !col.enabled)
            {
                Print("click: " + name + " is disabled");
                return;
            }
            Print("click: " + name);
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        #endregion

        #region Screen
        // The game's state machine: the live component with a CurrentState, found once.
        static Component stateOwner;

        static string CurrentState()
        {
            if (stateOwner == null)
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour && c.GetType().GetProperty("CurrentState") != null)
                        {
                            stateOwner = c;
                        }
                    }
                }
                if (stateOwner == null)
                {
                    return "none";
                }
            }
            object state = stateOwner.GetType().GetProperty("CurrentState").GetValue(stateOwner, null);
            return state != null ? state.GetType().Name : "none";
        }

        static void WatchState()
        {
            string state = CurrentState();
            if (state != lastState)
            {
                lastState = state;
                Print("state: " + state);
            }
        }

        static string Describe(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            bool clickable = false;
            foreach (Component c in go.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                foreach (string prop in new string[] { "text", "spriteName" })
                {
                    PropertyInfo p = c.GetType().GetProperty(prop, BindingFlags.Instance | BindingFlags.Public);
                    if (p != null && p.PropertyType == typeof(string))
                    {
                        Behaviour b = c as Behaviour;
                        string value = (string)p.GetValue(c, null);
                        if (b != null && !b.enabled)
                        {
                            continue;
                        }
                        sb.Append(prop == "text" ? " \"" + value + "\"" : " [" + value + "]");
                    }
                }
                PropertyInfo bar = c.GetType().GetProperty("value", BindingFlags.Instance | BindingFlags.Public);
                if (bar != null && bar.PropertyType == typeof(float))
                {
                    sb.Append(" {").Append(((float)bar.GetValue(c, null)).ToString("0.##", CultureInfo.InvariantCulture)).Append('}');
                }
                if (c is MonoBehaviour && Messages.FindMethod(c.GetType(), "OnClick") != null)
                {
                    clickable = true;
                }
            }
            if (clickable)
            {
                Collider col = go.GetComponent<Collider>();
                sb.Append(col != null && !col.enabled ? " (button, disabled)" : " (button)");
            }
            return sb.ToString();
        }

        static bool Write(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.m_active)
            {
                return false;
            }
            StringBuilder inner = new StringBuilder();
            bool any = false;
            foreach (Transform child in go.transform.children)
            {
                any |= Write(child.gameObject, depth + 1, inner);
            }
            string own = Describe(go);
            if (own.Length == 0 && !any)
            {
                return false;
            }
            sb.Append(new string(' ', 2 * depth)).Append(go.name).Append(own).Append('\n');
            sb.Append(inner);
            return true;
        }

        /// <summary>The current game state, the live UI objects with their texts and sprites, and the
        /// IMGUI buttons drawn in the last frame.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("--- screen: level ").Append(Engine.loadedLevelName).Append(", state ").Append(CurrentState()).Append(" ---\n");
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transform.m_parent == null)
                {
                    Write(go, 0, sb);
                }
            }
            foreach (Behaviour b in Engine.ActiveBehaviours())
            {
                Animator animator = b as Animator;
                string state = animator != null ? animator.CurrentStateName() : null;
                if (state != null)
                {
                    sb.Append("animator ").Append(animator.transform.root.name).Append('/').Append(animator.name).Append(": ").Append(state).Append('\n');
                }
            }
            if (GUI.drawnButtons.Count > 0)
            {
                sb.Append("gui buttons: ").Append(string.Join(", ", GUI.drawnButtons)).Append('\n');
            }
            sb.Append("---");
            return sb.ToString();
        }
        #endregion

        /// <summary>Runs one typed line (DESIGN.md, "Device and host"). Returns false once the run has ended.</summary>
        public static bool Run(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return Running;
            }
            Print("> " + line.Trim());
            string arg = words.Length > 1 ? words[1].Trim() : "";
            float x = Screen.width / 2f;
            float y = Screen.height / 2f;
            if ((words[0] == "tap" || words[0] == "hold") && arg.Length > 0)
            {
                string[] xy = arg.Split(' ');
                x = float.Parse(xy[0], CultureInfo.InvariantCulture);
                y = float.Parse(xy[1], CultureInfo.InvariantCulture);
            }
            switch (words[0])
            {
                case "frames": Frames(int.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Time.Step)); break;
                case "tap": Tap(x, y); break;
                case "hold": Hold(x, y); break;
                case "release": Release(); break;
                case "click": ClickOn(arg); break;
                case "gui": PressGui(arg); break;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
                case "show": Print(Show()); break;
                case "quit": if (!quitting) Quit(); break;
                default: Print("unknown line: " + line); break;
            }
            return Running;
        }
    }
}
