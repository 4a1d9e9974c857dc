using UnityEngine;

public class NGUI_Background : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    GetComponent<UIWidget>().SetAnchor(transform.parent);
	}
	
	// Update is called once per frame
	void Update ()
    {}
}
