// Stand-in for the Unity engine (UnityEngine): static helpers Random (on System.Random), Debug (quiet) and LayerMask (layer names get stable indexes).
using System;
using System.Collections.Generic;

namespace UnityEngine {

public static class Random {
	static System.Random random = new System.Random();

	public static void InitState(int seed) {
		random = new System.Random(seed);
	}

	// Engine.Boot: a new unseeded generator
	internal static void Reset() {
		random = new System.Random();
	}

	public static float value { get { return (float)random.NextDouble(); } }

	// min and max inclusive
	public static float Range(float min, float max) {
		return min + (float)random.NextDouble() * (max - min);
	}

	// max exclusive
	public static int Range(int min, int max) {
		if (min < max) {
			return random.Next(min, max);
		}
		if (min > max) {
			return random.Next(max + 1, min + 1);
		}
		return min;
	}
}

public static class Debug {
	public static void Log(object message) {
	}

	public static void LogError(object message) {
		Console.Error.WriteLine(message);
	}
}

public struct LayerMask {
	static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

	// "Default" is layer 0; every other name gets the next free index from 8 on, kept until Reset.
	public static int NameToLayer(string layerName) {
		if (layerName == "Default") {
			return 0;
		}
		int layer;
		if (!layers.TryGetValue(layerName, out layer)) {
			layer = 8 + layers.Count;
			layers[layerName] = layer;
		}
		return layer;
	}

	// Engine.Boot
	internal static void Reset() {
		layers.Clear();
	}
}

}
