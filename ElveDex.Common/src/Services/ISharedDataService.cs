/*
 * Shares data of one type: set a value, register a source observable, and subscribe to updates.
 */
using System;

namespace ElveDex.Common.Services
{
    public interface ISharedDataService<TKey, TData>
    {
        void SetData(TData data);

        IDisposable Register(IObservable<TData> observable);

        IObservable<TData> GetSharedDataSubcribtion();
    }
}
