using UnityEngine;

namespace LevelEditor {
public class OutlineObjectUnderCursor : MonoBehaviour {
}
}
