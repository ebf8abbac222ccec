/*
 * Publishes messages after a delay. Each queued item gets its own coroutine that waits out the
 * item's delay, removes the item's entries from the list, then publishes the item's message
 * through MessageHub. Each entry pairs a caller id and the item with its coroutine. This lets
 * CompleteNow and CancelItem find an entry by both ids and stop its coroutine: CompleteNow
 * publishes the message at once, and CancelItem publishes nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScheduleManager : MonoBehaviour
{
    public static  ScheduleManager        Instance;
    /// <summary>
    /// Holds entries whose coroutine is still waiting. A coroutine removes its own entries when it
    /// finishes; CompleteNow and CancelItem remove them early.
    /// </summary>
    public readonly List<QueueItemData>   _queueItems = new List<QueueItemData>();

    public class QueueItemData
    {
        public int Id;
        public QueueItem  QueueItem;
        /// <summary>
        /// This is the same IEnumerator handed to StartCoroutine, and StopCoroutine needs that
        /// exact instance to halt it.
        /// </summary>
        public IEnumerator Routine;
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }
    }

    public void QueueItem(int id, QueueItem item)
    {
        var queueItemData = new QueueItemData
                            {
                                Id        = id,
                                QueueItem = item,
                                Routine   = StartQueueItemProcess(item)
                            };

        _queueItems.Add(queueItemData);
        // The entry is added before the coroutine starts, so it is already in the list when the
        // coroutine body begins running.
        StartCoroutine(queueItemData.Routine);
    }

    public void CompleteNow(int queueItemId, int uniqueId)
    {
        // Both ids must match. If several entries match, only the first one is handled.
        QueueItemData queueItemData = _queueItems.FirstOrDefault(p => p.Id == queueItemId && p.QueueItem.ItemId == uniqueId);

        if (queueItemData == null)
        {
            Debugger.LogResult("Schedulemanager","Queue did not contain the item you were trying to complete", Debugger.DebugLevel.Error, Debugger.LogCategory.None);
            return;
        }
        // Stopping first keeps the coroutine from publishing the same message a second time when
        // its delay ends.
        StopCoroutine(queueItemData.Routine);
        MessageHub.Instance.Publish(queueItemData.QueueItem.Message);
        _queueItems.Remove(queueItemData);
    }

    public void CancelItem(int queueItemId, int itemId)
    {
        QueueItemData queueItemData = _queueItems.FirstOrDefault(p => p.Id == queueItemId && p.QueueItem.ItemId == itemId);

        if (queueItemData == null)
        {
            return;
        }
        StopCoroutine(queueItemData.Routine);
        _queueItems.Remove(queueItemData);
    }

    IEnumerator StartQueueItemProcess(QueueItem item)
    {
        // The int cast truncates the delay to whole seconds, so a 2.9-second delay waits 2
        // seconds.
        yield return new WaitForSeconds((int)item.Delay.TotalSeconds);

        // Matches by item reference, so every entry holding this QueueItem is removed, not only
        // the one this coroutine belongs to.
        _queueItems.RemoveAll(p => p.QueueItem == item);
        MessageHub.Instance.Publish(item.Message);
    }
}
