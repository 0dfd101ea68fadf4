/*
 * Public enum with two values, non and preparingThrowStone.
 */
using UnityEngine;
using Game.InputControl;

namespace Game.Player {
    public enum ThrowStoneState {
        non,
        preparingThrowStone
    }
}
