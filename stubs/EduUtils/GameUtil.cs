// Replacement of the maker's EduUtils library (EduUtils.GameUtil), which cannot be had: the Randomizer that
// draws without repeating, and the inspector's arrays of arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.GameUtil
{
    public class Randomizer
    {
        public readonly RandomRule randomRule;

        // Draws indexes of the collection.
        public Randomizer(ICollection collection, bool refill = true) : this(0, collection.Count - 1, refill) { }

        // Draws the numbers from min to max, both included.
        public Randomizer(int min, int max, bool refill = true)
        {
            randomRule = new RandomRule(min, max, refill);
        }

        // Callers pass false or nothing; the flag changes nothing here.
        public int getRandom(bool flag = false)
        {
            return randomRule.Draw();
        }
    }

    // The pool of numbers not drawn yet; with refill, a draw that finds it empty fills it again.
    public class RandomRule
    {
        readonly int min, max;
        readonly bool refill;
        readonly List<int> left = new List<int>();

        public RandomRule(int min, int max, bool refill)
        {
            this.min = min;
            this.max = max;
            this.refill = refill;
            Reset();
        }

        public bool hasNumbersLeft() { return left.Count > 0; }

        public void Reset()
        {
            left.Clear();
            for (int i = min; i <= max; i++) left.Add(i);
        }

        internal int Draw()
        {
            if (left.Count == 0 && refill) Reset();
            int index = UnityEngine.Random.Range(0, left.Count);
            int number = left[index];
            left.RemoveAt(index);
            return number;
        }
    }

    [Serializable]
    public class MultiDimensionalArray<T>
    {
        public T[] elements;

        public T this[int index] { get { return elements[index]; } }
        public int Length { get { return elements.Length; } }
    }

    [Serializable] public class MultiDimensionalGameObjectArray : MultiDimensionalArray<GameObject> { }
    [Serializable] public class MultiDimensionalSpriteRendererArray : MultiDimensionalArray<SpriteRenderer> { }
    // Its callers use its elements as ObjectSequences of sprites.
    [Serializable] public class MultiDimensionalSpriteArray : MultiDimensionalArray<ObjectSequence> { }
    [Serializable] public class MultiDimensionalAudioclipArray : MultiDimensionalArray<AudioClip> { }
}
