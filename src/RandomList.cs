using System;
using System.Collections.Generic;
using System.Linq;

namespace ValmeTix
{
    class RandomList
    {
        
            /// <summary>
            /// Example only: shuffles 1 to 75 and prints the first five.
            /// </summary>
            static void MainShuffle(string[] args)
            {
                // Create a sequence of 75 values (1 - 75).
                var list = new List<int>(Enumerable.Range(1, 75));

                // Shuffle the values.
                list.Shuffle();

                // Print the five first values of the now shuffled collection to the console.
                Console.WriteLine("The winning numbers are: {0}", string.Join(",  ", list.GetRange(0, 5)));
            }

        }


        static class MyExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle, done in place: position n swaps with a random index from 0 to n
        /// inclusive, so each order is equally likely. Lists with 0 or 1 items are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
