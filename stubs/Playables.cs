// Plain stand-in for Unity's Playables and Timeline, not the real engine: enough for a track's mixer
// to get one input per clip and have its ProcessFrame called as the root's time advances.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    public struct FrameData { }

    public class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        internal PlayableBehaviour Copy() => (PlayableBehaviour)MemberwiseClone();
    }

    internal class PlayableNode
    {
        internal PlayableGraph graph;
        internal PlayableBehaviour behaviour;
        internal Playable[] inputs;
        internal bool connected;
        internal double time;
    }

    public struct Playable
    {
        internal PlayableNode node;
        public int GetInputCount() => node.inputs.Length;
        public Playable GetInput(int inputPort) => node.inputs[inputPort];
        public PlayableGraph GetGraph() => node.graph;
        public double GetTime() => node.time;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);

        // The behaviour is a copy of the template.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var node = new PlayableNode { graph = graph, behaviour = template.Copy(), inputs = new Playable[inputCount] };
            graph.nodes.Add(node);
            return new ScriptPlayable<T> { playable = new Playable { node = node } };
        }

        public T GetBehaviour() => (T)playable.node.behaviour;
        public static implicit operator Playable(ScriptPlayable<T> p) => p.playable;
        public static explicit operator ScriptPlayable<T>(Playable p) => new ScriptPlayable<T> { playable = p };
    }

    public class PlayableGraph
    {
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        IEnumerable<PlayableNode> Roots => nodes.Where(n => !n.connected);

        public static PlayableGraph Create() => new PlayableGraph();

        public Playable GetRootPlayable(int index) => new Playable { node = Roots.ElementAt(index) };

        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            source.node.connected = true;
            // Ports are not checked and the call always returns true, unlike Unity, which returns
            // false when it cannot connect them.
            destination.node.inputs[destinationInputPort] = source;
            return true;
        }

        // Advances each root's time and processes its frame.
        public void Evaluate(float deltaTime)
        {
            foreach (var root in Roots.ToList())
            {
                root.time += deltaTime;
                // playerData is always null here, whereas Timeline passes the track's bound
                // object.
                root.behaviour.ProcessFrame(new Playable { node = root }, new FrameData(), null);
            }
        }
    }

    public abstract class PlayableAsset : Object
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}

namespace UnityEngine.Timeline
{
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    public class TimelineClip
    {
        public Object asset;
        public double start;
    }

    public class TrackAsset : Object
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            var clip = new TimelineClip { asset = new T() };
            clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) =>
            ScriptPlayable<PlayableBehaviour>.Create(graph, inputCount);
    }
}
