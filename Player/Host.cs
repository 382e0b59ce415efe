// Player input: applies one line of an input file (click, tap, key, type, gui, focus) to the stand-in engine, as a player would act.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Host
    {
        public static void Apply(string line)
        {
            string[] parts = line.Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1] : "";
            Console.WriteLine("> " + line);
            switch (parts[0])
            {
                case "click": Tap(arg, new Vector2(Screen.width / 2f, Screen.height / 2f)); break;
                case "tap":
                    string[] a = arg.Split(' ');
                    Tap(a[0], new Vector2(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture)));
                    break;
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "type": GUI.HostType(arg); break;
                case "gui": GUI.HostClick(arg); break;
                case "focus": Engine.Focus(bool.Parse(arg)); break;
                default: throw new FormatException("Unknown input: " + line);
            }
        }

        /// <summary>A tap on a named object at a screen point: pointer down, up and click to its handlers, a touch and mouse button 0 this frame.</summary>
        public static void Tap(string name, Vector2 position)
        {
            GameObject target = GameObject.Find(name);
            if (target == null) { Debug.LogWarning("Input: no active object named " + name); return; }
            Input.mousePosition = position;
            Input.Press(KeyCode.Mouse0);
            Input.touches = new[] { new Touch { position = position, phase = TouchPhase.Began } };
            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }
    }
}
