// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that is already complete.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
