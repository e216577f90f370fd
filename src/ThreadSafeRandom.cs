/*
 * Gives each thread its own lazily created Random, seeded from tick count and thread id so
 * same-tick threads get different seeds.
 */
using System;
using System.Threading;

namespace ValmeTix
{
    public static class ThreadSafeRandom
    {
        [ThreadStatic] private static Random Local;

        public static Random ThisThreadsRandom
        {
            get { return Local ?? (Local = new Random(unchecked(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId))); }
        }
    }
}
