// Stand-in for UnityEngine's script attributes: markers only, the stand-in engine reads SerializeField and RuntimeInitializeOnLoadMethod.
using System;

namespace UnityEngine
{
    public class PropertyAttribute : Attribute { }
    public class SerializeField : Attribute { }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class ExecuteInEditMode : Attribute { }
    public class SelectionBaseAttribute : Attribute { }
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEditor
{
    public class CanEditMultipleObjects : System.Attribute { }
}
