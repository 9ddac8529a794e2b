using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat history list: a "name: msg" row a message, newest last; past MaxRows the oldest row
/// goes.
/// </summary>
public class DanmukuHistoryListManager : MonoBehaviour
{
    private const int MaxRows = 50;

    private Queue<GameObject> rows = new Queue<GameObject>();

    /// <summary>
    /// Empties the list.
    /// </summary>
    public void Init()
    {
        while (rows.Count > 0)
        {
            Destroy(rows.Dequeue());
        }
    }

    /// <summary>
    /// A sender who has left the room (null) leaves the message alone on its row.
    /// </summary>
    public void AddBulletToListPanel(UserData sender, string msg)
    {
        Text row = new GameObject("Row").AddComponent<Text>();
        row.transform.SetParent(transform, false);
        row.text = sender == null ? msg : sender.username + ": " + msg;
        rows.Enqueue(row.gameObject);
        if (rows.Count > MaxRows)
        {
            Destroy(rows.Dequeue());
        }
    }
}
