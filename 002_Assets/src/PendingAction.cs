using UnityEngine;

/// <summary>
/// Counts the actions still waiting for the server. The communicating indicator is due once the
/// first of them has waited longer than its delay; the count falls with each cancel.
/// </summary>
public class PendingAction
{
    public enum ActionType
    {
        General = 0,
        Chat = 1,
        Search = 2
    }

    private static PendingAction _instance;

    public static PendingAction Instance
    {
        get { return _instance ?? (_instance = new PendingAction()); }
    }

    private int _pendingCount;
    private float _showAt;

    public bool IsShowing
    {
        get { return _pendingCount > 0 && Time.realtimeSinceStartup >= _showAt; }
    }

    public void CommunicatingWithServer(ActionType actionType = ActionType.General, float delay = 1f)
    {
        if (_pendingCount == 0)
            _showAt = Time.realtimeSinceStartup + delay;

        _pendingCount++;
    }

    public void CancelCommunication()
    {
        if (_pendingCount > 0)
            _pendingCount--;
    }
}
