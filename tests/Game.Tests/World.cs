// Test helper: a fresh stand-in world per test (fresh prefs file, static state of the game's scripts back to their start), scenes built by the Player's builders.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    public static class World
    {
        /// <summary>A new world as a freshly started player: the game's statics re-initialised, Random seeded, prefs in a new temp file (or the one given).</summary>
        public static void Fresh(string prefs = null)
        {
            Engine.Reset();
            UnityEngine.Random.InitState(1);
            foreach (Type t in typeof(GameController).Assembly.GetTypes())
            {
                if (t.Namespace != null || t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer == null) continue;
                // TypeInitializer.Invoke does not run an initializer twice; a call from IL does.
                var init = new DynamicMethod("init", null, null, t, true);
                ILGenerator il = init.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                init.Invoke(null, null);
            }
            PlayerPrefs.path = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            Player.Scenes.Register();
        }

        /// <summary>Fresh world, then boots the scene through the Player's builder (SelfInit runs as at start).</summary>
        public static void Boot(string scene, string prefs = null)
        {
            Fresh(prefs);
            Engine.Boot(scene);
        }

        public static void Run(float seconds) { Engine.Run(seconds); }

        public static T Find<T>(string name) where T : Component
        {
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }

        public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }
    }
}
