/*
 * Routes game events by EventKey to callbacks taking up to four arguments, storing one multicast
 * delegate per key in a lazily created dictionary. The typed AddListener and RemoveListener
 * overloads all funnel into the Delegate versions. Those combine or remove the callback and drop
 * the key once its last listener goes. Dispatch takes a snapshot of the invocation list and casts
 * each entry to the Action type matching the call's arguments. Each call runs inside its own try,
 * so one failing listener is logged and the rest still run.
 */
using System;
using System.Collections.Generic;

namespace SolmeRix
{
	/// <summary>
	/// 通知事件分发器
	/// </summary>
	public class EventDispatcher : SingleClass<EventDispatcher>
	{
		Dictionary<EventKey, Delegate> _listeners;

		Dictionary<EventKey, Delegate> listeners
		{
			get
			{
				if (_listeners == null)
				{
					_listeners = new Dictionary<EventKey, Delegate>();
				}
				return _listeners;
			}
		}

		public EventDispatcher()
		{

		}

		public void AddListener<T1, T2, T3, T4>(EventKey evt, Action<T1, T2, T3, T4> callback)
		{
			this.AddListener(evt, (Delegate)callback);
		}

		public void AddListener<T1, T2, T3>(EventKey evt, Action<T1, T2, T3> callback)
		{
			this.AddListener(evt, (Delegate)callback);
		}

		public void AddListener<T1, T2>(EventKey evt, Action<T1, T2> callback)
		{
			this.AddListener(evt, (Delegate)callback);
		}

		public void AddListener<T>(EventKey evt, Action<T> callback)
		{
			this.AddListener(evt, (Delegate)callback);

		}

		public void AddListener(EventKey evt, Action callback)
		{
			this.AddListener(evt, (Delegate)callback);
		}

		public void AddListener(EventKey evt, Delegate callback)
		{
			Delegate d;
			// Adding the same callback twice combines it twice, so it fires twice per dispatch,
			// and one removal takes off only one copy.
			if (listeners.TryGetValue(evt, out d))
			{
				listeners[evt] = Delegate.Combine(d, callback);
			}
			else
			{
				listeners[evt] = callback;
			}

		}

		public void RemoveListener<T1, T2, T3, T4>(EventKey evt, Action<T1, T2, T3, T4> callback)
		{
			this.RemoveListener(evt, (Delegate)callback);
		}

		public void RemoveListener<T1, T2, T3>(EventKey evt, Action<T1, T2, T3> callback)
		{
			this.RemoveListener(evt, (Delegate)callback);
		}

		public void RemoveListener<T1, T2>(EventKey evt, Action<T1, T2> callback)
		{
			this.RemoveListener(evt, (Delegate)callback);

		}

		public void RemoveListener<T>(EventKey evt, Action<T> callback)
		{
			this.RemoveListener(evt, (Delegate)callback);
		}

		public void RemoveListener(EventKey evt, Action callback)
		{
			this.RemoveListener(evt, (Delegate)callback);
		}

		void RemoveListener(EventKey evt, Delegate callback)
		{
			Delegate d;
			if (listeners.TryGetValue(evt, out d))
			{
				// Delegate.Remove returns null when the removed callback was the last one, which
				// is the signal to delete the key.
				d = Delegate.Remove(d, callback);
				if (d == null)
				{
					listeners.Remove(evt);
				}
				else
				{
					listeners[evt] = d;
				}
			}
		}

		public void Dispatch<T1, T2, T3, T4>(EventKey evt, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			// The argument types must match the registration exactly, or the cast gives null and
			// the call throws inside the try.
			Delegate[] ds = this.GetMethods(evt);
			if (ds != null)
			{
				foreach (Delegate d in ds)
				{
					try
					{
						(d as Action<T1, T2, T3, T4>)(arg1, arg2, arg3, arg4);
					}
					catch (Exception e)
					{
						this.LogError(e);
					}
				}
			}
		}

		public void Dispatch<T1, T2, T3>(EventKey evt, T1 arg1, T2 arg2, T3 arg3)
		{
			Delegate[] ds = this.GetMethods(evt);
			if (ds != null)
			{
				foreach (Delegate d in ds)
				{
					try
					{
						(d as Action<T1, T2, T3>)(arg1, arg2, arg3);
					}
					catch (Exception e)
					{
						this.LogError(e);
					}
				}
			}
		}

		public void Dispatch<T1, T2>(EventKey evt, T1 arg1, T2 arg2)
		{
			Delegate[] ds = this.GetMethods(evt);
			if (ds != null)
			{
				foreach (Delegate d in ds)
				{
					try
					{
						(d as Action<T1, T2>)(arg1, arg2);
					}
					catch (Exception e)
					{
						this.LogError(e);
					}
				}
			}
		}

		public void Dispatch<T>(EventKey evt, T arg)
		{
			Delegate[] ds = this.GetMethods(evt);
			if (ds != null)
			{
				foreach (Delegate d in ds)
				{
					try
					{
						(d as Action<T>)(arg);
					}
					catch (Exception e)
					{
						this.LogError(e);
					}
				}
			}
		}

		public void Dispatch(EventKey evt)
		{
			// For example, a listener added as Action<int> is not an Action, so dispatching that
			// key with no argument logs an error instead of calling it. Because the list is a
			// snapshot, listeners added or removed during a dispatch only take effect on the next
			// one.
			Delegate[] ds = this.GetMethods(evt);
			if (ds != null)
			{
				foreach (Delegate d in ds)
				{
					try
					{
						(d as Action)();
					}
					catch (Exception e)
					{
						this.LogError(e);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a key with no listeners, and Dispatch then does nothing.
		/// </summary>
		Delegate[] GetMethods(EventKey evt)
		{
			Delegate d;
			if (listeners.TryGetValue(evt, out d))
			{
				return d.GetInvocationList();
			}
			return null;
		}

		void LogError(Exception e)
		{
			UnityEngine.Debug.LogError(e);
		}
	}
}
