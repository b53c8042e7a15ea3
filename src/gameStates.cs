/*
 * Three game phases: ready, playering and over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum gameStates{
    ready,
    playering,
    over
}
