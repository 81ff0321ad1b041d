using System.Collections;
using System.Threading;

/// <summary>
/// Runs ThreadFunction on a thread of its own; a coroutine waits for it with WaitFor, which then
/// calls OnFinished on the main thread.
/// </summary>
public abstract class ThreadedJob
{
	private bool _isDone;
	private object _lock = new object();
	private Thread _thread;

	private bool IsDone
	{
		get { lock (_lock) { return _isDone; } }
		set { lock (_lock) { _isDone = value; } }
	}

	public void Start()
	{
		_thread = new Thread(Run);
		_thread.Start();
	}

	public IEnumerator WaitFor()
	{
		while (!IsDone)
		{
			yield return null;
		}
		OnFinished();
	}

	protected abstract void ThreadFunction();

	protected virtual void OnFinished()
	{
	}

	private void Run()
	{
		ThreadFunction();
		IsDone = true;
	}
}
