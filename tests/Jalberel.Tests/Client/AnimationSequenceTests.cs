/*
 * Checks that an AnimationSequence restarted after StopSequence plays from its first step again.
 * Three steps record their index, frames run until two have played, then the sequence is stopped
 * and replayed, and the full order 0, 1, 2 is expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Jalberel.Tests.Client
{
    /// <summary>AnimationSequence, which plays the steps of a screen's or a progress bar's animation one after another.</summary>
    public sealed class AnimationSequenceTests : IDisposable
    {
        public AnimationSequenceTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void A_forward_run_started_after_a_stopped_one_begins_at_the_first_step()
        {
            var played = new List<int>();
            var sequence = new GameObject("Sequence").AddComponent<AnimationSequence>();
            // Three steps of a function event each, a tenth of a second apart.
            sequence.Sequences = Enumerable.Range(0, 3).Select(step =>
            {
                var action = new UnityEvent();
                // Each step records its own index, so the list shows the order the steps ran in.
                action.AddListener(() => played.Add(step));
                return new AnimSequence { SequenceEvents = new List<AnimSequenceEvent> { new AnimSequenceEvent { UseEvent = true, EventAction = action, OverrideNextStepTime = 0.1f } } };
            }).ToArray();

            sequence.PlaySequencer();
            Assert.True(StartedGame.RunUntil(() => played.Count == 2));
            sequence.StopSequence();
            // Cleared so that the final assertion sees only the second run's steps.
            played.Clear();

            sequence.PlaySequencer();
            Assert.True(StartedGame.RunUntil(() => played.Count == 3));
            Assert.Equal(new[] { 0, 1, 2 }, played);
        }
    }
}
