using UnityEngine;

[System.Serializable]
public class MirrorFace : MonoBehaviour {
	public bool isCurrentSelection;
	//Gun Control
	public float hSliderValue = 0.5f; // Value for the slider gui.
	//Limits for the slider
	public float minAngle;
	public float maxAngle;

	//This function tells the mirror to rotate based on the current slider value.
	
	public virtual void  Start (){}
	
	public virtual void  Update (){
		Debug.DrawRay(transform.position, transform.forward * 4, Color.blue);//DEBUG Ray
		// The slider value 0..1 picks a yaw between minAngle and maxAngle, e.g. 0.5 with 0 and 90
		// gives 45.
		if(isCurrentSelection) transform.eulerAngles = new Vector3(0, Mathf.Lerp(minAngle, maxAngle, hSliderValue), 0);
	}

	public virtual void  OnGUI (){
		//Stuff for displaying it to the player.

		if(isCurrentSelection) {
		var currentObjectPos = Camera.main.WorldToScreenPoint(transform.position);
		// Screen y is flipped for GUI space; the 250-wide slider is centred on the mirror and
		// placed 40 pixels below it.
		hSliderValue = GUI.HorizontalSlider( new Rect (currentObjectPos.x-125, Screen.height - currentObjectPos.y + 40, 250 ,50), hSliderValue, 0.0f, 1.0f );
		}
	}
   public virtual void Main() {}
}
