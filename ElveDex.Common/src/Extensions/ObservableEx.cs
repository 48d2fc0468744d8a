/*
 * Rx helpers that turn INotifyPropertyChanged objects into observables. FromNotifyPropertyChanged
 * emits either the sender on every change or one property's value each time that property changes,
 * and can start with the current value. The event is attached and detached through weakSource, and
 * a null source gives an empty or single-default sequence. PropertyChanged follows one property
 * across a stream of objects, and SampleEach passes an item only when at least the interval has
 * elapsed since the last item it passed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;

namespace ElveDex.Common.Extensions
{
    public static class ObservableEx
    {
        public static IObservable<T> FromNotifyPropertyChanged<T>(this T source)
            where T : class, INotifyPropertyChanged
        {
            if (source == null)
            {
                // A null source completes at once and emits no items.
                return Observable.Empty<T>();
            }

            var weakSource = new WeakReference<T>(source);

            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                handler =>
                {
                    // Handlers are attached and detached through Target; if Target is null at
                    // either moment, nothing is attached or detached.
                    T target = weakSource.Target;
                    if (target != null)
                        target.PropertyChanged += handler;
                },
                handler =>
                {
                    T target = weakSource.Target;
                    if (target != null)
                        target.PropertyChanged -= handler;
                })
                .Select(x => (T)x.Sender);
        }

        public static IObservable<TResult> FromNotifyPropertyChanged<T, TResult>(this T source,
            Expression<Func<T, TResult>> property,
            bool startWithCurrent,
            TResult defaultValue = default(TResult))
            where T : class, INotifyPropertyChanged
        {
            if (source == null)
            {
                return startWithCurrent ? Observable.Return(defaultValue) : Observable.Empty<TResult>();
            }

            // The Where below compares this name with PropertyName, so an event with a null or
            // empty PropertyName does not match and is dropped.
            var propertyName = Type<T>.ExtractPropertyNameWithoutType(property);
            // The getter is compiled once here and reused for every event.
            var getter = property.Compile();

            WeakReference<T> weakSource = new WeakReference<T>(source);
            var observable = Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                   handler =>
                   {
                       T target = weakSource.Target;
                       if (target != null)
                           target.PropertyChanged += handler;
                   },
                   handler =>
                   {
                       T target = weakSource.Target;
                       if (target != null)
                           target.PropertyChanged -= handler;
                   })
                   .Where(x => x.EventArgs.PropertyName == propertyName)
                   .Select(x => getter((T)x.Sender));

            // getter(source) runs now, at call time, so subscribers that come later still receive
            // the value from this moment first.
            return startWithCurrent ? observable.StartWith(getter(source)) : observable;
        }

        public static IObservable<TResult> PropertyChanged<T, TResult>(this IObservable<T> source,
            Expression<Func<T, TResult>> propertry,
            bool startWithCurrent,
            TResult defaultValue = default(TResult))
            where T : class, INotifyPropertyChanged
        {
            // Switch drops the previous object's subscription when source yields a new object; a
            // null object yields defaultValue or nothing, depending on startWithCurrent.
            return source.Select(x => FromNotifyPropertyChanged(x, propertry, startWithCurrent, defaultValue)).Switch();
        }

        public static IObservable<T> SampleEach<T>(this IObservable<T> source, TimeSpan interval)
        {
            // The interval is truncated to whole milliseconds. With 100 ms, items at ticks 0, 50,
            // 120, 180 and 230 pass at 0, 120 and 230.
            var sampleInterval = (int)interval.TotalMilliseconds;
            // previousTick is captured once per call, so every subscriber to the returned sequence
            // shares and updates the same value.
            var previousTick = Environment.TickCount - sampleInterval;

            // The subtraction stays correct across wraparound of Environment.TickCount because int
            // overflow is unchecked. The first item passes at once.
            return source
                .Select(item => new { item, tick = Environment.TickCount })
                .Where(x => x.tick - previousTick >= sampleInterval)
                .Do(x => previousTick = x.tick)
                .Select(x => x.item);
        }
    }
}
