/*
 * Runs named groups of CoroutineAnimation elements one group at a time. Groups wait in a queue,
 * and those flagged runAtStart are added in Start. Update starts the head of the queue only when
 * no group is running. Each group activates its elements in order, each after its own delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineController : MonoBehaviour
{
    [Serializable]
	public class CoroutineGroup
	{
		public string name;
		public CoroutineAnimation[] animatedElements;
		public float[] Delays;
		public bool runAtStart;
	}

	public List<CoroutineController.CoroutineGroup> queue = new List<CoroutineController.CoroutineGroup>();

	private bool _isRunning;

	public CoroutineController.CoroutineGroup[] animations;
    
	private void Start()
	{
		foreach (CoroutineController.CoroutineGroup item in this.animations)
		{
			if (item.runAtStart)
			{
				this.queue.Add(item);
			}
		}
	}

	public void RunAnimations(string name, bool bypassQueue = false)
	{
		foreach (CoroutineController.CoroutineGroup item in this.animations)
		{
			if (item.name == name)
			{
				if (bypassQueue)
				{
					// Bypassing stops every coroutine on this component, including a group in
					// progress. Elements that group already started keep animating, because their
					// coroutines run on their own components.
					base.StopAllCoroutines();
					base.StartCoroutine(anims(item));
				}
				else
				{
					this.queue.Add(item);
				}
			}
		}
	}

	private void Update()
	{
		if (!this._isRunning && this.queue.Count > 0)
		{
			base.StartCoroutine(anims(this.queue[0]));
			this.queue.RemoveAt(0);
		}
	}

	private IEnumerator anims(CoroutineController.CoroutineGroup group)
	{
		this._isRunning = true;
		int current = 0;
		float time = 0f;

		// Run until all of the animations from this group are run.
		while (current < group.animatedElements.Length)
		{
			// Increase the time.
			time += Time.deltaTime;
			
			// Delay has passed. Run the next animation.
			if (time > group.Delays[current])
			{
				// Delays[current] is the wait after the previous element started (or after the
				// group began), so Delays needs at least as many entries as animatedElements.
				group.animatedElements[current].gameObject.SetActive(true);
				group.animatedElements[current].RunAnimation(false);
				current++;
				time = 0f;
			}
			yield return null;
		}
		this._isRunning = false;
		yield break;
	}

}
