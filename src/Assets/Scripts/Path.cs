/*
 * Builds, draws and reshapes a closed random loop that a LineRenderer shows. Start seeds the
 * static node array. SetLinePoints samples a smooth curve through the nodes into pathPoints and
 * Dot.pathPoints, and SetLineRenderer copies those samples to the renderer. AnimateNew runs at
 * start and whenever another script sets restart. After a pass it adds two nodes and after a fail
 * it removes one, re-rolls the shape through CheckOverlap, morphs shape and color over one second,
 * then sets Trace.state to 0. The nodes, pathsize, pathPoints and pass/fail flags are static, so
 * other scripts read and set them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
 public class Path:MonoBehaviour
{
	public LineRenderer lr;
	/// <summary>
	/// Length of every step of the random walk in SetNodes. SetLinePoints also uses it to scale how
	/// many samples the closing segment gets.
	/// </summary>
	private float nodeGap;
	[System.NonSerialized]
	public static Vector3[] nodes;
	
	[System.NonSerialized]
	public static int pathsize=4;
	/// <summary>
	/// Start and end shapes of the one-second morph, indexed in step with nodes.
	/// </summary>
	private Vector3[] oldNodes;
	private Vector3[] newNodes;
	[System.NonSerialized]
	public static bool restart;
	private float prevangle;
	[System.NonSerialized]
	public static  bool curvesPassed;
	[System.NonSerialized]
	public static List<Vector3>pathPoints=new List<Vector3>();
	[System.NonSerialized]
	public static float alfa=0.6f;
	[System.NonSerialized]
	public static bool curvesFailed=false;
	bool overlapChecked;

	public Path()
	{
		nodeGap = 3.0f;	
	}
	
	public virtual void Start()
	{
		if (GUISettingss.startNewGame)
		{
			curvesPassed = false;
			curvesFailed=false;
			if (GUISettingss.relaxMode)
				GUIScores.posted= true;
			else
				GUIScores.posted = false;
			// Level 0 gives 4, level 1 gives 12, level 2 gives 20. The last node repeats the first
			// so the loop closes.
			pathsize = 4 + GUISettingss.selectionLevel * 8;
			nodes = new Vector3[pathsize];
			
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i] = Vector3.zero;
			}
		}
		else
		 lr.material.SetColor("_Color",GUINavegation.newColor); 
		
		// On a continued game pathsize keeps its static value from the previous round.
		oldNodes = new Vector3[pathsize];
		newNodes = new Vector3[pathsize];
		
		if(GUISettingss.thickTrace)
		lr.SetWidth(0.6f, 0.6f);
		SetLinePoints();
		SetLineRenderer();
		// Marks a new game as passed so AnimateNew takes the grow branch and builds the first real
		// shape.
		if(  GUISettingss.startNewGame)
		curvesPassed =true;
		StartCoroutine(AnimateNew());
		GUISettingss.startNewGame=false;
		
		
	}
	
	/// <summary>
	/// Random walk from the origin. The first heading is random, and each later one turns 30 to 150
	/// degrees either way, so the walk never doubles straight back. It closes on node 0, shifts by
	/// the summed interior nodes divided by pathsize, and clamps to the screen. Clamping can
	/// shorten some steps below nodeGap.
	/// </summary>
	public virtual void SetNodes()
	{
		float PlanarXPos = 0, PlanarYPos = 0;
		nodes=new Vector3[pathsize];
		nodes[0] = Vector3.zero;
		for (int i = 1; i < nodes.Length -1 ; i++) {
			Vector2 coordenates = new Vector2();
		        float angle;
				if(i==1)
					angle=Random.Range(0.0f,360.0f);
				else 
					angle=prevangle+Random.Range(30.0f,150.0f)*RandomSign();	
			prevangle=angle;
			coordenates.x =nodeGap* Mathf.Cos(angle * Mathf.Deg2Rad);
			coordenates.y =nodeGap* Mathf.Sin(angle * Mathf.Deg2Rad);
			nodes [i].x = nodes [i - 1].x + coordenates.x;
			nodes [i].y = nodes [i - 1].y + coordenates.y;
			nodes [i].z = 0;
			PlanarXPos += nodes[i].x;
			PlanarYPos += nodes[i].y;
			
		}
	
		nodes [nodes.Length - 1] = nodes [0];
		
		PlanarXPos /= pathsize;
		PlanarYPos /= pathsize;
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i].x -= PlanarXPos;
			nodes[i].y -= PlanarYPos;
			
			// For a 1920x1080 screen this is about 7.11, so x stays within ±7.11 while y stays
			// within ±4.
			float aspect= 4*Screen.width/(float)Screen.height;
			
			
			if(nodes[i].x>aspect)
				nodes[i].x=aspect;
			       if(nodes[i].x<-aspect)
				nodes[i].x=-aspect;
			

				if(nodes[i].y>4.0f)
				nodes[i].y =4.0f;
			if(nodes[i].y<-4.0f)
				nodes[i].y =-4.0f;
			
		}
		
	
	}
	
	public virtual void SetLinePoints()
	{
  int lrRes = 20;
   // With 6 nodes, 5*20+1 gives 101.
   int calcRes = (nodes.Length - 1) * lrRes + 1;	//Number of segments generated		
		
		pathPoints=new List<Vector3>();

			float pathLength=Vector3.Distance(nodes[pathsize -1], nodes[pathsize- 2]);
			
			float t = 0;
		   // Uniform steps of t over all but the last segment. With 101 this takes n from 0 to 80,
		   // so t reaches 0.8.
		   for (int n = 0; n < (calcRes-lrRes); n++) {
			    t = n / (float)(calcRes -1 );
 			    pathPoints.Add(iTween.PointOnPath(nodes, t));
			}
			 // The closing segment gets samples in proportion to its own length. A segment of one
			 // nodeGap gives 20 samples, from the last t up to 1.
			 int count=(int)(pathLength*lrRes/nodeGap);
			for (int num=1; num<count+1; num++) {
 			    pathPoints.Add(iTween.PointOnPath(nodes, t +(1-t)*(num*1.0f/count)));
			}
		Dot.pathPoints=new Vector3[pathPoints.Count];
		int m=0;
		foreach (Vector3 item in pathPoints) {
						Dot.pathPoints[m]=item;
			m++;
				}
	}
	
	
	
	
	
	/// <summary>
	/// Shifts the samples by 10, so vertex i takes sample i+10 and the last ten vertices take
	/// samples 1 to 10. The ends then meet at the midpoint of samples 9 and 11 instead of at node
	/// 0. This needs at least 12 samples.
	/// </summary>
	public virtual void SetLineRenderer()
	{

		
		lr.SetVertexCount (pathPoints.Count);
		for (int i = 0; i < pathPoints.Count-10; i ++) {
					
			lr.SetPosition (i, pathPoints[i+10]);
		}
		
		for (int i = pathPoints.Count-10; i < pathPoints.Count; i ++) {
			lr.SetPosition (i, pathPoints[i-(pathPoints.Count-11)]);
		}
			Vector3 mid = (pathPoints[9]+pathPoints[11])*.5f;
		lr.SetPosition (0, mid);
		
		lr.SetPosition (pathPoints.Count-1, mid);
		
	}
	/// <summary>
	/// Counts sample pairs at least 5 indices apart that lie closer than 0.09, a measure of how
	/// much the loop touches itself. It keeps re-rolling SetNodes until that count and the total
	/// length are acceptable. While it searches, the drawn line lerps toward candidates.
	/// overlapChecked is the flag AnimateNew waits on.
	/// </summary>
	public virtual System.Collections.IEnumerator  CheckOverlap()
	{
		overlapChecked=false;		
		int count=0;
		for (int n = 0; n < pathPoints.Count-1; n ++)
				{
					for (int k = n+5; k < pathPoints.Count; k ++)
					{
						if(Vector3.Distance(pathPoints[n],pathPoints[k])<.09f)
							count ++;
					}
				}
		int passcount=0;
		int sampleSize=50;
		Vector3[,] tempNodes=new Vector3[sampleSize,pathsize];
		int[] tempCounts=new int[sampleSize];
		float[] tempLengths=new float[sampleSize];
		Vector3[] tempOldNodes=new Vector3[pathsize];
		Vector3[] tempNewNodes=new Vector3[pathsize];
		for (int i=0; i<nodes.Length; i++) 	
				{
			tempOldNodes[i]=oldNodes[i];
				}
		for (int i=0; i<nodes.Length; i++) 	
				{
			tempNewNodes[i]=nodes[i];
				}
		float startTime=Time.time;
	bool extraAnim=false;
		// For pathsize 6, this needs at most 8 close pairs and a length between 13.5 and 22.5.
		while(count >5+pathsize*.5f || GetPathLength()<pathsize*3-(3+pathsize*.25f) || GetPathLength()>pathsize*3+(3+pathsize*.25f))
		{
			
			

			// After 50 failed re-rolls, takes the stored candidate with the fewest close pairs and
			// ignores its length.
			if(passcount>= sampleSize)
			{
				int minCount=10000;
				int selected=0;
				for (int i=0; i<sampleSize; i++) 
				{
					if(tempCounts[i]<minCount)
					{
						minCount=tempCounts[i];
						selected=i;
					}
				}
				for (int i=0; i<nodes.Length; i++) 	
				{
					nodes[i]=tempNodes[selected,i];
				}
				SetLinePoints();
				overlapChecked=true;
				 yield break;
			}
			extraAnim=true;
			
			//starting animation
			for (int i=0; i<nodes.Length; i++) 	
				{
					
				
					nodes[i]=Vector3.Lerp(tempOldNodes[i],tempNewNodes[i],Time.time - startTime);
					
					// Keeps oldNodes on the shape on screen so AnimateNew's morph starts from what
					// is drawn.
					oldNodes[i]=nodes[i];
				}
			
			SetLinePoints();
			
			SetLineRenderer();
			
				yield return null;
			
		
			 // About once a second the lerp target moves on to the latest candidate.
			 if(Time.time - startTime>.99f) //lerping stopped, get new node values 
			{
				for (int i=0; i<nodes.Length; i++) 	
				{
					
						tempOldNodes[i]=nodes[i];
					

				}
				
				
				SetNodes();
				
				for (int i=0; i<nodes.Length; i++) 	
				{
					tempNewNodes[i]=nodes[i];

				}
				startTime=Time.time;
				
			}
			else
				SetNodes();
			
			SetLinePoints();
			count=0;
			for (int n = 0; n < pathPoints.Count-1; n ++)
				{
					for (int k = n+5; k < pathPoints.Count; k ++)
					{
						if(Vector3.Distance(pathPoints[n],pathPoints[k])<.09f)
							count ++;
					}
				}
			
			if(passcount<sampleSize)
			{
				for (int i = 0; i < pathsize; i++) {
					tempNodes[passcount,i]=nodes[i];
				
					
				}
				tempCounts[passcount]=count;
				tempLengths[passcount]=GetPathLength();
			
			
			
			}
			passcount++;
			
		}
		overlapChecked=true;

	
	}
	
	/// <summary>
	/// Includes the closing segment, because the last node equals the first.
	/// </summary>
	public virtual float GetPathLength()
	{
		float result = 0;
		for (int i = 1; i < nodes.Length; i++)
		{
			result += Vector3.Distance(nodes[i - 1], nodes[i]);
		}
		return result;
	}
	
	public virtual void Update()
	{
			
		 
			// Consumed once, so each set starts one animation.
			if(restart)
			{
				restart=false;
				StartCoroutine(AnimateNew());
			}
		
	}
	

	public virtual int RandomSign ()
	{
		return Random.value >= 0.5f ? -1 : 1;
	}

	public virtual IEnumerator  AnimateNew()
	{
		// With neither result, it only waits a second and hands control back.
		if (!curvesPassed && !curvesFailed)
		{
			yield return new WaitForSeconds(1f);
			Trace.state=0;
			yield break;
		}
		
		
		if(curvesPassed)
		{
			pathPoints=new List<Vector3>();
			curvesPassed=false;
			
			
			Vector3[] tempnodes=new Vector3[pathsize];
			for (int i = 0; i < nodes.Length; i++)
			{
				
				tempnodes[i]=nodes[i];
				
			}
			// Two copies of node 0 are appended to the old shape so it has as many entries as the
			// new one and the lerp can pair them by index.
			pathsize+=2;
			nodes=new Vector3[pathsize];
		
			
			oldNodes=new Vector3[pathsize];
			newNodes=new Vector3[pathsize];
			for (int i = 0; i < nodes.Length-2; i++)
			{
				
				nodes[i]=tempnodes[i];
				
			}
			
			nodes[nodes.Length-1]=tempnodes[0];
			nodes[nodes.Length-2]=tempnodes[0];
			
			
			
			
			
			for (int i=0; i<nodes.Length; i++) 	
			{
				oldNodes[i]=nodes[i];
			}
			
			SetNodes();
			SetLinePoints();
			StartCoroutine(CheckOverlap()); 
			while (!overlapChecked) {
				yield return null;
			}
			
			
			for (int i=0; i<nodes.Length; i++) 	
			{
				newNodes[i]=nodes[i];
			}
			
			Color oldColor=lr.material.GetColor("_Color");
				// Random hue with saturation and brightness fixed at 0.8. It is written to
				// GUINavegation.newColor so Start can reuse it on a continued game.
				HSBColor randomHSB=new HSBColor(Random.Range(0.0f,1.0f),.8f,.8f,alfa);
		 		Color newColor=randomHSB.ToColor();
			
				
		        float  startTime=Time.time;
			while(Time.time-startTime<1)
			{
				
				for (int i=0; i<nodes.Length; i++) 	
				{
					
					nodes[i]=Vector3.Lerp(oldNodes[i],newNodes[i],Time.time - startTime);
					
				}
				
				SetLinePoints();
				SetLineRenderer();
				Color tempColor=HSBColor.Slerp(oldColor, newColor,Time.time - startTime);
				
				
				lr.material.SetColor("_Color",tempColor);
				GUINavegation.newColor=tempColor;
				yield return null;
			}

		}

		if(curvesFailed)
		{
			pathPoints=new List<Vector3>();
	        curvesFailed=false;

				for (int i=0; i<nodes.Length; i++) 	
				{
					oldNodes[i]=nodes[i];
				}
				
				
				
				// newNodes keeps the old length, so index pathsize still fits. Later, nodes holds
				// one extra closing point during the morph and is trimmed back afterwards.
				pathsize--;
				nodes=new Vector3[pathsize];

				SetNodes();
				SetLinePoints();
				StartCoroutine(CheckOverlap()); 
				while (!overlapChecked) {
					yield return null;
				}
				
				for (int i=0; i<nodes.Length; i++) 	
				{
					newNodes[i]=nodes[i];
				}
				newNodes[nodes.Length]=newNodes[0];
				nodes=new Vector3[pathsize+1];
				Color oldColor=lr.material.GetColor("_Color");
				HSBColor randomHSB=new HSBColor(Random.Range(0.0f,1.0f),.8f,.8f,alfa);
		 		Color newColor=randomHSB.ToColor();
				
				
				float  startTime=Time.time;
			while(Time.time-startTime<1)
			{
				
				for (int i=0; i<nodes.Length; i++) 	
				{
					
					nodes[i]=Vector3.Lerp(oldNodes[i],newNodes[i],Time.time - startTime);
					
				}
				
				SetLinePoints();
				SetLineRenderer();	
				Color tempColor=HSBColor.Slerp(oldColor, newColor,Time.time - startTime);
				
				
				lr.material.SetColor("_Color",tempColor);
				GUINavegation.newColor=tempColor;
				yield return null;
			}
			Vector3[] tempnodes=new Vector3[pathsize];
			for (int i = 0; i < nodes.Length-1; i++)
			{
				
				tempnodes[i]=nodes[i];
				
			}
					nodes=new Vector3[pathsize];
					for (int i = 0; i < nodes.Length; i++)
					{
						
						nodes[i]=tempnodes[i];
						
					}
			
		}
			 
		
		
		
		// Speed grows with loop size and level, and is capped at 80. Level 1 with pathsize 14
		// gives 34.
		if(GUISettingss.selectionLevel==0)
			
			Dot.vel=15+pathsize;
		if(GUISettingss.selectionLevel==1)
			
			Dot.vel=20+pathsize;
		if(GUISettingss.selectionLevel==2)
			Dot.vel=25+pathsize;
		
		
		
		if(Dot.vel>80)
			Dot.vel=80;
		
		
		// Snaps to the exact target, because the last lerp frame runs with t just under 1.
		for (int i=0; i<nodes.Length; i++) 	
		{
			nodes[i]=newNodes[i];
		}
		SetLinePoints();
		SetLineRenderer();			
	
		Trace.state=0;
	}
}
