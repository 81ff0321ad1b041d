// Stand-in for Unity's Animator (UnityEngine): records triggers and fires the animation events the scene gave each trigger, 10 frames later.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// How many frames after SetTrigger its animation events fire.
		const int EventDelayFrames = 10;

		public float speed = 1f;

		// The animation events: eventMethods[i] is called when eventTriggers[i] is set.
		[SerializeField]
		List<string> eventTriggers = new List<string>();
		[SerializeField]
		List<string> eventMethods = new List<string>();

		[System.NonSerialized]
		string lastTrigger;

		// For the host (not Unity's): the last trigger set, or null.
		public string LastTrigger
		{
			get { return lastTrigger; }
		}

		// For the host (not Unity's): setting the trigger later calls the method by name on this object's
		// MonoBehaviours, the way an animation event at the end of the triggered clip does.
		public void AddEvent(string trigger, string method)
		{
			if (eventTriggers == null || eventMethods == null)
			{
				eventTriggers = new List<string>();
				eventMethods = new List<string>();
			}
			eventTriggers.Add(trigger);
			eventMethods.Add(method);
		}

		// An Animator that is disabled or on an inactive object does not run: it fires no events then, neither
		// when the trigger is set nor when the events fall due.
		public void SetTrigger(string name)
		{
			lastTrigger = name;
			if (!isActiveAndEnabled || eventTriggers == null || eventMethods == null)
			{
				return;
			}
			for (int i = 0; i < eventTriggers.Count && i < eventMethods.Count; i++)
			{
				if (eventTriggers[i] == name)
				{
					string method = eventMethods[i];
					UnityHost.Player.AfterFrames(EventDelayFrames, () => Fire(method));
				}
			}
		}

		void Fire(string method)
		{
			if (this != null && isActiveAndEnabled)
			{
				UnityHost.Player.SendMessage(gameObject, method, null);
			}
		}
	}
}
