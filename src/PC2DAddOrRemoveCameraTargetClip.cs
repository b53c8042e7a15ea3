using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset
{
    public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour();
    [HideInInspector]
    public TimelineClip ClipReference;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create(graph, template);
        // The track sets ClipReference before the clips' playables are made.
        playable.GetBehaviour().ClipStartTime = (float)ClipReference.start;
        return playable;
    }
}
