// Player input: applies one line of an input file (click, tap, drag, down, up, key, type, gui, focus) to the stand-in engine, as a player would act;
// Frame moves the pointers that are held or dragging, once a frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Host
    {
        // A pointer held on an object from down to up (a touch and mouse button 0); a drag moves it evenly from `from` to `to` over `moves` frames.
        class Pointer
        {
            public GameObject target;
            public PointerEventData data;
            public Vector2 from, to;
            public int frame, moves = -1;
        }

        static readonly List<Pointer> pointers = new List<Pointer>();
        static int nextId;

        public static void Apply(string line)
        {
            string[] parts = line.Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1] : "";
            string[] a = arg.Split(' ');
            int i = 1;
            Console.WriteLine("> " + line);
            switch (parts[0])
            {
                case "click": Tap(arg, new Vector2(Screen.width / 2f, Screen.height / 2f)); break;
                case "tap": Vector2? at = Point(a, ref i); if (at != null) Tap(a[0], at.Value); break;
                case "drag":
                    Vector2? from = Point(a, ref i), to = Point(a, ref i);
                    float seconds = i < a.Length ? float.Parse(a[i], CultureInfo.InvariantCulture) : 0.5f;
                    Pointer p = from != null && to != null ? Down(a[0], from.Value) : null;
                    if (p == null) break;
                    p.to = to.Value;
                    p.moves = Math.Max(1, (int)Math.Round(seconds / Engine.deltaTime));
                    p.data.dragging = true;
                    ExecuteEvents.Execute(p.target, p.data, ExecuteEvents.beginDragHandler);
                    break;
                case "down": at = Point(a, ref i); if (at != null) Down(a[0], at.Value); break;
                case "up":
                    GameObject target = Find(arg, false);
                    Pointer held = pointers.Find(h => h.target == target && h.moves < 0);
                    if (held != null) Up(held);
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
            GameObject target = Find(name, false);
            if (target == null) return;
            Input.Press(KeyCode.Mouse0);
            Touch(position, TouchPhase.Began);
            PointerEventData data = Press(target, position);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Once a frame, before the engine's step: a drag moves one step (then rests a frame and lifts); a held pointer stays; each adds its touch.</summary>
        public static void Frame()
        {
            foreach (Pointer p in pointers.ToArray())
            {
                p.data.delta = Vector2.zero;
                if (p.frame > 0 && p.frame <= p.moves)
                {
                    Vector2 position = Vector2.Lerp(p.from, p.to, (float)p.frame / p.moves);
                    p.data.delta = position - p.data.position;
                    Input.mousePosition = p.data.position = position;
                    ExecuteEvents.Execute(p.target, p.data, ExecuteEvents.dragHandler);
                }
                if (p.moves >= 0 && p.frame == p.moves + 2) Up(p);
                else Touch(p.data.position, p.frame == 0 ? TouchPhase.Began : p.data.delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved);
                p.frame++;
            }
        }

        static Pointer Down(string name, Vector2 position)
        {
            GameObject target = Find(name, false);
            if (target == null) return null;
            Input.SetKey(KeyCode.Mouse0, true);
            var p = new Pointer { target = target, from = position, data = Press(target, position) };
            pointers.Add(p);
            return p;
        }

        /// <summary>A new pointer pressed on target at position: the mouse moves there and the target's handlers get pointer down.</summary>
        static PointerEventData Press(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current) { pointerId = nextId++, position = position, pressPosition = position };
            Input.mousePosition = position;
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            return data;
        }

        static void Up(Pointer p)
        {
            pointers.Remove(p);
            p.data.delta = Vector2.zero;
            if (p.data.dragging) ExecuteEvents.Execute(p.target, p.data, ExecuteEvents.endDragHandler);
            ExecuteEvents.Execute(p.target, p.data, ExecuteEvents.pointerUpHandler);
            if (pointers.Count == 0) Input.SetKey(KeyCode.Mouse0, false);
            Touch(p.data.position, TouchPhase.Ended);
        }

        static void Touch(Vector2 position, TouchPhase phase)
        {
            Touch[] touches = Input.touches;
            Array.Resize(ref touches, touches.Length + 1);
            touches[touches.Length - 1] = new Touch { position = position, phase = phase };
            Input.touches = touches;
        }

        /// <summary>A point of an input line from a[i] on: `X Y`, or `@TARGET` where the main camera sees TARGET (the middle of its body: the sphere
        /// collider on it or above it, as a held sign's ball; else its position).</summary>
        static Vector2? Point(string[] a, ref int i)
        {
            if (!a[i].StartsWith("@")) return new Vector2(float.Parse(a[i++], CultureInfo.InvariantCulture), float.Parse(a[i++], CultureInfo.InvariantCulture));
            GameObject target = Find(a[i++].Substring(1), true);
            if (target == null) return null;
            SphereCollider body = target.GetComponentInParent<SphereCollider>();
            Vector3 at = body != null ? body.transform.TransformPoint(body.center) : target.transform.position;
            Vector2 seen = Camera.main.WorldToScreenPoint(at);
            RaycastHit globe;
            bool hidden = Physics.Raycast(Camera.main.ScreenPointToRay(seen), out globe, 9999, 1 << LayerMask.NameToLayer("BG")) && globe.distance < Vector3.Distance(Camera.main.transform.position, at);
            Console.WriteLine("  " + a[i - 1] + " at " + seen.x.ToString("0", CultureInfo.InvariantCulture) + " " + seen.y.ToString("0", CultureInfo.InvariantCulture) + (hidden ? ", behind the globe" : ""));
            return seen;
        }

        /// <summary>NAME or NAME#k: the k-th (from 1) active object in hierarchy order with that name; byType, first those holding a component of
        /// that type (so @Alien is the boss, not its crisis icon).</summary>
        static GameObject Find(string spec, bool byType)
        {
            int hash = spec.LastIndexOf('#');
            string name = hash > 0 ? spec.Substring(0, hash) : spec;
            int nth = hash > 0 ? int.Parse(spec.Substring(hash + 1)) : 1;
            foreach (Func<Transform, bool> match in byType ? new Func<Transform, bool>[] { t => t.GetComponent(name) != null, t => t.name == name } : new Func<Transform, bool>[] { t => t.name == name })
            {
                int k = nth;
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    GameObject found = root.parent == null ? Walk(root, match, ref k) : null;
                    if (found != null) return found;
                }
            }
            Debug.LogWarning("Input: no active object " + spec);
            return null;
        }

        static GameObject Walk(Transform t, Func<Transform, bool> match, ref int k)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if (match(t) && --k == 0) return t.gameObject;
            foreach (Transform child in t)
            {
                GameObject found = Walk(child, match, ref k);
                if (found != null) return found;
            }
            return null;
        }
    }
}
