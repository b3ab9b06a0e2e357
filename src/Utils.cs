using System;
using UnityEngine;

public class Utils
{
	
	/// <summary>
	/// Randomizes the built in array.
	/// </summary>
	public static void RandomizeBuiltinArray(int[] arr) {
		// Fisher-Yates. Range's int upper bound is exclusive, so i + 1 lets r equal i.
		for (int i = arr.Length - 1; i > 0; i--) {
			int r = UnityEngine.Random.Range(0, i + 1);
			int tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}
	
}
