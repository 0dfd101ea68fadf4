/*
 * Declares one parameterless method, RespawnReset, that implementing classes must provide.
 */
using UnityEngine;
using Cinemachine;

public interface IRespawnBehave {
    void RespawnReset();
}
