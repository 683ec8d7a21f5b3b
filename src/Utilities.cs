/*
 * Static helpers for list shuffling, float and angle maths, and collecting components across a
 * GameObject hierarchy; the shuffle draws from one shared random generator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utilities {

  static System.Random rng = new System.Random();

  /// <summary>
  /// Fisher–Yates: walks n down from the end and swaps each slot with a random index at or below
  /// it, so lists of 0 or 1 items are left unchanged.
  /// </summary>
  public static void Shuffle<T>(this IList<T> list)
  {
      int n = list.Count;
      while (n > 1)
      {
          n--;
          int k = rng.Next(n + 1);
          T value = list[k];
          list[k] = list[n];
          list[n] = value;
      }
  }

  public static float frac(float n)
  {
  	return n - Mathf.Floor(n);
  }

  public static float angleDifference(float alpha, float beta)
  {
  	// Example: alpha 10 and beta 350 give phi 340, which is returned as 20, the shorter way round.
  	float phi = Mathf.Abs(beta - alpha) % 360;
  	return phi > 180 ? 360 - phi : phi;
  }

  public static T[] GetComponentsInAllChildren<T>(this GameObject go)
  {
      var components = new List<T>();
      getComponents<T>(go, ref components);
      return components.ToArray();
  }

  static void getComponents<T>(GameObject target, ref List<T> components)
  {
      if(target.GetComponent<T>() != null)
          components.Add(target.GetComponent<T>());
      for(var i = 0; i < target.transform.childCount; ++i)
          getComponents<T>(target.transform.GetChild(i).gameObject, ref components);
  }


}
