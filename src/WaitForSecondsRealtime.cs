/*
 * A coroutine wait that ends once the given real seconds have passed since construction,
 * unaffected by Time.timeScale.
 */
using UnityEngine;

public sealed class WaitForSecondsRealtime : CustomYieldInstruction
{
    private float waitTime;

    public WaitForSecondsRealtime(float time) => waitTime = Time.realtimeSinceStartup + time;

    public override bool keepWaiting => Time.realtimeSinceStartup < waitTime;
}
