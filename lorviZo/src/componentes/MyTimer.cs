using System;
using System.Threading;
using Xamarin.Forms;

namespace lorviZo.componentes
{
    /// <summary>
    /// Calls the action every timeSpan on Device.StartTimer until Stop; with repetir false it
    /// calls it once. Start while running does nothing, so the timer never runs twice.
    /// </summary>
    public class MyTimer
    {
        private readonly TimeSpan _timeSpan;
        private readonly Action _callback;
        private readonly bool _repetir;
        private CancellationTokenSource _cancellation = new CancellationTokenSource();
        private bool _ativo = false;

        public MyTimer(TimeSpan timeSpan, Action callback, bool repetir)
        {
            _timeSpan = timeSpan;
            _callback = callback;
            _repetir = repetir;
        }

        public void Start()
        {
            if (_ativo) return;
            _ativo = true;

            CancellationTokenSource cts = _cancellation;
            Device.StartTimer(_timeSpan, () =>
            {
                if (cts.IsCancellationRequested) return false;

                if (!_repetir) _ativo = false;
                _callback.Invoke();

                return _repetir && !cts.IsCancellationRequested;
            });
        }

        public void Stop()
        {
            _ativo = false;
            Interlocked.Exchange(ref _cancellation, new CancellationTokenSource()).Cancel();
        }
    }
}
