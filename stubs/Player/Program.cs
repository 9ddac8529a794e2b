// Stand-in for the Unity player on the phone: loads the first scene, runs the frame loop and reads
// typed input, one command a line (see README): screen, point, click, type, slide, pick, key escape,
// say, head nod|shake, wait, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VrPlayer.Player
{
    public class PlayerHost
    {
        public const string FirstScene = "MainUI";
        readonly TextWriter output;
        List<GameObject> hovered = new List<GameObject>();

        public bool Ended { get; private set; }

        public PlayerHost(TextWriter output)
        {
            this.output = output;
            AndroidJavaObject.Define("com.unity3d.player.UnityPlayer", new UnityPlayerClass { currentActivity = new PhoneActivity() }, null);
            EngineLoop.SceneBuilder = SceneTable.Build;
            EngineLoop.SceneLoaded += scene =>
            {
                if (scene != SceneTable.PortraitApp) return;
                output.WriteLine("Start: back to the phone's portrait app; the player ends.");
                Ended = true;
            };
        }

        public void Start()
        {
            EngineLoop.BuildScene(FirstScene);
            EngineLoop.Run(0.5f);
        }

        /// <summary>Runs one command; false once the run has ended.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return !Ended;
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1] : string.Empty;
            string rest = words.Length > 2 ? words[2] : string.Empty;
            switch (words[0])
            {
                case "screen":
                    output.Write(Screen.Print());
                    return !Ended;
                case "wait":
                    EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return !Ended;
                case "quit":
                    EngineLoop.Quit();
                    Ended = true;
                    return false;
                case "key":
                    if (arg != "escape") return Fail("only 'key escape' is known");
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "say":
                    if (arg.Length == 0) return Fail("say TEXT");
                    Singleton<VoiceManager>.Instance.OnSpeech(line.Substring(4).Trim());
                    break;
                case "head":
                    if (arg != "nod" && arg != "shake") return Fail("head nod or head shake");
                    Head.Move(arg == "nod");
                    return !Ended;
                case "point":
                case "click":
                case "type":
                case "slide":
                case "pick":
                    GameObject target = Point(arg);
                    if (target == null) return Fail("nothing shown at " + arg);
                    if (words[0] != "point" && !Act(words[0], target, rest)) return !Ended;
                    break;
                default:
                    return Fail("commands: screen, point PATH, click PATH, type PATH TEXT, slide PATH VALUE, pick PATH INDEX, key escape, say TEXT, head nod|shake, wait SECONDS, quit");
            }
            EngineLoop.Step();
            return !Ended;
        }

        /// <summary>Moves the pointer (the gaze) onto the object at the path: it enters each object on the
        /// way, so what a prefab shows on hover appears, and leaves the ones it was over before; the gaze's
        /// ray hits the object.</summary>
        GameObject Point(string path)
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            List<GameObject> now = new List<GameObject>();
            GameObject target = Screen.Find(path, go =>
            {
                now.Add(go);
                if (!hovered.Contains(go)) ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerEnterHandler);
            });
            for (int i = hovered.Count - 1; i >= 0; i--)
            {
                if (hovered[i] && !now.Contains(hovered[i])) ExecuteEvents.Execute(hovered[i], pointer, ExecuteEvents.pointerExitHandler);
            }
            hovered = now;
            Physics.GazeTarget = target == null ? null : target.transform;
            return target;
        }

        bool Fail(string message)
        {
            output.WriteLine("? " + message);
            return !Ended;
        }

        /// <summary>What the input module does for a tap, a typed text, a slider drag or a pick.</summary>
        bool Act(string verb, GameObject target, string value)
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            switch (verb)
            {
                case "click":
                    if (!Raycastable(target)) return Fail("not clickable: " + target.name);
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerDownHandler);
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerUpHandler);
                    if (ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerClickHandler) == null) return Fail("nothing answers a click on " + target.name);
                    return true;
                case "type":
                    InputField input = target.GetComponent<InputField>();
                    if (input == null) return Fail(target.name + " is no input field");
                    input.ActivateInputField();
                    input.text = value;
                    input.DeactivateInputField();
                    return true;
                case "slide":
                    Slider slider = target.GetComponent<Slider>();
                    if (slider == null) return Fail(target.name + " is no slider");
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.beginDragHandler);
                    slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.endDragHandler);
                    return true;
                default:
                    Dropdown dropdown = target.GetComponent<Dropdown>();
                    if (dropdown == null) return Fail(target.name + " is no dropdown");
                    dropdown.value = int.Parse(value);
                    return true;
            }
        }

        /// <summary>A tap reaches an object only while no CanvasGroup above it blocks rays and its graphic takes them.</summary>
        static bool Raycastable(GameObject target)
        {
            Graphic g = target.GetComponent<Graphic>();
            if (g != null && !g.raycastTarget) return false;
            // Unity's graphic raycast stops climbing at a CanvasGroup with ignoreParentGroups set;
            // this loop checks every ancestor up to the root.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.blocksRaycasts) return false;
                }
            }
            return true;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerHost player = new PlayerHost(Console.Out);
            player.Start();
            string line;
            while (!player.Ended && (line = Console.In.ReadLine()) != null)
            {
                if (!player.Execute(line)) break;
            }
            if (!player.Ended) EngineLoop.Quit();
            return 0;
        }
    }
}
