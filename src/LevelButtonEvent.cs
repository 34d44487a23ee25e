/*
 * A serializable UnityEvent carrying a LevelButton, so it shows in the inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class LevelButtonEvent : UnityEvent<LevelButton> { }
