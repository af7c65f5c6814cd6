// Stand-in for Unity's inspector attributes UnityEngine.SerializeField and UnityEngine.HideInInspector
// (SerializeField marks a private field that Instantiate copies).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
