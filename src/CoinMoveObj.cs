using UnityEngine;

/// <summary>
/// A collected coin flying to the money counter; it adds the money when it gets there.
/// </summary>
public class CoinMoveObj : MonoBehaviour {

	public float speed = 15f;

	GameObject goalObj;

	public void StartMove(GameObject goal)
	{
		goalObj = goal;
	}

	void Update()
	{
		if(goalObj == null)
		{
			return;
		}

		transform.position = Vector3.MoveTowards(transform.position, goalObj.transform.position, speed * Time.deltaTime);

		if(transform.position == goalObj.transform.position)
		{
			FindObjectOfType<MoneyManager>().Add();
			Destroy(gameObject);
			goalObj = null;
		}
	}
}
