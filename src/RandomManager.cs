/*
 * Static random helpers that each create their own System.Random on first use, one for integers
 * and one for floats.
 */
using UnityEngine;
using System;

public class RandomManager : MonoBehaviour
{
    private static System.Random p_myIntRandom;
    private static System.Random p_myFloatRandom;

	static public int getIntRandom(int min, int max)
    {
        if (p_myIntRandom == null)
        {
            p_myIntRandom = new System.Random();
        }
        return p_myIntRandom.Next(min, max);
    }

    static public float getFloatRandom(float max)
    {
        if (p_myFloatRandom == null)
        {
            p_myFloatRandom = new System.Random();
        }
        // NextDouble is scaled to 0 to 100, then reduced modulo max; with max 30, a draw of 0.75
        // gives 75 % 30 = 15.
        return ((float)p_myFloatRandom.NextDouble() * 100) % max;
    }
}
