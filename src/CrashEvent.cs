using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raised with the crash site when a wagon crashes.
/// </summary>
[Serializable]
public class CrashEvent : UnityEvent<Transform> { }
