/*
 * Lists damage kinds; ObstacleBlock applies damage only for normal.
 */
using UnityEngine;
using Game.GameSystem;

namespace Game.GameSystem {
    public enum DamageType {
        normal
    }
}
