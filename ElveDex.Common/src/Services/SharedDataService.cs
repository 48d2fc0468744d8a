/*
 * Shares the latest value of TData between publishers and subscribers. SetData and Register push
 * values into a Subject. GetSharedDataSubcribtion hands out a replaying view of that Subject,
 * which is created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace ElveDex.Common.Services
{
    public class SharedDataService<TKey, TData> : ISharedDataService<TKey, TData>
    {
        private readonly Dictionary<Type, Tuple<Subject<TData>, IObservable<TData>>> dataSubscription;

        public SharedDataService()
        {
            dataSubscription = new Dictionary<Type, Tuple<Subject<TData>, IObservable<TData>>>();
        }

        public void SetData(TData data)
        {
            GetOrCreateSubject().Item1.OnNext(data);
        }

        public IDisposable Register(IObservable<TData> observable)
        {
            return observable.Subscribe(SetData);
        }

        public IObservable<TData> GetSharedDataSubcribtion()
        {
            return GetOrCreateSubject().Item2;
        }

        private Tuple<Subject<TData>, IObservable<TData>> GetOrCreateSubject()
        {
            // The key is always typeof(TKey), so each instance's dictionary holds at most one
            // entry.
            var type = typeof(TKey);
            if (dataSubscription.ContainsKey(type))
            {
                return dataSubscription[type];
            }

            var subject = new Subject<TData>();
            var publish = subject.Publish();
            publish.Connect();
            // Connecting Replay(1) at once makes it cache values even with no subscribers: after
            // SetData(a) and SetData(b), a new subscriber receives b first.
            var replay = publish.Replay(1);
            replay.Connect();
            
            var tuple = new Tuple<Subject<TData>, IObservable<TData>>(subject, replay);
            dataSubscription.Add(type, tuple);
            return tuple;
        }
    }
}
