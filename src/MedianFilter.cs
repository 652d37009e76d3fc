/*
 * Defines Point, a timed 2D position sample with its deltas, and TSingleton, a MonoBehaviour base
 * class. TSingleton keeps the first instance of a type in a static field and destroys the
 * GameObject of any later one.
 */
using UnityEngine;

/// <summary>
/// Point.
/// </summary>
public class Point 
{
	public Vector2 pos;
	public double time;

	public float deltaPosition;
	public float deltaTime;

	public Point(Vector3 p, float t, float delta_pos, float delta_time)
	{
		// The Vector3 argument is narrowed to Vector2, which drops z.
		pos = p;
		time = t;

		deltaPosition = delta_pos;
		deltaTime = delta_time;
	}
}

public class TSingleton<T> : MonoBehaviour where T : class
{
	static T ms_Singleton;
	public static T singleton{
		get{
			return ms_Singleton;
		}
	}
	protected virtual void Awake()
	{
		if(ms_Singleton == null)
		{
			ms_Singleton = this as T;
		}else{
			print ("Istnieje juz singleton typu "+ms_Singleton.GetType().Name);
			Destroy(gameObject);
		}
	}
	protected virtual void OnDestroy()
	{
		// Clears the static field only when it holds this object, so destroying a duplicate leaves
		// the first instance registered.
		if(ms_Singleton == this)
		{
			ms_Singleton = null;
		}
	}
}
