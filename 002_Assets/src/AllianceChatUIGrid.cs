/*
 * Reorders the alliance chat grid's rows to follow the alliance messages sorted by time, matching
 * each row by its name parsed as that message's index in the alliance list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AllianceChatUIGrid : UIGrid
{

    /// <summary>
    /// Callback to sort the items by.
    /// </summary>
    protected override void Sort(List<Transform> list)
    {
        List<Transform> sortedRows = new List<Transform>();

        foreach (Jalberel.Shared.Models.Shared.SharedChatMessage cm in Chat.ChatMessages[(int)Chat.ChatType.Alliance].OrderBy(x => x.Time))
        {
            foreach (Transform row in list)
            {
                int rowIndex = int.Parse(row.name);
                // Unmatched rows are dropped; for example, times 5, 3, 4 at indices 0, 1, 2 give
                // the row order 1, 2, 0.
                if (rowIndex == Chat.ChatMessages[(int)Chat.ChatType.Alliance].IndexOf(cm))
                {
                    sortedRows.Add(row);
                    break;
                }
            }
        }

        list.Clear();
        list.AddRange(sortedRows);
    }
}
