// Plain stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts (messages run by StandIn).
using System;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal Action awakeMessage;
        internal Action startMessage;
        internal Action updateMessage;
        internal Action lateUpdateMessage;
    }
}
