// Stand-in for Unity's Animator on the base layer: the controller is the list of its state names
// with each clip's length in seconds (the first state is the default). Play switches at once;
// CrossFade reports the old state until the blend (a fraction of the new clip) is over, as
// Unity does. The current state reports the hash of "Base Layer.<name>" and a normalized time that
// runs with the frames (1 after one pass of the clip).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public string[] states = new string[0];
        public float[] lengths = new float[0];

        int current, next;
        float currentStart, nextStart, fadeEnd;

        /// <summary>FNV-1a of the state's full path.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        public int layerCount { get { return 1; } }
        public void SetLayerWeight(int layer, float weight) { }

        int Index(int hash)
        {
            for (int i = 0; i < states.Length; i++)
                if (StringToHash("Base Layer." + states[i]) == hash) return i;
            return -1;
        }
        float Length(int hash) { int i = Index(hash); return i < 0 || i >= lengths.Length || lengths[i] <= 0f ? 1f : lengths[i]; }

        bool Known(int hash)
        {
            if (Index(hash) >= 0) return true;
            Debug.LogWarning("Animator.GotoState: State could not be found on " + name);
            return false;
        }

        void Settle()
        {
            if (current == 0 && states.Length > 0) { current = StringToHash("Base Layer." + states[0]); currentStart = Time.time; }
            if (next != 0 && Time.time >= fadeEnd - 1e-5f) { current = next; currentStart = nextStart; next = 0; }
        }

        public void Play(int hash, int layer, float normalizedTime)
        {
            if (!Known(hash)) return;
            current = hash;
            next = 0;
            currentStart = Time.time - normalizedTime * Length(hash);
        }

        public void CrossFade(int hash, float normalizedDuration, int layer)
        {
            if (!Known(hash)) return;
            Settle();
            next = hash;
            nextStart = Time.time;
            fadeEnd = Time.time + normalizedDuration * Length(hash);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            Settle();
            return new AnimatorStateInfo { nameHash = current, normalizedTime = (Time.time - currentStart) / Length(current) };
        }

        /// <summary>The name of the state now playing, for the player's "show".</summary>
        public string StateName
        {
            get { Settle(); int i = Index(current); return i < 0 ? "" : states[i]; }
        }
    }
}
