/*
 * Asset describing an item that adds models at ball joints, each with position and rotation
 * offsets and a hidden flag, plus an optional texture. MainData builds separate lists that leave
 * out ballOnly items.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ObjectData : ScriptableObject
{
    public enum Status
    {
        Disable,
        Enable,
        EnableInDefault
    }

    [Serializable]
    public class Addition
    {
        public GameObject model;
        public CountryBallBase.Joint joint;
        public bool hidden;
        public Vector3 position;
        public Vector3 rotation;
    }

    public enum ObjectType
    {
        None,
        Decoration,
        Tool,
        Full
    }

    public ObjectType objectType = ObjectType.None;
    public Addition[] additions;
    public Texture2D additionalTexture;
    public bool ballOnly;
}
