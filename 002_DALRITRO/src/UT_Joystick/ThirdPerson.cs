/*
 * Drives a third-person character and orbit camera from joystick and touch input. A Joystick hands
 * over its target and camera in OnEnter. OnBegin and OnControl turn the stick direction into a
 * world yaw, offset by the camera yaw. Each frame, OnUpdate turns the target toward that yaw,
 * moves it while the stick is held, and reads one- or two-finger touches that set the target yaw,
 * pitch and distance. OnCamera then eases the live camera values toward those targets and places
 * the camera on a sphere around the target, pulled in by raycasts and kept above the ground.
 * Restore, Serialize and Deserialize reset or persist the camera settings.
 */
using UnityEngine;
namespace UT_Joystick{
public class ThirdPerson : ThirdPersonData, IController{
	/// <summary>
	/// Snapshot of the constructor values that the parameterless Restore returns the camera to.
	/// </summary>
	public ThirdPersonData restoreData = new ThirdPersonData();
	protected Vector2       m_forward;
	protected float         m_YawRadian;
	protected Joystick      m_joystick;
	protected GameObject    m_Target;
	protected Camera        m_mainCamera;
	internal  float         min_pitch;
	internal  float         max_pitch;
	internal  float         min_distance;
	internal  float         max_distance;
	/// <summary>
	/// Finger spread from the previous two-finger move frame. TouchZoom compares against it to pick
	/// the zoom direction and resets it to zero when neither finger moved.
	/// </summary>
	protected float         m_fingerDistance; 
	/// <summary>
	/// Set by OnCamera when a ray from the orbit center hits a ground or camera layer collider
	/// closer than the current distance. onZoom reads it.
	/// </summary>
	protected bool          m_isCollision;
	protected float         m_fressYaw;
	protected float         m_freePitch;
	protected Vector3       m_freePosition;
	protected bool          m_freeInit;
	protected bool          m_freeAdjust;
	protected bool          m_freeCamera;
	/// <summary>
	/// Distance saved when pitch reaches max_pitch. While m_isLimit is set, vertical drag changes
	/// distance instead of pitch until an outward zoom leaves limit mode.
	/// </summary>
	private float m_limitDistance;
	private bool  m_isLimit;
	private int m_layermask;
	/// <summary>
	/// Forces one OnCamera call in the next OnUpdate even when nothing else changed.
	/// </summary>
	private bool m_isRefresh;
	/// <summary>
	/// Values the camera eases toward. Touch input writes these, and OnCamera moves
	/// m_CameraYawDegree, m_CameraPitchDegree and m_Distance toward them.
	/// </summary>
	protected float         m_targetYaw;
	protected float         m_targetPitch;
	protected float         m_targetDistance;
	protected bool          m_isSmooth = true;
	private float m_terrainOffset = 0.2f;
	private Vector3 m_Velocity = Vector3.zero;
	protected bool m_rotateTarget = true;
	/// <summary>
	/// Current, target and restore values start equal, so the first OnCamera has nothing to ease.
	/// m_limitDistance starts at the outer distance bound.
	/// </summary>
	protected ThirdPerson(bool smooth,float moveSpeed,float rotateSpeed,float cameraSpeed,float yawDegree,float pitchDegree,float minPitch,float maxPitch,float distance,float minDistance,float maxDistance,float height ){
		m_isSmooth = smooth;
		restoreData.m_MoveSpeed       = m_MoveSpeed = moveSpeed;
		restoreData.m_RotateSpeed     = m_RotateSpeed = rotateSpeed;
		restoreData.m_CameraSpeed     = m_CameraSpeed = cameraSpeed;
		restoreData.m_CameraYawDegree = m_CameraYawDegree = m_targetYaw = yawDegree;
		restoreData.m_CameraPitchDegree = m_CameraPitchDegree = m_targetPitch = pitchDegree;
		restoreData.m_Distance = m_Distance= m_targetDistance = distance;
		restoreData.m_Vertical = m_Vertical = height; 
		min_pitch              = minPitch;
		max_pitch              = maxPitch;
		min_distance           = minDistance;
		max_distance           = maxDistance;
		m_limitDistance        = max_distance;
	}
	public Vector2 forward{
		get{ return m_forward; }
	}
	public bool isFree{
		get{ return m_freeCamera; }
	}
	public virtual void OnEnter(Joystick joystick,params object[] args){
		m_joystick = joystick;
		m_Target   = joystick.Target;
		m_mainCamera = joystick.MainCamera;
		OnRefresh();
		// Raycasts in OnCamera only hit colliders on the layers named ground and camera.
		m_layermask = 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("camera");
	}
	public virtual void OnExit(Joystick joystick){
		m_joystick = null;
		m_Target   = null;
	}
	public virtual void OnBegin(Joystick joystick,float fX,float fY){
		// Stick direction becomes a clockwise angle from forward, offset by camera yaw. For
		// example, stick (1,0) gives π/2; with a camera yaw of 30° that is about 2.09 rad, so
		// forward ≈ (0.87,-0.5).
		m_YawRadian = CalculateYawRadian(fX,fY);
		m_YawRadian += m_CameraYawDegree*Mathf.Deg2Rad;
		m_forward = new Vector2(Mathf.Sin(m_YawRadian),Mathf.Cos(m_YawRadian));
	}
	public virtual void OnControl(Joystick joystick,float fX,float fY){
		m_YawRadian = CalculateYawRadian(fX,fY);
		m_YawRadian += m_CameraYawDegree*Mathf.Deg2Rad;
		m_forward = new Vector2(Mathf.Sin(m_YawRadian),Mathf.Cos(m_YawRadian));
	}
	public virtual void OnEnd(Joystick joystick,float fX,float fY){
		// Resets the wanted yaw to the target's current heading, so the turning step in OnUpdate
		// stops once the stick is released.
		OnRefresh();
		m_forward = new Vector2(Mathf.Sin(m_YawRadian),Mathf.Cos(m_YawRadian));
	}
	public virtual void OnUpdate(Joystick joystick,float deltaTime){
		bool touched = OnTouch(joystick,deltaTime,m_CameraSpeed);
		if( OnAuthorize() ){
			Vector2 forward = m_forward;
			if( m_rotateTarget ){
				float current  = GetYawRadian();
				float delta    = m_YawRadian - current;
				// Wraps the difference into about [-π, π] so the target turns the short way. For
				// example, wanted 3.0 and current -3.0 give delta 6.0, which minus 2π is ≈ -0.28.
				if( Mathf.Abs(delta) > Mathf.PI )
					delta += m_YawRadian > 0.0f ? -Mathf.PI*2.0f : Mathf.PI*2.0f;
				// Gaps under one degree are ignored. Otherwise the target turns by at most
				// m_RotateSpeed·deltaTime radians and never overshoots the wanted yaw.
				if( Mathf.Abs(delta) > Mathf.Deg2Rad ){
					float radian = Mathf.Min(m_RotateSpeed*deltaTime,Mathf.Abs(delta));
					current  += delta > 0.0f ? radian : -radian;
					if( m_Target != null && joystick.Touched ){
						Vector2 temp = new Vector3(Mathf.Sin(current),Mathf.Cos(current));
						m_isRefresh = true;
						OnRotate(temp);
						// When the camera was also dragged this frame, the target moves along the
						// partly turned heading rather than the wanted one.
						if( touched )
							forward = temp;
					}
				}
			}
			if( joystick.Touched ){
				m_isRefresh = true;
				OnMove(forward,m_MoveSpeed*deltaTime);
			}
		}
		// Any gap above 0.0001 between target and current camera values keeps OnCamera running
		// every frame until smoothing finishes.
		bool change = Mathf.Abs(m_targetDistance - m_Distance) > 0.0001f || Mathf.Abs(m_targetYaw - m_CameraYawDegree) > 0.0001f || Mathf.Abs(m_targetPitch - m_CameraPitchDegree) > 0.0001f;
		if( touched || m_isRefresh || change ){
			m_isRefresh = false;
			OnCamera(joystick);
		}
	}
	public virtual void OnCamera(Joystick joystick){
		if( m_mainCamera != null ){
			// Shifts the current yaw by 360 so the gap to the target is at most 180 degrees and
			// SmoothDamp goes the short way. For example, target 170 and current -170 turn current
			// into 190.
			if( m_targetYaw-m_CameraYawDegree > 180.0f ){
				m_CameraYawDegree += 360.0f;
			}else if( m_targetYaw-m_CameraYawDegree < -180.0f ){
				m_CameraYawDegree -= 360.0f;
			}
			if( m_isSmooth ){
				// The three m_Velocity components hold separate SmoothDamp state for yaw, pitch
				// and distance, so they must persist between calls.
				m_CameraYawDegree   = Mathf.SmoothDamp(m_CameraYawDegree,m_targetYaw,ref m_Velocity.x,m_smoothTime);
				m_CameraPitchDegree = Mathf.SmoothDamp(m_CameraPitchDegree,m_targetPitch,ref m_Velocity.y,m_smoothTime);
				m_Distance          = Mathf.SmoothDamp(m_Distance,m_targetDistance,ref m_Velocity.z,m_smoothTime);
			}else{
				m_CameraYawDegree   = m_targetYaw;
				m_CameraPitchDegree = m_targetPitch;
				m_Distance          = m_targetDistance;
			}
			float radianYaw  = m_CameraYawDegree*Mathf.Deg2Rad;
			float radianPitch= m_CameraPitchDegree*Mathf.Deg2Rad;
			// Unit vector from the orbit center out toward the camera. Pitch lifts it from the
			// horizontal plane and yaw turns it around the vertical axis.
			Vector3 back     = new Vector3(Mathf.Cos(radianPitch)*Mathf.Sin(radianYaw),Mathf.Sin(radianPitch),Mathf.Cos(radianPitch)*Mathf.Cos(radianYaw));
			Vector3 right    = new Vector3(-Mathf.Cos(radianYaw),0.0f,Mathf.Sin(radianYaw));
			// The orbit center sits m_Vertical above the target and m_Horizontal to the side along
			// right.
			Vector3 center   = m_Target.transform.position + Vector3.up*m_Vertical + right*m_Horizontal;
			Vector3 pos      = center + back*m_Distance;
			// Keeps the nearest hit that is closer than the current distance, so the camera sits
			// in front of the obstacle, lifted by m_terrainOffset.
			RaycastHit[] hit = Physics.RaycastAll(center,back,max_distance,m_layermask);
			m_isCollision    = false;
			RaycastHit collision = new RaycastHit();
			foreach(RaycastHit point in hit){
				if( point.distance < m_Distance ){
					if( m_isCollision ){
						if( collision.distance > point.distance ){
							collision = point;
						}
					}else{
						m_isCollision = true;
						collision     = point;
					}
				}
			}
			if( m_isCollision ){
				pos = collision.point;
				pos.y += m_terrainOffset;
			}
			// Final clamp keeps the camera at least m_terrainOffset above the ground height
			// sampled at its x,z.
			float height = UT_Utility.Helper.GetHeight("ground",pos.x,pos.z);
			if( pos.y-height < m_terrainOffset ){
				pos.y = height + m_terrainOffset;
			}
			m_mainCamera.transform.forward = -back;
			m_mainCamera.transform.position= pos;
		}
	}
	protected virtual void OnMove(Vector2 forward,float step){
		if( m_Target != null ){
			m_Target.transform.position += new Vector3(forward.x,0.0f,forward.y)*step;
		}
	}
	protected virtual void OnRotate(Vector2 forward){
		if( m_Target != null ){
			m_Target.transform.forward = new Vector3(forward.x,0.0f,forward.y);
		}
	}
	public virtual bool OnAuthorize(){
		return m_mainCamera != null;
	}
	public virtual void OnOpen(){
		OnRefresh();
	}
	public virtual void OnClose(){
		
	}
	public virtual void OnRefresh(){
		m_YawRadian = GetYawRadian();
		m_isRefresh = true;
	}
	private float CalculateYawRadian(float fX,float fY){
		// A centered stick yields 0, which means straight ahead plus the camera yaw.
		if( fX==0.0f && fY==0.0f )
			return 0.0f;
		Vector3 temp = new Vector3(fX, 0.0f, fY);
		temp.Normalize();
		// Acos of the normalized z gives 0..π, and a negative x flips the sign, so the result lies
		// in [-π, π] clockwise from +z.
		float radian = Mathf.Acos(temp.z);
		if( temp.x < 0.0f ) radian = -radian;
		return radian;
	}
	protected float GetYawRadian(){
		if( m_Target != null ){
			Quaternion quat = m_Target.transform.localRotation;
			float euler     = quat.eulerAngles.y;
			// Maps the 0..360 Euler yaw into -180..180 before converting, matching the range of
			// CalculateYawRadian.
			if( euler > 180.0f ) euler -= 360.0f;
			return euler*Mathf.Deg2Rad;
		}
		return 0.0f;
	}
	public void Restore(float pitch,float yaw,float distance){
		m_targetPitch    = pitch;
		m_targetYaw      = yaw;
		m_targetDistance = distance;
		OnCamera(m_joystick);
	}
	public void Restore(float pitch,float distance){
		// Places the camera directly behind the target's current facing, converted to degrees.
		Restore(pitch,GetYawRadian()*Mathf.Rad2Deg,distance);
	}
	public void Restore(){
		Restore(restoreData.m_CameraPitchDegree,restoreData.m_CameraYawDegree,restoreData.m_Distance);
	}
	public void Synchronize(){
		if( m_joystick != null ){
			OnCamera(m_joystick);
		}
	}
	public void Serialize(){
		PlayerPrefs.SetFloat("Camera_m_MoveSpeed",m_MoveSpeed);
		PlayerPrefs.SetFloat("Camera_m_RotateSpeed",m_RotateSpeed);
		PlayerPrefs.SetFloat("Camera_m_CameraSpeed",m_CameraSpeed);
		PlayerPrefs.SetFloat("Camera_m_CameraYawDegree",m_CameraYawDegree);
		PlayerPrefs.SetFloat("Camera_m_CameraPitchDegree",m_CameraPitchDegree);
		PlayerPrefs.SetFloat("Camera_m_Distance",m_Distance);
		PlayerPrefs.SetFloat("Camera_m_Vertical",m_Vertical);
		PlayerPrefs.SetFloat("Camera_min_pitch",min_pitch);
		PlayerPrefs.SetFloat("Camera_max_pitch",max_pitch);
		PlayerPrefs.SetFloat("Camera_min_distance",min_distance);
		PlayerPrefs.SetFloat("Camera_max_distance",max_distance);
	}
	public void Deserialize(){
		m_MoveSpeed = PlayerPrefs.GetFloat("Camera_m_MoveSpeed",10.0f);                 //移动速度
		m_RotateSpeed = PlayerPrefs.GetFloat("Camera_m_RotateSpeed",100.0f);            //转动速度
		m_CameraSpeed = PlayerPrefs.GetFloat("Camera_m_CameraSpeed",20.0f);             //摄像机转动速度
		m_CameraYawDegree = PlayerPrefs.GetFloat("Camera_m_CameraYawDegree",0.0f);      //yaw
		m_CameraPitchDegree = PlayerPrefs.GetFloat("Camera_m_CameraPitchDegree",140.0f);//pitch
		m_Distance = PlayerPrefs.GetFloat("Camera_m_Distance",9.0f);                    //与目标距离
		m_Vertical = PlayerPrefs.GetFloat("Camera_m_Vertical",1.29f);                   //垂直
		min_pitch = PlayerPrefs.GetFloat("Camera_min_pitch",120.0f);
		max_pitch = PlayerPrefs.GetFloat("Camera_max_pitch",220.0f);
		min_distance = PlayerPrefs.GetFloat("Camera_min_distance",1.0f);
		max_distance = PlayerPrefs.GetFloat("Camera_max_distance",15.0f);
		// Targets are set equal to the loaded values, so OnCamera applies them without easing.
		m_targetDistance = m_Distance;
		m_targetYaw      = m_CameraYawDegree;
		m_targetPitch    = m_CameraPitchDegree;
		Synchronize();
	}
	protected virtual bool OnTouch(Joystick joystick,float deltaTime,float speed){
		if( m_mainCamera == null || joystick.fixedCamera ){
			return false;
		}
		bool touched = false;
		// One finger rotates only while the stick is not held. With two fingers and the stick
		// held, the other finger rotates: index 1 when TouchID is 0, else index 0. Otherwise the
		// two fingers zoom.
		if( Input.touchCount == 1 && !joystick.Touched ){
			touched = TouchRotate(joystick,deltaTime,speed,0);
		}else if( Input.touchCount == 2 ){
			if( joystick.Touched ){
				touched = TouchRotate(joystick,deltaTime,speed,joystick.TouchID==0?1:0);
			}else{
				touched = TouchZoom(joystick,deltaTime,speed);
			}
		}
		return touched;
	}
	private bool TouchRotate(Joystick joystick,float deltaTime,float speed,int index){
		Touch finger = Input.GetTouch(index);
		if( !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(finger.fingerId) ){
			Vector2 delta = finger.deltaPosition;
			// Rotation only counts for a moving finger that is not over UI and lies in the right
			// 60% of the screen.
			if( finger.position.x > Screen.width*0.4f && finger.phase == TouchPhase.Moved ){
				return onRotate(joystick,deltaTime,delta.x,delta.y,speed);
			}
		}
		return false;
	}
	private bool TouchZoom(Joystick joystick,float deltaTime,float speed){
		Touch finger1 = Input.GetTouch(0);
		Touch finger2 = Input.GetTouch(1);
		// Zoom only works while pitch is under 180 and neither finger is over UI. Each moving
		// frame steps distance by a fixed 0.25: closer when the fingers spread, farther when they
		// pinch.
		if( m_CameraPitchDegree < 180.0f && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(finger1.fingerId) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(finger2.fingerId) ){
			float zoom = 0.25f;
			if( finger1.phase == TouchPhase.Moved || finger2.phase == TouchPhase.Moved ){
				float distance       = Vector2.Distance(finger1.position,finger2.position);
				float delta          = distance > m_fingerDistance ? -zoom : zoom;
				m_fingerDistance     = distance;
				return onZoom(joystick,delta);
			}else{
				m_fingerDistance = 0.0f;
			}
		}
		return false;
	}
	/// <summary>
	/// Wraps once by 360, then takes the C# remainder by 180, which keeps the sign. For example,
	/// 190 becomes -170, 170 stays 170, and exactly 180 becomes 0.
	/// </summary>
	private float clampAngle(float value){
		if( value > 180.0f ){
			value -= 360.0f;
		}else if( value < -180.0f ){
			value += 360.0f;
		}
		value %= 180.0f;
		return value;
	}
	private bool onRotate(Joystick joystick,float deltaTime,float deltaX,float deltaY,float speed){
		if( deltaX!=0.0f || deltaY!=0.0f ){
			// Drag length is scaled by time and speed, then split by drag angle into yaw and
			// pitch. For example, drag (3,4) with deltaTime 0.02 and speed 20 gives length 2, yaw
			// 1.2 and pitch 1.6 degrees.
			float length = Mathf.Sqrt(deltaX*deltaX + deltaY*deltaY)*deltaTime*speed;
			float radian = Mathf.Atan2(deltaY,deltaX);
			float yaw    = Mathf.Cos(radian)*length;
			float pitch  = Mathf.Sin(radian)*length;
			m_targetYaw = clampAngle(m_targetYaw + yaw);
			if( !m_isLimit ){
				m_targetPitch = Mathf.Clamp(m_targetPitch + pitch,min_pitch,max_pitch);
			}
			// Reaching max_pitch enters limit mode. The current distance is saved, and the target
			// distance becomes the camera's actual distance to the center, which a raycast may
			// have shortened.
			if( m_targetPitch == max_pitch && !m_isLimit ){
				Vector3 center = m_Target.transform.position + Vector3.up*m_Vertical + m_mainCamera.transform.right*m_Horizontal;
				Vector3 pos    = m_mainCamera.transform.position;
				m_limitDistance = m_Distance;
				m_isLimit       = true;
				m_targetDistance= Vector3.Distance(pos,center);
			}else if( m_isLimit ){
				// In limit mode, vertical drag zooms instead of tilting.
				onZoom(joystick,-pitch*m_DebugSpeed*deltaTime);
			}
			return true;
		}
		return false;
	}
	private bool onZoom(Joystick joystick,float delta){
		if( m_isLimit ){
			// While limited, an outward step once the camera is blocked or back at the saved
			// distance leaves limit mode and restores at least the saved distance instead of
			// zooming.
			if( m_isCollision || m_targetDistance >= m_limitDistance ){
				if( delta > 0.0f ){
					delta = 0.0f;
					m_isLimit = false;
					m_targetDistance = Mathf.Max(m_limitDistance,m_targetDistance);
					return true;
				}
			}
		}
		m_targetDistance  = Mathf.Clamp(m_targetDistance + delta,min_distance,max_distance);
		return true;
	}
	/// <summary>
	/// Moves the camera freely from keys and right-mouse drag, scaled by fK. fS adds forward motion
	/// unless m_freeAdjust is set, and any key clears that flag. Yaw and pitch build up wrapped to
	/// ±180, and each move starts from m_freePosition.
	/// </summary>
	private bool onFree(Camera mainCamera,float fX,float fY,float fK,float fS){
		float forward = 0.0f;
		float right   = 0.0f;
		float up      = 0.0f;
		float yaw     = 0.0f;
		float pitch   = 0.0f;
		if( fS != 0.0f && !m_freeAdjust ){
			forward = fS*fK;
		}
		if( Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) ){
			forward= 5.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) ){
			forward= -5.0f*fK;
			m_freeAdjust = false;
		}
		if( Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) ){
			right = -5.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) ){
			right =  5.0f*fK;
			m_freeAdjust = false;
		}
		if( Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Q) ){
			up = 5.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.End) || Input.GetKey(KeyCode.E) ){
			up = -5.0f*fK;
			m_freeAdjust = false;
		}
		if( Input.GetKey(KeyCode.Delete) ){
			yaw = 10.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.PageDown) ){
			yaw = -10.0f*fK;
			m_freeAdjust = false;
		}
		if( Input.GetKey(KeyCode.Insert) ){
			pitch = 10.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.PageUp) ){
			pitch = -10.0f*fK;
			m_freeAdjust = false;
		}
		if( Input.GetKey(KeyCode.Minus) ){
			mainCamera.fieldOfView += 10.0f*fK;
			m_freeAdjust = false;
		}else if( Input.GetKey(KeyCode.Equals) ){
			mainCamera.fieldOfView -= 10.0f*fK;
			m_freeAdjust = false;
		}
		if(Input.GetMouseButton(1)){
			if(UnityEngine.EventSystems.EventSystem.current == null || (UnityEngine.EventSystems.EventSystem.current != null && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())){
				float length = Mathf.Sqrt(fX*fX + fY*fY);
				float radian = Mathf.Atan2(fY,fX);
				yaw   = Mathf.Cos(radian)*length;
				pitch = Mathf.Sin(radian)*length;
			}
		}
		m_fressYaw  += yaw;
		if( m_fressYaw > 180.0f ){
			m_fressYaw -= 360.0f;
		}else if( m_fressYaw < -180.0f ){
			m_fressYaw += 360.0f;
		}
		
		m_freePitch += pitch;
		if( m_freePitch > 180.0f ){
			m_freePitch -= 360.0f;
		}else if( m_freePitch < -180.0f ){
			m_freePitch += 360.0f;
		}
		float radianYaw  = m_fressYaw*Mathf.Deg2Rad;
		float radianPitch= m_freePitch*Mathf.Deg2Rad;
		Vector3 back     = new Vector3(Mathf.Cos(radianPitch)*Mathf.Sin(radianYaw),Mathf.Sin(radianPitch),Mathf.Cos(radianPitch)*Mathf.Cos(radianYaw));
		Vector3 rightDir = new Vector3(Mathf.Sin(radianYaw),0.0f,Mathf.Cos(radianYaw));
		Vector3 upDir    = Vector3.Cross(-back,rightDir);
		mainCamera.transform.forward = -back;
		// back points away from the view, so a positive forward value moves the camera along
		// -back, the way it faces.
		mainCamera.transform.position= m_freePosition - back*forward + rightDir*right + upDir*up;
		m_freePosition = mainCamera.transform.position;
		return false;
	}
}
}
