/*
 * Downloads sourceUrl in a Start coroutine and draws the returned text, plus tex when it is set,
 * with immediate-mode GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JSONTest : MonoBehaviour
{
   public string sourceUrl;

   private string displayString = "loading...";
   private Hashtable[] games = new Hashtable[3];

   Texture2D tex;
   
    IEnumerator Start()
   {
      WWW www = new WWW(sourceUrl);
      yield return www;

      displayString = www.text;
      Debug.Log(displayString);


      // Yielding on the WWW has already waited for the request to complete, so isDone is true and
      // this loop exits at once.
      while (!www.isDone)
      {
      }

      displayString = "Line 1: " + www.text;
   }
   void Update() {}
    void OnGUI () {
        GUI.Label(new Rect(20, 20, 1000, 1000), displayString);

        if (tex)
        {
            GUI.Label(new Rect(555, 222, 128, 128), tex);
        }
        else 
        {
            Debug.Log("fuck?");
        }

    }
}
