using UnityEngine;

public class AttachToGUICam : MonoBehaviour {

    private Camera cam;

	
	// Use this for initialization
	void Start () {
        //Get the canvas attached to the gameobject this script is attached to
        Canvas temp = this.gameObject.GetComponent<Canvas>();

        cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<Camera>();

        if (temp != null)
        {

        }
        else
        {
            print("derp!");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
