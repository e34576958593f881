/*
 * Serializable wrappers that let int, long, bool, decimal, double and DateTime values be stored
 * through cache methods whose type parameter must be a reference type.
 */
using System;

namespace Bralario.Infrastructure
{
    // cache a simple type as a class.
    [Serializable]
    public class CacheInt
    {
        public int Value { get; set; }
    }

    [Serializable]
    public class CacheLong
    {
        public CacheLong()
        {
            Value = 0;
        }

        public long Value { get; set; }
    }


    [Serializable]
    public class CacheBoolean
    {
        public bool Value { get; set; }
    }

    [Serializable]
    public class CacheDecimal
    {
        public decimal Value { get; set; }
    }

    [Serializable]
    public class CacheDouble
    {
        public double Value { get; set; }
    }

    [Serializable]
    public class CacheDate
    {
        public DateTime Value { get; set; }
    }
}
