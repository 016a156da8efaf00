// The phone's UI thread, headless: a SynchronizationContext whose work waits in a queue and runs only
// while the device stand-in pumps it, on the thread that created it. It also counts the asynchronous
// operations in flight (WebClient's DownloadStringAsync/UploadStringAsync), so the pump knows when
// the app is waiting for the server.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Dispositivo
{
    public sealed class FilaUi : SynchronizationContext
    {
        /// <summary>The queue of the device now on; timers and animations post to it.</summary>
        public static FilaUi Atual { get; internal set; }

        private readonly object trava = new object();
        private readonly Queue<(SendOrPostCallback, object)> fila = new Queue<(SendOrPostCallback, object)>();
        private int operacoes;

        public Thread Thread { get; } = Thread.CurrentThread;

        /// <summary>Web requests (AsyncOperation) started and not yet completed.</summary>
        public int OperacoesPendentes => Volatile.Read(ref operacoes);

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (trava)
            {
                fila.Enqueue((d, state));
                Monitor.PulseAll(trava);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using var feito = new ManualResetEventSlim();
            Exception erro = null;
            Post(_ =>
            {
                try { d(state); }
                catch (Exception e) { erro = e; }
                finally { feito.Set(); }
            }, null);
            feito.Wait();
            if (erro != null)
                ExceptionDispatchInfo.Capture(erro).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        // Async void methods report here too; only WebClient's AsyncOperation counts as a request (its
        // constructor may be inlined into AsyncOperationManager.CreateOperation).
        public override void OperationStarted()
        {
            if (DeAsyncOperation())
                Interlocked.Increment(ref operacoes);
        }

        public override void OperationCompleted()
        {
            if (DeAsyncOperation())
                Interlocked.Decrement(ref operacoes);
        }

        private static bool DeAsyncOperation()
        {
            foreach (var quadro in new StackTrace().GetFrames())
                if (quadro.GetMethod()?.DeclaringType is Type t && (t == typeof(AsyncOperation) || t == typeof(AsyncOperationManager)))
                    return true;
            return false;
        }

        /// <summary>
        /// Runs one queued piece of work, waiting up to <paramref name="esperaMs"/> for one to come.
        /// An exception it throws (an async void handler's too) comes out of here.
        /// </summary>
        public bool RodarUm(int esperaMs)
        {
            (SendOrPostCallback d, object s) trabalho;
            lock (trava)
            {
                if (fila.Count == 0 && esperaMs > 0)
                    Monitor.Wait(trava, esperaMs);
                if (fila.Count == 0)
                    return false;
                trabalho = fila.Dequeue();
            }
            trabalho.d(trabalho.s);
            return true;
        }
    }
}
