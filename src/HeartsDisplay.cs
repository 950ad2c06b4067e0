/*
 * Draws a row of heart icons and breaks them one by one. SetHealth must run before AddHearts,
 * which creates the hearts.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeartsDisplay : MonoBehaviour
{
	public GameObject heartsLocation;
	public GameObject heartPrefab;
    int _numOfHearts;
    bool _ltr = true;
    
	List<HeartController> _hearts = new List<HeartController>();

    public void SetHealth(int number, bool ltr = true)
    {
        _ltr = ltr;
        _numOfHearts = number;
    }

    public void AddHearts()
    {
        for (int i = 0; i < _numOfHearts; i++)
        {
			GameObject heart = Instantiate (heartPrefab, this.heartsLocation.transform);
			// Hearts sit 11 units apart and run leftward when ltr is false, so three hearts land
			// at x = 0, 11, 22 or at 0, -11, -22.
			heart.transform.localPosition = new Vector3 (i * 11 * (_ltr ? 1 : -1), 0, 0);
			heart.transform.localScale = Vector3.one;
            HeartController heartController = heart.GetComponent <HeartController>();
            _hearts.Add(heartController);
        }
    }

    public void RemoveHeart()
    {
        // The count doubles as the index of the newest unbroken heart, so with 3 hearts the first
        // call breaks index 2.
        _numOfHearts--;
        _hearts[_numOfHearts].PlayBreakAnimation();
    }
}
