/*
 * Sets a TextMesh once at Start: controllerText when Controller reports a connected controller or
 * when running in the editor, otherwise touchText.
 */
using UnityEngine;

public class SetMountText : MonoBehaviour
{
    public string controllerText;
    public string touchText;
    private void Start()
    {
        if (Controller.IsMogaConnected || Application.isEditor)
        {
            base.GetComponent<TextMesh>().text = this.controllerText;
        }
        else
        {
            base.GetComponent<TextMesh>().text = this.touchText;
        }
    }
}
