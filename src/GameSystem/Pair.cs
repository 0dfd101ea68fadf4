/*
 * Generic mutable pair holding two independently typed values, X and Y.
 */
using UnityEngine;

namespace Game.GameSystem
{
    class Pair<T1, T2>
    {
        public Pair(T1 x,T2 y)
        {
            X = x;
            Y = y;
        }
        public T1 X { get; set; }
        public T2 Y { get; set; }
    }
}
