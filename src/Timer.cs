/*
 * A coroutine countdown: run yields each frame and subtracts Time.deltaTime from timeLeft until it
 * reaches zero or below, then logs and calls function if one is set.
 */
using System.Collections;
using UnityEngine;

public class Timer
{
	public delegate void onTimer();
	public onTimer function;
	public float stime;
	public float timeLeft;
	private string tag;

	public Timer(string tag, float seconds)
	{
		this.tag = tag;
		stime = seconds;
		timeLeft = seconds;
	}

	public IEnumerator run()
	{
		while(timeLeft > 0)
		{
			yield return null;
			timeLeft -= Time.deltaTime;
		}
		Debug.Log(tag + "timer done");
		if(function != null)
		{
			function();
		}
	}
}
