/*
 * Returns to the Interface scene when this object is clicked, and ignores clicks while the
 * navigator is already loading a scene.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Interface.Navigation;

public class FendeTo_GameCloseButton : MonoBehaviour
{
	void Start () 
	{
		gameObject.AddComponent<MouseEventSystem> ().MouseEvent += OnClose;
	}
	
	void OnClose(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && !Navigator.getInstance ().isLoading) 
		{
			Navigator.getInstance ().LoadLevel ("Interface");
		}
	}
}
