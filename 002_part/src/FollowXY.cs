/*
 * Moves a camera-like object in the XY plane. It first shows an intro shot from the centre of the
 * bounds, then eases each LateUpdate toward a stored destination that follows a target, or pans,
 * centres or zooms on request. Messenger events subscribed in OnEnable feed the handlers. The
 * handlers that move the camera all go through SetCameraPosition, which clamps z to the bounds and
 * clamps x and y to bounds widened or narrowed by how the view size at the new depth compares with
 * the size measured in Awake. Following only runs once FinishIntro sets m_Ready, either after the
 * intro wait or on the first mouse press.
 */
using UnityEngine;
using System.Collections;

public class FollowXY : MonoBehaviour
{
    public Transform	m_FollowTarget	= null;
    
    public Vector3     m_CameraBoundsMin= new Vector3(-1000.0f,-1000.0f,-350.0f);
    public Vector3     m_CameraBoundsMax= new Vector3(1000.0f,1000.0f,-170.0f);    
    public float    m_MovementDamping   = 0.3f;
    public bool     m_SmoothPanning     = false;
	protected bool m_IAmACamera = true;

    Vector3     m_InitialOffset     = default(Vector3);
    Vector3     m_LastLocation      = default(Vector3);
	Vector3		m_CameraVelocity	= Vector3.zero;
    bool        m_Followed          = false;
    protected bool        m_Cinematic         = false;

    Vector3     m_CameraDest        = default(Vector3);

