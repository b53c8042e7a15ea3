/*
 * Defines a Timeline track for camera-target clips and builds its mixer. Before the mixer is
 * created, each clip asset is given a reference to its own timeline clip.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackClipType(typeof(PC2DAddOrRemoveCameraTargetClip))]
[TrackColor(1f,0f,0.3403339f)]
public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset
{
    // Creates a runtime instance of the track
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // Runs whenever the mixer is built. Clips whose asset is another type are skipped.
        foreach(var clip in GetClips())
        {
            var asset = clip.asset as PC2DAddOrRemoveCameraTargetClip;
            if (asset != null)
            {
                asset.ClipReference = clip;
            }
        }
        // The mixer gets one input per clip on the track.
        return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create(graph, inputCount);
    }
}
