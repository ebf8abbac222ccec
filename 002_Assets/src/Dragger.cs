/*
 * Routes press and drag input on this handle to the shared GridPlacer, passing on press-down the
 * building found two levels up the hierarchy. A release can also start one tutorial step after a
 * short delay.
 */
using UnityEngine;
using Assets.Tutorial.Scripts;

public class Dragger : InputDetector {

	public PlayerBuildingObject _buildingObject;
    public bool TutorialSequence;
	
    void Start()
    {
        _buildingObject = transform.parent.parent.GetComponent<PlayerBuildingObject>();
    }

	public override void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			GridPlacer.Instance.OnPressDown(_buildingObject);
		}
		else
		{
			GridPlacer.Instance.OnPressUp();
		    if (TutorialSequence)
		    {
		        // Invoke calls TutorialDelay by its name after 0.1 seconds, so renaming that
		        // method silently breaks this call.
		        Invoke("TutorialDelay", 0.1f);
		    }
		}
	}
    private void TutorialDelay()
    {
        TutorialManager.Instance.PlaySequence(-1);
        // Clearing the flag makes the tutorial step run only after the first release.
        TutorialSequence = false;
    }

	public override  void OnDragStart ()
	{
		GridPlacer.Instance.DragStart();
	}

	public override void OnDrag (Vector2 delta)
	{
		GridPlacer.Instance.Drag();
	}
	
}
