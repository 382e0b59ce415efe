// The game's scenes as builder methods (what the scene files would hold, kept to what the scripts read), registered in build order.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.AddScene("opening", BuildOpening);
            SceneManager.AddScene("menu", BuildMenu);
            SceneManager.AddScene("main", BuildMain);
            SceneManager.AddScene("gameover", BuildGameOver);
        }

        /// <summary>A new GameObject under parent with the given components.</summary>
        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A new GameObject under parent holding a T, returned.</summary>
        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent, typeof(T)).GetComponent<T>();
        }

        /// <summary>A UI object (RectTransform) under parent holding a T.</summary>
        public static T UI<T>(string name, Transform parent) where T : Component
        {
            GameObject go = Node(name, parent, typeof(RectTransform));
            return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
        }

        /// <summary>The scene's main camera.</summary>
        public static Camera MainCamera(Vector3 position, Quaternion rotation)
        {
            Camera cam = Add<Camera>("Main Camera", null);
            cam.tag = "MainCamera";
            cam.transform.position = position;
            cam.transform.rotation = rotation;
            return cam;
        }
    }
}
