/*
 * An equality comparer that hands each comparison to the entity's own EntityEquals method.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class EntityEqualityComparer<T> : IEqualityComparer<T> where T : IEntityEquality<T>
    {
        public bool Equals(T x, T y)
        {
            return x.EntityEquals(y); 
        }

        public int GetHashCode(T obj)
        {
            // Every object gets the same hash, so hashed collections decide matches by calling
            // Equals alone.
            return Int32.MaxValue;
        }
    }
}
