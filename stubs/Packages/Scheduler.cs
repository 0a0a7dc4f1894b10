// Stand-in for the scheduler/coroutine helpers the game calls with no MonoBehaviour of its own:
// ScheduledTaskManager.main queues a callback after some seconds, some frames or once a predicate
// holds (polled each frame with the seconds since it was queued); Task runs a coroutine
// (null, WaitForSeconds, nested enumerators) on the player's frames. Both run after Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate bool UntilTaskPredicate(float elapsed);

/// <summary>A queued wait; Then names what runs when it is over.</summary>
public class TaskQueue
{
	internal Action then;
	internal bool stopped;

	public void Then(Action callback) { then = callback; }
}

public class ScheduledTaskManager
{
	public static readonly ScheduledTaskManager main = new ScheduledTaskManager();

	public TaskQueue WaitFor(float seconds)
	{
		float at = Time.time + seconds;
		return Queue(elapsed => Time.time >= at - 1e-5f);
	}

	public TaskQueue WaitForFrame(int frames)
	{
		int at = Time.frameCount + frames;
		return Queue(elapsed => Time.frameCount >= at);
	}

	public TaskQueue WaitUntil(UntilTaskPredicate predicate)
	{
		return Queue(predicate);
	}

	/// <summary>Drops every wait still queued; their callbacks never run.</summary>
	public void StopAllTaskQueues()
	{
		foreach (TaskQueue q in queued) q.stopped = true;
		queued.Clear();
	}

	readonly List<TaskQueue> queued = new List<TaskQueue>();

	TaskQueue Queue(UntilTaskPredicate done)
	{
		var q = new TaskQueue();
		queued.Add(q);
		float start = Time.time;
		Player.Poll(() =>
		{
			if (q.stopped) return true;
			if (!done(Time.time - start)) return false;
			queued.Remove(q);
			q.then?.Invoke();
			return true;
		});
		return q;
	}
}

/// <summary>A coroutine that runs on the player's frames from the moment it is made.</summary>
public class Task
{
	readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	float resumeAt;
	int yieldFrame;

	public Task(IEnumerator routine)
	{
		stack.Push(routine);
		if (!Advance()) Player.Poll(() => (Time.frameCount > yieldFrame && Time.time >= resumeAt - 1e-5f) ? Advance() : false);
	}

	/// <summary>Runs to the next yield; true once the routine has ended.</summary>
	bool Advance()
	{
		while (stack.Count > 0)
		{
			IEnumerator top = stack.Peek();
			if (!top.MoveNext()) { stack.Pop(); continue; }
			if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
			yieldFrame = Time.frameCount;
			resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			return false;
		}
		return true;
	}
}
