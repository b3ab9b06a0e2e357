using System;
using System.Collections.Generic;

public static class ExtensionMethods
{
	// Use a class-level instance because creating too many random objects too quickly results in poor distributions
	private static readonly Random random = new Random();
	 
	// Shuffle a list in situ, using Knuth-Fisher-Yates
	public static void Shuffle<T>(this IList<T> list)
	{
	    int n = list.Count;
	    while (n > 1)
	    {
	        n--; // decrement BEFORE, as array sizes are +1 versus the limit of the random function
	        // k runs over 0..n inclusive, so an element may stay in place. Lists of 0 or 1 items
	        // are left unchanged.
	        int k = ExtensionMethods.random.Next(n + 1);
	        T value = list[k];
	        list[k] = list[n];
	        list[n] = value;
	    }
	}
}
