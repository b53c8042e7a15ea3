using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour
{
    public Transform cameraTarget;
    public PC2DAction action;
    [HideInInspector]
    public float ClipStartTime;
}
