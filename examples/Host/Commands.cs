// The host's typed commands: tap, send, wait, show, gui, key, mouse, hold, release, drag, load,
// quit. Each command runs the frames it needs; the engine prints scene loads, log lines and URLs.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static class Commands
    {
        public static GameServer Server { get; private set; }

        /// <summary>
        /// Starts the game server stand-in once, registers the scenes and boots scene 0 with its
        /// profile and PlayerPrefs in dataDir.
        /// </summary>
        public static void Start(string dataDir)
        {
            Engine.Reset();
            Application.persistentDataPath = dataDir;
            if (Server == null)
            {
                Server = new GameServer();
                Server.Start();
            }
            Scenes.Register();
            Application.LoadLevel(0);
            Engine.Run(0.1f);
        }

        public static void Stop()
        {
            if (Server != null)
                Server.Stop();
            Server = null;
        }

        /// <summary>
        /// Runs one command line; false for quit.
        /// </summary>
        public static bool Run(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
                return true;
            string rest = line.Trim().Substring(words[0].Length).Trim().Trim('"');
            switch (words[0])
            {
                case "tap":
                    Tap(rest);
                    break;
                case "send":
                    Send(words[1], words[2], words.Count > 3 ? words[3] : null);
                    break;
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    foreach (string shown in Show())
                        Engine.Output(shown);
                    break;
                case "gui":
                    GUILayout.Press(rest);
                    Engine.Step();
                    break;
                case "key":
                    Input.PressKey(words[1]);
                    Engine.Step();
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    Engine.Step();
                    break;
                case "hold":
                case "release":
                    Input.Hold(words[0] == "hold");
                    Engine.Step();
                    break;
                case "drag":
                    Drag(Number(words[1]));
                    break;
                case "load":
                    Application.LoadLevel(rest);
                    Engine.Step();
                    break;
                case "quit":
                    return false;
                default:
                    Engine.Output("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Taps an object as NGUI would: only an active one whose collider and button, where it
        /// has them, are enabled. The tap is also a mouse click in its frame.
        /// </summary>
        public static bool Tap(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Engine.Output("no active object: " + name);
                return false;
            }
            Collider collider = go.GetComponent<Collider>();
            UIButton button = go.GetComponent<UIButton>();
            if ((collider != null && !collider.enabled) || (button != null && !button.isEnabled))
            {
                Engine.Output("disabled: " + name);
                return false;
            }
            Engine.Later(() => go.SendMessage("OnClick"));
            Input.Click();
            Engine.Step();
            return true;
        }

        /// <summary>
        /// Sends a message to an active object; the argument is an active object of that name, a
        /// number, a bool or else the text.
        /// </summary>
        public static void Send(string name, string function, string argument)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Engine.Output("no active object: " + name);
                return;
            }
            GameObject named = argument == null ? null : GameObject.Find(argument);
            object value = argument;
            int number;
            bool flag;
            if (named != null)
                value = named;
            else if (int.TryParse(argument, out number))
                value = number;
            else if (bool.TryParse(argument, out flag))
                value = flag;
            Engine.Later(() => go.SendMessage(function, value));
            Engine.Step();
        }

        /// <summary>
        /// Drags the active scroll view by dx, then ends the drag.
        /// </summary>
        public static void Drag(float dx)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                UIScrollView view = go.GetComponent<UIScrollView>();
                if (view == null || !go.activeInHierarchy)
                    continue;
                view.MoveRelative(new Vector3(dx, 0f, 0f));
                if (view.onDragFinishedOut != null)
                    view.onDragFinishedOut();
                break;
            }
            Engine.Step();
        }

        /// <summary>
        /// What a player would see: the scene, each active object's label text or sprite name,
        /// the GUI labels and the pending notifications.
        /// </summary>
        public static List<string> Show()
        {
            List<string> lines = new List<string>();
            lines.Add("scene: " + Application.loadedLevelName);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                UILabel label = go.GetComponent<UILabel>();
                UISprite sprite = go.GetComponent<UISprite>();
                UIButton button = go.GetComponent<UIButton>();
                string state = button != null && !button.isEnabled ? " (disabled)" : string.Empty;
                if (label != null && !string.IsNullOrEmpty(label.text))
                    lines.Add("  " + go.name + ": " + label.text + state);
                else if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                    lines.Add("  " + go.name + " [" + sprite.spriteName + "]" + state);
                else if (go.GetComponent<UIButtonMessage>() != null)
                    lines.Add("  " + go.name + " (button)" + state);
            }
            foreach (string text in GUILayout.Labels)
                lines.Add("  gui: " + text);
            foreach (ELANNotification notification in ELANManager.Pending)
                lines.Add("  notification " + notification.Id + ": " + notification.Title + " - " + notification.Message);
            return lines;
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            string word = null;
            bool quoted = false;
            foreach (char c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    word = word ?? string.Empty;
                }
                else if (c == ' ' && !quoted)
                {
                    if (word != null)
                        words.Add(word);
                    word = null;
                }
                else
                {
                    word = (word ?? string.Empty) + c;
                }
            }
            if (word != null)
                words.Add(word);
            return words;
        }
    }
}
