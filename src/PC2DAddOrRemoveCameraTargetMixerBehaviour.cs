/*
 * Adds or removes a ProCamera2D target when Timeline playback passes each clip's start, and only
 * while the application is playing. It compares last frame's root time with this frame's, so a
 * clip fires once per forward crossing, when the previous time is at or before the start and the
 * current time is past it.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour
{
    float _currentTime;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var inputCount = playable.GetInputCount();

        var rootPlayable = playable.GetGraph().GetRootPlayable(0);
        // Time comes from the graph's root playable, so clip starts are measured against the whole
        // timeline.
        var currentTime = (float)rootPlayable.GetTime();

        for (var i = 0; i < inputCount; i++)
        {
            // Each input is cast to the add-or-remove clip behaviour.
            var input = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)playable.GetInput(i);
            var behaviour = input.GetBehaviour();

            // If we are playing and we just passed the clip actionStart
            if (Application.isPlaying && _currentTime <= behaviour.ClipStartTime && currentTime > behaviour.ClipStartTime)
            {
                // Any action other than Add removes the target.
                if(behaviour.action == PC2DAction.Add)
                {
                    Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.AddCameraTarget(behaviour.cameraTarget);
                }
                else
                {
                    Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.RemoveCameraTarget(behaviour.cameraTarget);
                }
            }
        }

        // Stored after the loop. Seeking back before a start lets the clip fire again on the next
        // forward pass.
        _currentTime = currentTime;
    }
}