    public virtual void Awake()
    {
        // All three start at the local position; m_InitialOffset later supplies the zoom-level-0
        // depth and the XY offset added to the target's position.
        m_CameraDest = m_InitialOffset = m_LastLocation = this.transform.localPosition;
        // Measures the view width and height at a distance equal to this object's -z, the
        // reference sizes that SetCameraPosition compares later views against.
        Vector3 TopLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, -1.0f * this.transform.position.z));
        Vector3 BottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, -1.0f * this.transform.position.z));        
        m_InitX = BottomRight.x - TopLeft.x;
        m_InitY = BottomRight.y - TopLeft.y;
    }
    private bool m_Ready = false;
    private float m_InitX;
    private float m_InitY;

    private int m_ZoomLevel = 0;
    private void UpdateZoomLevel()
    {
        // Passes the current level by reference to the listeners of ZoomLevel.
        Messenger<int>.BroadcastToAllListeners("ZoomLevel", ref m_ZoomLevel);
    }

    public virtual void Start()
    {
        StartCoroutine(ZoomToFollow());
    }

    protected virtual IEnumerator ZoomToFollow()
    {
        // The intro shot sits at the centre of the XY bounds and at the most negative z allowed;
        // the default bounds give (0, 0, -350).
        Vector3 StartPos = new Vector3(m_CameraBoundsMin.x+(m_CameraBoundsMax.x-m_CameraBoundsMin.x)/2.0f,
                                     m_CameraBoundsMin.y+(m_CameraBoundsMax.y-m_CameraBoundsMin.y)/2.0f,
                                     m_CameraBoundsMin.z);
        // While m_Cinematic is set, panning is ignored; FinishIntro or a FollowMe message clears
        // it.
        m_Cinematic = true;
        m_CameraDest = m_LastLocation = StartPos;
        SetCameraPosition(StartPos, false);
        yield return new WaitForSeconds(2.5f);
        // A mouse press in LateUpdate may already have started FinishIntro, which sets m_Ready at
        // once, so this guard keeps it from running twice.
        if(!m_Ready)
        {
            StartCoroutine(FinishIntro());
        }
    }

    IEnumerator FinishIntro()
    {
        // Set before the first yield so LateUpdate and ZoomToFollow can't start a second copy, and
        // so FollowTarget starts damping from the next LateUpdate.
        m_Ready = true;
        m_Cinematic = false;

        yield return new WaitForSeconds(0.1f);

        Vector3 CurPos = this.transform.position;
        yield return null;
        
        // Squared distance moved; the loop waits until the camera moves less than 1 unit between
        // checks before the UI is shown. The first check spans one frame, later ones 0.1 s.
        float diff = (CurPos - this.transform.position).sqrMagnitude;
        while (diff > 1.0f)
        {
            CurPos = this.transform.position;
            yield return new WaitForSeconds(0.1f);
            diff = (CurPos - this.transform.position).sqrMagnitude;
        }

        bool Show = true;
        // A subclass can clear m_IAmACamera to skip showing the UI.
        if( m_IAmACamera )
        {
            Messenger<bool>.BroadcastToAllListeners("DisplayUI", ref Show);
        }

    }

    public void LateUpdate()
    {
        FollowTarget();

        // Holding mouse button 0 cuts the intro wait short.
        if (!m_Ready && Input.GetMouseButton(0))
        {
            StartCoroutine(FinishIntro());
        }
    }
    
    public virtual void OnEnable()
    {
        Messenger<Vector3>.AddListener(gameObject, "PanCamera", OnPanCamera);
        Messenger<Vector3>.AddListener(gameObject, "CenterCamera", OnCenterCamera);
        Messenger<Transform>.AddListener(gameObject, "FollowMe", OnFollowMe);
        Messenger.AddListener( gameObject, "Zoom", OnZoom);
    }
    public virtual void OnDisable()
    {
        Messenger<Vector3>.RemoveListener(gameObject, "PanCamera", OnPanCamera);
        Messenger<Vector3>.RemoveListener(gameObject, "CenterCamera", OnCenterCamera);
        Messenger<Transform>.RemoveListener(gameObject, "FollowMe", OnFollowMe);
        Messenger.RemoveListener( gameObject, "Zoom", OnZoom);
    }
    void OnZoom()
    {
        // step backwards in a cycle through the three zoom levels
        m_ZoomLevel--;
        // Levels wrap in the order 0, 2, 1, 0; e.g. from 0 the decrement gives -1, which wraps to
        // 2 and picks m_CameraBoundsMin.z.
        if( m_ZoomLevel > 2 )
        {
            m_ZoomLevel = 0;
        }
        if( m_ZoomLevel < 0 )
        {
            m_ZoomLevel = 2;
        }
        float Zoom = 0.0f;
        switch( m_ZoomLevel )
        {
        case 0:
            {
                Zoom = m_InitialOffset.z;
                break;
            }
        case 1:
            {
                Zoom = m_CameraBoundsMax.z;
                break;
            }
        case 2:
            {
                Zoom = m_CameraBoundsMin.z;
                break;
            }
        }        
        UpdateZoomLevel();
        // Keeps the current XY destination and changes only the depth, with smoothing.
        SetCameraPosition( new Vector3( m_CameraDest.x, m_CameraDest.y, Zoom ), true );
    }
    void OnFollowMe(ref Transform Follow)
    {
        // stop cinematic
        m_Cinematic = false;
        // Only takes effect once m_Ready is set, since FollowTarget returns early before then.
        m_FollowTarget = Follow;
    }

    void OnPanCamera(ref Vector3 Pan)
    {
        // Ignored during cinematic moves and in frames when the followed target moved, so a
        // target's motion overrides manual pans.
        if ((!m_Followed) && (!m_Cinematic))
            SetCameraPosition(new Vector3(m_CameraDest.x + Pan.x, m_CameraDest.y + Pan.y, m_CameraDest.z + Pan.z), m_SmoothPanning);
    }
    void OnCenterCamera(ref Vector3 Pos)
    {
        Vector3 Dest = Pos;
        // A zero position with a target means recentre on the target at zoom level 0; any other
        // position, or zero with no target, is a cinematic move that drops the target.
        if( (Vector3.zero == Dest) && (null != m_FollowTarget) )
        {
            Dest = m_InitialOffset;
            Dest.x += m_FollowTarget.position.x;
            Dest.y += m_FollowTarget.position.y;
            m_ZoomLevel = 0;
            UpdateZoomLevel();
        }
        else
        {

            m_Cinematic = true;
            m_FollowTarget = null;
        }
        SetCameraPosition(Dest, true);
    }
    
    protected virtual void FollowTarget()
    {
        // Before FinishIntro the camera is not damped, so it stays where SetCameraPosition placed
        // it directly.
        if( !m_Ready )
        {
            return;
        }
        // Reset each frame so m_Followed is true only in a frame when the target's offset position
        // changed.
        m_Followed = false;
        if (null != m_FollowTarget)
        {
            Vector3 NewLocation = m_InitialOffset;
            NewLocation.x += m_FollowTarget.position.x;
            NewLocation.y += m_FollowTarget.position.y;

            // Only a change in the target's position issues a new destination, and that change
            // also resets the zoom to level 0.
            if (NewLocation != m_LastLocation)
            {
                m_LastLocation = NewLocation;
                m_Followed = true;
                m_ZoomLevel = 0;
			    UpdateZoomLevel();

                SetCameraPosition(NewLocation, true);
            }
        }

        // m_CameraVelocity carries SmoothDamp's state between frames; m_MovementDamping is roughly
        // the time taken to reach m_CameraDest.
        transform.position = Vector3.SmoothDamp(transform.position, m_CameraDest, ref m_CameraVelocity, m_MovementDamping);
    }
    void SetCameraPosition(Vector3 Position, bool Smoothing)
    {
        Position.z = Mathf.Clamp(Position.z, m_CameraBoundsMin.z, m_CameraBoundsMax.z);
		
		// Reduces to -Position.z, the distance at which the view is measured for the new depth,
		// from Camera.main's current pose.
		float Z = (-1.0f)*( transform.position.z + (Position.z-transform.position.z));
		Vector3 TopLeft = Camera.main.ViewportToWorldPoint( new Vector3(0.0f, 0.0f, Z));
        Vector3 BottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, Z));
        float CurX = (BottomRight.x - TopLeft.x);
        float CurY = (BottomRight.y - TopLeft.y);
        
        // PercX is negative when the new view is wider than the one measured in Awake. For
        // example, m_InitX 200 and CurX 300 give PercX -0.5 and MoveX -50, so the x range shrinks
        // by 50 at each end, while a narrower view widens it. MoveX works out to half of m_InitX -
        // CurX.
        float PercX = (m_InitX-CurX)/m_InitX;
        float PercY = (m_InitY-CurY)/m_InitY;
        float MoveX = PercX*m_InitX*0.5f;
        // MoveY uses the full height difference and is applied only to the minimum y.
        float MoveY = PercY*m_InitY;
		Vector3 Clamp = m_CameraBoundsMin;
		Vector3 ClampMax = m_CameraBoundsMax;
		Clamp.x   -= MoveX;
		ClampMax.x+= MoveX;
		Clamp.y   -= MoveY;
        Position.x = Mathf.Clamp(Position.x, Clamp.x, ClampMax.x);
        Position.y = Mathf.Clamp(Position.y, Clamp.y, ClampMax.y);
        
        m_CameraDest = Position;
        
        // Without smoothing the camera jumps at once; otherwise LateUpdate eases toward
        // m_CameraDest once m_Ready is set.
        if( false == Smoothing )
        {
            this.transform.position = m_CameraDest;
        }
    }
}
