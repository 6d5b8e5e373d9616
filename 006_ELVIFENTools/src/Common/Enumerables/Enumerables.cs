/*
 * Extension that walks a sequence once with a single enumerator and pairs each element with its
 * successor; a sequence with 0 or 1 elements yields nothing.
 */
using System;
using System.Collections.Generic;

namespace ELVIFEN.Tools.Common.Enumerables
{
    public static class Enumerables
    {
        /// <summary>
        /// Neighbouring pairs: 1, 2, 4 gives (1, 2) and (2, 4).
        /// </summary>
        public static IEnumerable<Tuple<T, T>> Pairwise<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                {
                    yield break;
                }
                T previous = e.Current;
                while (e.MoveNext())
                {
                    yield return Tuple.Create(previous, e.Current);
                    // Carries the current element forward as the first of the next pair.
                    previous = e.Current;
                }
            }
        }
    }
}
