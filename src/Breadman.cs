/*
 * ThrowBread finds the GameEngine object by name and passes the item and a fixed (-1.4, 2.1)
 * vector to that object's Engine.DropGeneric.
 */
using UnityEngine;

public class Breadman : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ThrowBread()
	{
		GameObject.Find("GameEngine").GetComponent<Engine>().DropGeneric(this.item, this.item, 1f, new Vector2(-1.4f, 2.1f), true);
	}

	public GameObject item;
}
