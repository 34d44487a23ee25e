using System;
using UnityEngine;

public static class Dispatch {
	public static void after(MonoBehaviour owner, float seconds, Action action) {
		throw new System.NotImplementedException();
	}
}
