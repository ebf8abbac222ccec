/*
 * Orders global chat rows by message time. Each row is matched to its message through the integer
 * index in its name, and rows with no matching message are dropped.
 */
using Jalberel.Shared.Models.Shared;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GlobalChatUIGrid : UIGrid
{
    protected override void Sort(List<Transform> list)
    {
        List<Transform> sortedRows = new List<Transform>();
        foreach (SharedChatMessage chatMessage in Chat.ChatMessages[(int)Chat.ChatType.Global].OrderBy(x => x.Time))
        {
            foreach (Transform trans in list)
            {
                // A row name that is not an integer makes int.Parse throw.
                var k = int.Parse(trans.name);
                if (k == Chat.ChatMessages[(int)Chat.ChatType.Global].IndexOf(chatMessage))
                {
                    sortedRows.Add(trans);
                    break;
                }
            }
        }
        list.Clear();
        list.AddRange(sortedRows);
    }
}
