// Stand-in for UniRx's core types (UniRx): Unit, Pair, subjects, reactive properties, disposables, the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}

	public struct Pair<T>
	{
		public T Previous { get; }
		public T Current { get; }

		public Pair(T previous, T current)
		{
			Previous = previous;
			Current = current;
		}
	}

	public interface ISubject<T> : IObserver<T>, IObservable<T>
	{
	}

	public class Subject<T> : ISubject<T>
	{
		readonly List<Subscription> observers = new List<Subscription>();

		sealed class Subscription : IDisposable
		{
			public Subject<T> owner;
			public IObserver<T> observer;
			public bool active = true;

			public void Dispose()
			{
				active = false;
				owner.observers.Remove(this);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			var s = new Subscription { owner = this, observer = observer };
			observers.Add(s);
			return s;
		}

		public void OnNext(T value)
		{
			foreach (var s in observers.ToArray())
			{
				if (s.active)
				{
					s.observer.OnNext(value);
				}
			}
		}

		public void OnError(Exception error)
		{
			// Only the current observers are told and dropped, and the subject keeps working
			// afterwards, so later subscribers still get OnNext; UniRx's Subject stops for good
			// once it errors or completes.
			var all = observers.ToArray();
			observers.Clear();
			foreach (var s in all)
			{
				if (s.active)
				{
					s.observer.OnError(error);
				}
			}
		}

		public void OnCompleted()
		{
			var all = observers.ToArray();
			observers.Clear();
			foreach (var s in all)
			{
				if (s.active)
				{
					s.observer.OnCompleted();
				}
			}
		}
	}

	/// <summary>
	/// Unlike UniRx's, this property is not IDisposable and never completes its subscribers.
	/// </summary>
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>
	{
		[SerializeField]
		T value;

		[NonSerialized]
		Subject<T> changed;

		Subject<T> Changed => changed ??= new Subject<T>();

		public ReactiveProperty()
		{
		}

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (!EqualityComparer<T>.Default.Equals(this.value, value))
				{
					SetValueAndForceNotify(value);
				}
			}
		}

		public void SetValueAndForceNotify(T value)
		{
			this.value = value;
			Changed.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			var d = Changed.Subscribe(observer);
			observer.OnNext(value);
			return d;
		}
	}

	/// <summary>
	/// Only the parameterless constructor exists here; UniRx's IntReactiveProperty, like its Float
	/// and String ones, also takes an initial value.
	/// </summary>
	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
	}

	[Serializable]
	public class BoolReactiveProperty : ReactiveProperty<bool>
	{
		public BoolReactiveProperty() { }
		public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class FloatReactiveProperty : ReactiveProperty<float>
	{
	}

	[Serializable]
	public class StringReactiveProperty : ReactiveProperty<string>
	{
	}

	public class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> items = new List<IDisposable>();
		bool disposed;

		public void Add(IDisposable item)
		{
			if (disposed)
			{
				item.Dispose();
				return;
			}
			items.Add(item);
		}

		// Disposes every item and stays usable.
		public void Clear()
		{
			var all = items.ToArray();
			items.Clear();
			foreach (var d in all)
			{
				d.Dispose();
			}
		}

		public void Dispose()
		{
			disposed = true;
			Clear();
		}
	}

	// A subscription whose upstream may arrive after it was already disposed (synchronous sources).
	internal sealed class Slot : IDisposable
	{
		IDisposable inner;
		public bool IsDisposed;
		public Action OnDispose;

		public void Set(IDisposable d)
		{
			if (IsDisposed)
			{
				d.Dispose();
			}
			else
			{
				inner = d;
			}
		}

		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			OnDispose?.Invoke();
			inner?.Dispose();
		}
	}

	internal sealed class AnonObserver<T> : IObserver<T>
	{
		readonly Action<T> next;
		readonly Action<Exception> error;
		readonly Action completed;

		public AnonObserver(Action<T> next, Action<Exception> error, Action completed)
		{
			this.next = next;
			this.error = error;
			this.completed = completed;
		}

		public void OnNext(T value) { next(value); }
		public void OnError(Exception e) { error(e); }
		public void OnCompleted() { completed?.Invoke(); }
	}

	internal sealed class AnonObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			this.subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	// Callbacks run once a frame from Engine.OnUpdate / Engine.OnLateUpdate; all dropped on Engine.OnReset.
	internal static class FrameLoop
	{
		sealed class Entry : IDisposable
		{
			public Action tick;
			public List<Entry> list;

			public void Dispose()
			{
				tick = null;
				list.Remove(this);
			}
		}

		static readonly List<Entry> update = new List<Entry>();
		static readonly List<Entry> lateUpdate = new List<Entry>();

		static FrameLoop()
		{
			Engine.OnUpdate += () => Run(update);
			Engine.OnLateUpdate += () => Run(lateUpdate);
			Engine.OnReset += () =>
			{
				update.Clear();
				lateUpdate.Clear();
			};
		}

		static void Run(List<Entry> list)
		{
			foreach (var e in list.ToArray())
			{
				e.tick?.Invoke();
			}
		}

		public static IDisposable Add(bool late, Action tick)
		{
			var e = new Entry { tick = tick, list = late ? lateUpdate : update };
			e.list.Add(e);
			return e;
		}
	}
}
