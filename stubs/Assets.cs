// Plain stand-in for the ProCamera2D camera asset and the Post Processing Stack (v1), not the real
// assets: they keep what the game sets and show nothing.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class PostProcessingProfile
    {
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel screenSpaceReflection = new PostProcessingModel();
        public PostProcessingModel depthOfField = new PostProcessingModel();
    }
}

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }
        public readonly List<Transform> CameraTargets = new List<Transform>();

        void Awake()
        {
            Instance = this;
        }

        public void AddCameraTarget(Transform target) => CameraTargets.Add(target);
        public void RemoveCameraTarget(Transform target) => CameraTargets.Remove(target);
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public void Shake(string presetName) => Debug.Log("Shake " + presetName);
    }
}
