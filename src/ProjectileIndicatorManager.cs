using UnityEngine;
using System.Collections.Generic;

public class ProjectileIndicatorManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake with no duplicate check; the last instance to wake wins.
	/// </summary>
	private static ProjectileIndicatorManager _this = null;

	public static ProjectileIndicatorManager Instance
	{
		get { return _this; }
	}

	#region private
	private class ProjectileTracker
	{
		public RangeWeapon projectile;
		public ProjectileTracker(RangeWeapon proj) {projectile = proj;}
	}
	
	List<ProjectileTracker>		activeProjectiles;
	
	Mesh			_indicatorMeshLeft;

	Material 		_indicatorMaterial;

	//rotation Euler per type of screen fringe
	Vector3 left		= new Vector3(0 , 0 ,180 ); 
	Vector3 leftUp		= new Vector3(0 , 0 ,135 ); 
	Vector3 up			= new Vector3(0 , 0 ,90 ); 
	Vector3 rightUp		= new Vector3(0 , 0 ,45 ); 
	Vector3 right		= Vector3.zero;
	#endregion

	void Awake ()
	{
		_this = this;
		activeProjectiles = new List<ProjectileTracker>();
		MakeMeshes();
	}

	public void RegisterProjectile(RangeWeapon projectile)
	{
		activeProjectiles.Add(new ProjectileTracker(projectile));
	}
	
	public void UnregisterProjectile(RangeWeapon projectile)
	{
		// Removal is followed by break, which avoids modifying the list while enumerating it.
		foreach (ProjectileTracker tracked in activeProjectiles) 
		{
			if (tracked.projectile == projectile)
			{
				activeProjectiles.Remove(tracked);
				break;
			}
		}
	}
	
	public bool DelayEndOfGame()
	{
		foreach (ProjectileTracker tracked in activeProjectiles) 
		{
			// Null entries are skipped here and in Update.
			if (tracked.projectile != null && tracked.projectile.WillDelayEndOfGame())
			{
				return true;
			}
		}
		
		return false;
	}

	void Update () 
	{
		foreach (ProjectileTracker tracked in activeProjectiles) 
		{
			if (tracked.projectile != null)
			{
				Draw(tracked.projectile);
			}
		}
	}
	
	public void CleanUp()
	{
		activeProjectiles.Clear();
	}
	
	void MakeMeshes()
	{
		// The material is instantiated so raising its render queue leaves the shared asset
		// unchanged.
		_indicatorMaterial						= (Material)Instantiate(Resources.Load("Materials/offscreenIndicatorMaterial")); 

		// The quad spans x from -1 to 0, so the unrotated arrow tip sits at its origin and points
		// right.
		_indicatorMeshLeft 	= Misc.MakeQuadMesh( -1, -0.5f, 0,  0.5f);

		// A render queue of 5000 draws the markers after the standard queues.
		_indicatorMaterial.renderQueue			= 5000;
	}
	
	void Draw(RangeWeapon projectile)
	{
		int layer = LayerMask.NameToLayer("GUI");
		Camera cam = UICamera.currentCamera;

		//scale of indicator
		float		scale	=	cam.orthographicSize * 0.15f;
		Vector3 	sca		=	new Vector3(scale,scale,scale);

		//	get normalized screen pos and set depth ahead of near clipping plane
		Vector3 screenPos		=	Camera.main.WorldToViewportPoint(projectile.transform.position);
		screenPos.z				=	-5; 

		//convert directly into GUI coords
		Vector3 coords			=	screenPos;
		Vector3 rotation		=	right;

		//	if we are onscreen do nothing
		bool isOnScreen			=	new Rect(0,0,1,1).Contains (screenPos);
		// Only projectiles outside the 0..1 viewport get a marker.
		if (isOnScreen) return;
			
		//	work out if our projectile touches a screen edge..  
		//	if so, clamp to that screen edge and rotate
		//	top-left corner 
		if ( screenPos.y > 1 && screenPos.x < 0 )
		{	
			coords.y			=	1;
			coords.x			=	0;
			rotation			=	leftUp;
		}
		else if ( screenPos.y > 1 && screenPos.x > 1 )
		{	
			coords.y			=	1;
			coords.x			=	1;
			rotation			=	rightUp;
		}
		//	top edge 
		else if ( screenPos.y > 1 )
		{	
			coords.y			=	1;
			rotation			=	up;
		}
		//	right edge 
		else if ( screenPos.x > 1f )
		{	
			coords.x			=	1;
		}
		//	left edge 
		else if ( screenPos.x < 0 )
		{
			coords.x			=	0;
			rotation			=	left;
		}

		// The marker is drawn immediately each frame, so it disappears once a projectile is
		// unregistered.
		Graphics.DrawMesh( _indicatorMeshLeft, Matrix4x4.TRS(cam.ViewportToWorldPoint(new Vector3(coords.x, coords.y,-5)), Quaternion.Euler(rotation), sca), _indicatorMaterial, layer, cam);
	}
}
