/*
 * Runs IEnumerator<float> routines by hand. Each yielded value is the Time.time at which the
 * routine resumes, as computed by CoroutineUtils.WaitForSeconds, and Update steps every routine
 * whose time has come. Routines are grouped by an owner object so one call stops all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public interface ICoroutineService
    {
        void StartCoroutine(object owner, IEnumerator<float> routine);
        void StopAllCoroutines(object owner);
    }

    public static class CoroutineUtils
    {
        // A routine yields the time at which it resumes.
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }
    }

    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private class Routine
        {
            public object Owner;
            public IEnumerator<float> Steps;
            public float ResumeAt;
        }

        private readonly List<Routine> _routines = new List<Routine>();

        public void StartCoroutine(object owner, IEnumerator<float> routine)
        {
            var started = new Routine { Owner = owner, Steps = routine };
            _routines.Add(started);
            // The first step runs at once, so code up to the first yield executes inside
            // StartCoroutine.
            Step(started);
        }

        public void StopAllCoroutines(object owner)
        {
            // Owners are compared by reference, since == on object is reference equality.
            _routines.RemoveAll(routine => routine.Owner == owner);
        }

        private void Update()
        {
            // Iterates a copy, and the Contains check skips routines that a step earlier in the
            // same pass stopped.
            foreach (var routine in _routines.ToArray())
            {
                if (_routines.Contains(routine) && Time.time >= routine.ResumeAt)
                {
                    Step(routine);
                }
            }
        }

        private void Step(Routine routine)
        {
            if (routine.Steps.MoveNext())
            {
                routine.ResumeAt = routine.Steps.Current;
            }
            else
            {
                // A routine that has no more steps is dropped from the list.
                _routines.Remove(routine);
            }
        }
    }
}
