/*
 * A Unity component whose click, Start and Update handlers are all empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSnapScroll : MonoBehaviour {

    public void OnClick()
    {
    }

    void Start () {
    }
	
	void Update () {
    }
}
