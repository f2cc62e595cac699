// Stand-in for Unity's Coroutine: steps its routine once a frame when what it waits on is done
// (null, WaitForSeconds, WWW, AsyncOperation or another Coroutine).
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int steppedFrame;
        private object wait;
        private float resumeAt;

        internal bool Ready
        {
            get
            {
                if (wait is WaitForSeconds) return Time.time >= resumeAt;
                if (wait is WWW www) return www.isDone;
                if (wait is AsyncOperation operation) return operation.isDone;
                if (wait is Coroutine other) return other.done;
                // Any other yielded value resumes next frame; Unity would honour WaitForEndOfFrame
                // or a CustomYieldInstruction's keepWaiting.
                return true;
            }
        }

        internal void Step()
        {
            steppedFrame = Engine.frameCount;
            try
            {
                if (routine.MoveNext())
                {
                    wait = routine.Current;
                    if (wait is WaitForSeconds seconds)
                    {
                        resumeAt = Time.time + seconds.seconds;
                    }
                }
                else
                {
                    done = true;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
        }
    }
}
