/*
 * Runs an action once after a delay in scaled seconds, as a coroutine on the given behaviour.
 */
using System;
using System.Collections;
using UnityEngine;

public class Timer
{
    public static void Schedule(MonoBehaviour behaviour, float delay, Action action)
    {
        behaviour.StartCoroutine(Run(delay, action));
    }

    static IEnumerator Run(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
