/*
 * Moves a marker along a shared point path while animation is on, running forward or backward.
 * Path, direction and settings are static and shared by all instances, while each instance keeps
 * its own progress and scale.
 */
using UnityEngine;

[System.Serializable]
public class Dot : MonoBehaviour {

		
	float fraction;
	
	[System.NonSerialized]
	public static bool animate;
	
	bool prevAnim;
	[System.NonSerialized]
	public static Vector3[] pathPoints;
	
	float speed;
	
	[System.NonSerialized]
	public static float vel=24;
	
	Vector3 scaleTarget;
	
	[System.NonSerialized]
	public static int index;
	
	[System.NonSerialized]
	public static bool inverted;
	
   public void Start () {
		animate=false;
		prevAnim = false;
		
		
		
	}
	
	
	public void Update () {
		if(GUISettingss.relaxMode) return;
		
		transform.localScale = Vector3.Lerp (transform.localScale, scaleTarget, Time.deltaTime*2);
		// Runs only on the frame animate turns true. For example, vel 24 over 48 points gives a
		// speed of 0.5, a full pass in 2 seconds, and index 10 of 40 points starts at fraction
		// 0.25.
		if(!prevAnim && animate)
		{
			
				if(GUISettingss.thickTrace)
				speed = vel / Path.pathPoints.Count;
			else 
				speed = vel / Path.pathPoints.Count;
			
			transform.position = pathPoints[index];
			fraction = index*1f / pathPoints.Length;
			
			
			if(GUISettingss.thickTrace)
				scaleTarget = new Vector3(0.8f,0.8f,0.8f);
			else scaleTarget = new Vector3(0.53f,0.53f,0.53f);
			
			
		}
		
		
		
		if(animate)
		{
			if(fraction<=1 && fraction>=0)
			{
				// The dot moves only while lives remain and after it has grown past half scale.
				if(Trace.lives > 0)
					if(transform.localScale.x>0.5f )
					{
						
						
						{
							transform.position = iTween.PointOnPath(pathPoints, fraction);
							{
								if(!inverted)
									fraction += Time.deltaTime * speed;
								else 
									fraction -= Time.deltaTime * speed;
							}
						}
						
					}
			}
			else
			{
				// Wraps to the start of the travel direction; the dot does not move on the frame
				// of the wrap.
				if(inverted)
					fraction = 1;
				else fraction = 0;
				
				
			}
			
		}
		else
		{
			scaleTarget =  Vector3.zero;
		}
		
		
		prevAnim = animate;
	}
}
