/*
 * Plain mutable holder pairing a message with a delay and an integer id.
 */
using System;


public class QueueItem
{
  public TimeSpan Delay;
  public ITinyMessage Message;
  public int ItemId;
}
