// Stand-in for UniRx's Observable factories, operators and schedulers (UniRx): frame-loop timers, scaled time by default.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public interface IScheduler
	{
	}

	public static class Scheduler
	{
		internal sealed class FrameScheduler : IScheduler
		{
			public bool ignoreTimeScale;
		}

		public static readonly IScheduler MainThreadIgnoreTimeScale = new FrameScheduler { ignoreTimeScale = true };
	}

	public static class Observable
	{
		public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler = null)
		{
			return Timed(dueTime.TotalSeconds, -1, scheduler);
		}

		public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler = null)
		{
			return Timed(period.TotalSeconds, period.TotalSeconds, scheduler);
		}

		// Counts the deltas of the frames after the subscribing one; at most one value a frame.
		static IObservable<long> Timed(double due, double period, IScheduler scheduler)
		{
			bool unscaled = scheduler is Scheduler.FrameScheduler f && f.ignoreTimeScale;
			return new AnonObservable<long>(o =>
			{
				int startFrame = Time.frameCount;
				double elapsed = 0, next = due;
				long count = 0;
				IDisposable tick = null;
				tick = FrameLoop.Add(false, () =>
				{
					if (Time.frameCount > startFrame)
					{
						elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
					}
					if (elapsed < next - 1e-6)
					{
						return;
					}
					if (period < 0)
					{
						tick.Dispose();
						o.OnNext(0);
						o.OnCompleted();
						return;
					}
					next += period;
					o.OnNext(count++);
				});
				return tick;
			});
		}

		/// <summary>
		/// This and EveryLateUpdate give Time.frameCount as their values. UniRx instead counts up
		/// from 0 for each subscription.
		/// </summary>
		public static IObservable<long> EveryUpdate()
		{
			return new AnonObservable<long>(o => FrameLoop.Add(false, () => o.OnNext(Time.frameCount)));
		}

		public static IObservable<long> EveryLateUpdate()
		{
			return new AnonObservable<long>(o => FrameLoop.Add(true, () => o.OnNext(Time.frameCount)));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonObserver<T>(onNext, e => throw e, null));
		}

		// An operator: make(downstream, subscription) gives the handler of upstream values; completion ends the subscription.
		static IObservable<R> Pipe<T, R>(IObservable<T> source, Func<IObserver<R>, Slot, Action<T>> make)
		{
			return new AnonObservable<R>(o =>
			{
				var slot = new Slot();
				var next = make(o, slot);
				slot.Set(source.Subscribe(new AnonObserver<T>(
					x => { if (!slot.IsDisposed) next(x); },
					e => { if (!slot.IsDisposed) { slot.Dispose(); o.OnError(e); } },
					() => End(slot, o))));
				return slot;
			});
		}

		static void End<R>(Slot slot, IObserver<R> o)
		{
			if (!slot.IsDisposed)
			{
				slot.Dispose();
				o.OnCompleted();
			}
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Pipe<T, T>(source, (o, _) => x => { if (predicate(x)) o.OnNext(x); });
		}

		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector)
		{
			return Pipe<T, R>(source, (o, _) => x => o.OnNext(selector(x)));
		}

		/// <summary>
		/// Take(0) here lets nothing through and completes only when the first upstream value
		/// arrives, and a negative count acts like zero. UniRx instead completes at once for zero
		/// and throws ArgumentOutOfRangeException for a negative count.
		/// </summary>
		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return Pipe<T, T>(source, (o, slot) =>
			{
				int left = count;
				return x =>
				{
					if (left-- > 0)
					{
						o.OnNext(x);
					}
					if (left <= 0)
					{
						End(slot, o);
					}
				};
			});
		}

		/// <summary>
		/// A negative count here skips nothing, where UniRx throws ArgumentOutOfRangeException.
		/// </summary>
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
		{
			return Pipe<T, T>(source, (o, _) =>
			{
				int left = count;
				return x => { if (left > 0) left--; else o.OnNext(x); };
			});
		}

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Pipe<T, T>(source, (o, slot) => x => { if (predicate(x)) o.OnNext(x); else End(slot, o); });
		}

		public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
		{
			return Pipe<T, Pair<T>>(source, (o, _) =>
			{
				bool has = false;
				T previous = default(T);
				return x =>
				{
					bool had = has;
					T p = previous;
					has = true;
					previous = x;
					if (had)
					{
						o.OnNext(new Pair<T>(p, x));
					}
				};
			});
		}

		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
		{
			return new AnonObservable<T>(o =>
			{
				o.OnNext(value);
				return source.Subscribe(o);
			});
		}

		public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe)
		{
			return new AnonObservable<T>(o =>
			{
				onSubscribe();
				return source.Subscribe(o);
			});
		}

		// Each value (and the end) comes the given scaled time later.
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return new AnonObservable<T>(o =>
			{
				var all = new CompositeDisposable();
				all.Add(source.Subscribe(new AnonObserver<T>(
					x => all.Add(Timer(dueTime).Subscribe(_ => o.OnNext(x))),
					o.OnError,
					() => all.Add(Timer(dueTime).Subscribe(_ => o.OnCompleted())))));
				return all;
			});
		}

		// Each value comes on the frame loop of the frame frameCount later than the one it arrived in.
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
		{
			return new AnonObservable<T>(o =>
			{
				var all = new CompositeDisposable();
				all.Add(source.Subscribe(new AnonObserver<T>(x =>
				{
					int due = Time.frameCount + frameCount;
					IDisposable tick = null;
					tick = FrameLoop.Add(false, () =>
					{
						if (Time.frameCount >= due)
						{
							tick.Dispose();
							o.OnNext(x);
						}
					});
					all.Add(tick);
				}, o.OnError, o.OnCompleted)));
				return all;
			});
		}

		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component)
		{
			return source.TakeUntilDisable(component.gameObject);
		}

		// Ends (OnCompleted) when the object is disabled or destroyed.
		public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject gameObject)
		{
			return Pipe<T, T>(source, (o, slot) =>
			{
				if (gameObject == null)
				{
					End(slot, o);
					return o.OnNext;
				}
				var trigger = ObservableLifecycleTrigger.Of(gameObject);
				Action end = () => End(slot, o);
				trigger.disabled += end;
				slot.OnDispose = () => trigger.disabled -= end;
				return o.OnNext;
			});
		}

		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			return disposable.AddTo(component.gameObject);
		}

		// Disposed when the object is destroyed.
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
			}
			else
			{
				ObservableLifecycleTrigger.Of(gameObject).onDestroyed += disposable.Dispose;
			}
			return disposable;
		}
	}
}
