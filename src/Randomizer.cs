/*
 * Offers two random sources. The PseudoRandomRange overloads use Unity's Random, seeded from the
 * clock when the singleton is first built. RandomRange draws from a cryptographic generator.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using Random = UnityEngine.Random;

public class Randomizer : StaticSingleton<Randomizer> {
    private readonly RandomNumberGenerator _randomGenerator = RandomNumberGenerator.Create();

    public Randomizer() {
        Random.InitState((int) DateTime.Now.Ticks);
    }

    public int PseudoRandomRange(int min, int max) {
        return Random.Range(min, max);
    }
    
    public float PseudoRandomRange(float min, float max) {
        return Random.Range(min, max);
    }

    public int RandomRange(int min, int max) {
        if (max - min == 1) {
            return min;
        }

        // Clearing the sign bit keeps the modulo non-negative. For min 5 and max 8, random % 3
        // gives a result from 5 to 7, with max exclusive.
        var random = RandomInt() & int.MaxValue;
        return min + random % (max - min);
    }

    private int RandomInt() {
        return BitConverter.ToInt32(RandomBytes(4), 0);
    }

    private float RandomFloat() {
        return (float) BitConverter.ToDouble(RandomBytes(8), 0);
    }

    private byte[] RandomBytes(int count) {
        var bytes = new byte[count];
        _randomGenerator.GetBytes(bytes);
        return bytes;
    }
}
