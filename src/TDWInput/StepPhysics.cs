using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Steps physics once by Time.fixedDeltaTime, then raises onStep.
    /// </summary>
    public class StepPhysics : Command
    {
        public static event System.Action onStep;

        public override void Do()
        {
            Physics.Simulate(Time.fixedDeltaTime);
            onStep?.Invoke();
            isDone = true;
        }
    }
}
