/*
 * Five values: Non, plus Acceleration and Deceleration, each Forward or Back.
 */
using UnityEngine;
using Game.InputControl;

namespace Game.Player {
    public enum RollState {
        Non,
        Acceleration__Forward,
        Acceleration__Back,
        Deceleration__Forward,
        Deceleration__Back,
    }
}
