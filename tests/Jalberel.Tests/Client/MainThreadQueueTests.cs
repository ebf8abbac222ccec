using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Client
{
    /// <summary>AzureQueueHandler, which hands the replies and requests of other threads to the main thread.</summary>
    public sealed class MainThreadQueueTests : IDisposable
    {
        public MainThreadQueueTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void An_item_added_as_the_one_before_it_ends_is_still_run()
        {
            var queue = new GameObject("Network").AddComponent<AzureQueueHandler>();
            int ran = 0;
            int stalledAt = -1;
            // Each item is added from another thread just as the one before it ends, when the queue looks whether
            // it is empty. One left waiting would run only with the next item added (a request's retry, 30 s on).
            var adder = new Thread(() =>
            {
                var random = new System.Random(1);
                for (int i = 0; i < 20000; i++)
                {
                    queue.QueueActionItemOnMain(new AzureQueueItem { ItemAction = () => Volatile.Write(ref ran, ran + 1) });
                    var waited = Stopwatch.StartNew();
                    while (Volatile.Read(ref ran) <= i)
                    {
                        if (waited.Elapsed > TimeSpan.FromSeconds(10))
                        {
                            stalledAt = i;
                            return;
                        }
                    }
                    Thread.SpinWait(random.Next(0, 50));
                }
            });
            adder.Start();
            while (adder.IsAlive)
            {
                EngineLoop.RunFrame(0.2f);
            }
            Assert.Equal(-1, stalledAt);
            Assert.Equal(20000, ran);
        }
    }
}
