/*
 * Forces GC.Collect every frameFreq frames once the game has started.
 */
using UnityEngine;
using System;
class GarbageCollector : MonoBehaviour {
	public int frameFreq = 30; // Run every X frames
	void Update() {
		if ( Setup.Instance._gameStarted && Time.frameCount % frameFreq == 0 ) {
			GC.Collect();
		}
	}
}
