// Stand-in for the Redux.NET library, which no package registry here serves: only the members that
// WebCamDriver and the CameraDiscoveryCore stand-in call. The store really reduces, runs its
// middlewares in order and tells its subscribers after every action.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Redux
{
    /// <summary>Marker for everything that can be dispatched.</summary>
    public interface IAction
    {
    }

    public delegate IAction Dispatcher(IAction action);

    public delegate TState Reducer<TState>(TState previousState, IAction action);

    public delegate Func<Dispatcher, Dispatcher> Middleware<TState>(IStore<TState> store);

    public interface IStore<TState> : IObservable<TState>
    {
        IAction Dispatch(IAction action);

        TState GetState();

        event Action StateChanged;
    }

    /// <summary>
    /// One state, changed only by the reducer. Dispatch may come from any thread: reducing and
    /// telling the subscribers run under one lock, so each subscriber sees the actions one after
    /// the other, in the order they were reduced.
    /// </summary>
    public class Store<TState> : IStore<TState>
    {
        private readonly object _syncRoot = new object();
        private readonly Reducer<TState> _reducer;
        private readonly Dispatcher _dispatcher;
        private readonly List<IObserver<TState>> _observers = new List<IObserver<TState>>();
        private TState _lastState;

        public Store(Reducer<TState> reducer, TState initialState, params Middleware<TState>[] middlewares)
        {
            _reducer = reducer;
            _lastState = initialState;
            // The first middleware is the outermost: it sees an action first and hands it on to
            // the next one, the last one hands it to the reducer.
            Dispatcher dispatcher = InnerDispatch;
            foreach (var middleware in middlewares.Reverse())
            {
                dispatcher = middleware(this)(dispatcher);
            }
            _dispatcher = dispatcher;
        }

        public event Action StateChanged;

        public IAction Dispatch(IAction action) => _dispatcher(action);

        public TState GetState()
        {
            lock (_syncRoot)
            {
                return _lastState;
            }
        }

        /// <summary>A new observer is given the current state first, then each later one.</summary>
        public IDisposable Subscribe(IObserver<TState> observer)
        {
            lock (_syncRoot)
            {
                _observers.Add(observer);
                observer.OnNext(_lastState);
            }
            return new Unsubscriber(() =>
            {
                lock (_syncRoot)
                {
                    _observers.Remove(observer);
                }
            });
        }

        private IAction InnerDispatch(IAction action)
        {
            lock (_syncRoot)
            {
                _lastState = _reducer(_lastState, action);
                foreach (var observer in _observers.ToList())
                {
                    observer.OnNext(_lastState);
                }
                StateChanged?.Invoke();
            }
            return action;
        }

        private sealed class Unsubscriber : IDisposable
        {
            private Action _dispose;

            public Unsubscriber(Action dispose) => _dispose = dispose;

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }
}
