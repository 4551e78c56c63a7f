/*
 * Reuses StringBuilder objects through one lock-guarded static stack that all threads share.
 * RentBuilder pops and clears a cached builder, or makes a new one with capacity 1024.
 * ReturnBuilder is an extension that takes the string out first and then decides whether to keep
 * the builder, so the caller must not touch the builder afterwards. Oversized builders are
 * dropped, and a full pool swaps its smallest entry for a larger returned one. Otherwise, once two
 * are held, a builder no larger than the top one is dropped.
 */
using System;
using System.Collections.Generic;

static class BuilderPool
{
    /// <summary>
    /// ToArray lists this stack top first, and EvictSmallest and ReplaceAt depend on that order.
    /// </summary>
    static readonly Stack<System.Text.StringBuilder> cache = new Stack<System.Text.StringBuilder>();
    static readonly object theLock = new object();
    static int maxCachedCount = 4;
    /// <summary>
    /// 1000 * 85 = 85,000 characters of capacity; a returned builder with more capacity than this
    /// is never cached.
    /// </summary>
    static int maxCachedCapacity = 1000 * 85;

    public static int PoolLimit() => maxCachedCount;
    /// <summary>
    /// Clamped to at least 1, so a full pool still keeps one builder.
    /// </summary>
    public static void PoolLimit(int value) => maxCachedCount = Math.Max(1, value);
    public static int BuilderCapacityLimit() => maxCachedCapacity;
    public static void BuilderCapacityLimit(int value) => maxCachedCapacity = Math.Max(1024, value);

    public static System.Text.StringBuilder RentBuilder() {
        lock (theLock) {
            if (cache.Count == 0)
                return new System.Text.StringBuilder(1024);
            // Clear empties the text but keeps the capacity the builder had grown to.
            return cache.Pop().Clear();
        }
    }

    public static string ReturnBuilder(this System.Text.StringBuilder sb) {
        // The string is taken before the lock, so the caller gets the content whether or not the
        // builder is kept.
        var result = sb.ToString();
        lock (theLock) {
            var count = cache.Count;
            if (sb.Capacity > maxCachedCapacity)
                return result;
            if (count == maxCachedCount) {
                EvictSmallest(sb);
                return result;
            }
            // Example with a limit of 4: two builders are cached and the top one has capacity
            // 2048. Returning a 1024 builder drops it, while a 4096 builder is pushed.
            if (count >= Math.Min(2, maxCachedCount) && cache.Peek().Capacity >= sb.Capacity)
                return result;
            cache.Push(sb);
        }
        return result;
    }

    static void EvictSmallest(System.Text.StringBuilder sb) {
        var capacity = sb.Capacity;
        var arr = cache.ToArray();
        int index = FindSmallest(arr, capacity);
        // -1 means no cached builder is smaller than the returned one, so the returned builder is
        // dropped.
        if (index > -1)
            ReplaceAt(sb, arr, index);
    }

    static void ReplaceAt(System.Text.StringBuilder sb, System.Text.StringBuilder[] arr, int index) {
        cache.Clear();
        // Example: arr [A,B,C,D] with A on top and index 1. D and C are pushed, then A, then sb,
        // which gives D,C,A,sb with sb on top and B gone.
        int i = arr.Length - 1;
        while (i > index)
            cache.Push(arr[i--]);
        while (i > 0)
            cache.Push(arr[--i]);
        cache.Push(sb);
    }

    /// <summary>
    /// Returns the index of the smallest capacity strictly below the given one, and ties keep the
    /// topmost. Capacities [4096,1024,2048] against 3000 give index 1.
    /// </summary>
    static int FindSmallest(System.Text.StringBuilder[] stackElems, int capacity) {
        int index = -1;
        for (int i = 0; i < stackElems.Length; i++) {
            int currCapacity = stackElems[i].Capacity;
            if (currCapacity < capacity) {
                capacity = currCapacity;
                index = i;
            }
        }
        return index;
    }
}
