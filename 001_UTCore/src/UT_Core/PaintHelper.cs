/*
 * Paints with an InkPainter brush where a click ray from the main camera meets an object on the
 * "paint" layer. Awake sets the layer name, whose setter also resolves the layer index used by
 * every hit test. Each frame Update records this object's position as the ray start and, on a
 * left-button press, stores the mouse position and calls CreateRayPaint, which keeps the nearest
 * paint-layer hit in HitPoint. With multipleGround on, a sphere cast around that point paints
 * every canvas it reaches, and OnDrawGizmos shows the sphere.
 */
using System;
using UnityEngine;
using Es.InkPainter;

namespace UT_Core
{
    /// <summary>
    /// The serialized fields below are read and written through the matching properties, whose
    /// setters are private, so only this class changes them.
    /// </summary>
    public class PaintHelper : MonoBehaviour
    {
        /// <summary>
        /// When true, painting spreads to the paint-layer objects the sphere cast reaches, and the
        /// gizmo sphere is drawn.
        /// </summary>
        public bool multipleGround = false;
        /// <summary>
        /// 涂画层的名字
        /// </summary>
        [SerializeField, SetProperty("LayerMask")]
		private String m_layerMask;
        /// <summary>
        /// 射线起始点
        /// </summary>
        [SerializeField, SetProperty("BeginPoint")]
		private Vector3 m_beginPoint;
        /// <summary>
        /// 射线的鼠标位置
        /// </summary>
        [SerializeField, SetProperty("MousePoint")]
		private Vector3 m_mousePoint;
        /// <summary>
        /// 射线和涂画层的碰撞点
        /// </summary>
        [SerializeField, SetProperty("HitPoint")]
		private Vector3 m_hitPoint;
        /// <summary>
        /// 笔刷
        /// </summary>
        [SerializeField]
		private Brush m_brush;
        /// <summary>
        /// 半径选择围绕的点颜色
        /// </summary>
        public Color colliderColor = new Color(Color.green.r, Color.green.g, Color.green.b, 0.5f);
        /// <summary>
        /// 射线和碰撞点的连线颜色
        /// </summary>
        public Color rayHitColor = Color.red;
        /// <summary>
        /// 多层选择的球半径
        /// </summary>
        public float radius = 1f;
        /// <summary>
        /// 层的ID
        /// </summary>
        int m_layerMaskIndex = -1;
        /// <summary>
        /// 涂画层的名字
        /// </summary>
        public string LayerMask
        {
            get 
            { 
                return m_layerMask; 
            }
            private set
            {
                m_layerMask = value;
                // NameToLayer returns -1 for an undefined layer name, and no object's layer equals
                // -1, so nothing is painted until the layer exists.
                m_layerMaskIndex = UnityEngine.LayerMask.NameToLayer(m_layerMask);
            }
        }
        /// <summary>
        /// 射线起始点
        /// </summary>
        public Vector3 BeginPoint
        {
            get 
            { 
                return m_beginPoint; 
            }
            private set
            {
                m_beginPoint = value;
            }
        }
        /// <summary>
        /// 射线的鼠标位置
        /// </summary>
        public Vector3 MousePoint
        {
            get 
            { 
                return m_mousePoint;
            }
            private set
            {
                m_mousePoint = value;
            }
        }
        /// <summary>
        /// 射线和涂画层的碰撞点
        /// </summary>
        public Vector3 HitPoint
        {
            get 
            { 
                return m_hitPoint; 
            }
            private set
            {
                m_hitPoint = value;
            }
        }

        void OnGUI()
        {
        }
        /// <summary>
        /// 显示当前画布位置
        /// </summary>
        void OnDrawGizmos()
        {
            // The sphere stands for the area used by the multiple-ground cast, so it is drawn only
            // in that mode.
            if (!multipleGround)
            {
                return;
            }
            Color color = Gizmos.color;
            Gizmos.color = colliderColor;
            Gizmos.DrawSphere(HitPoint, radius);
            Gizmos.color = color;
        }
        void Awake()
        {
            LayerMask = "paint";
        }
        void Update()
        {
            // The ray itself comes from the camera; this object's position is only the start of
            // the debug line and sets the sphere cast direction.
            BeginPoint = this.transform.position;
            if (Input.GetMouseButtonDown(0))
            {
                MousePoint = Input.mousePosition;
                CreateRayPaint(m_brush);
            }
        }

        /// <summary>
        /// 创建射线绘画到纹理图上
        /// </summary>
        /// <param name="brush">绘制笔</param>
        private void CreateRayPaint(Brush brush)
        {
            //新建一条射线
            Ray ray = Camera.main.ScreenPointToRay(MousePoint);
            //所有碰撞
            RaycastHit[] hits = Physics.RaycastAll(ray);
            // Nullable so that having no matching hit yet is distinct from a default RaycastHit.
            RaycastHit? result = null;
            if (hits != null)
            {
                //找出涂画层上的碰撞
                for (int index = 0; index < hits.Length; index++)
                {
                    // RaycastAll returns hits in no set order, so the nearest matching hit is kept.
                    if (hits[index].transform.gameObject.layer == m_layerMaskIndex
                        && (!result.HasValue || hits[index].distance < result.Value.distance))
                    {
                        result = hits[index];
                    }
                }
            }
            if (result.HasValue)
            {
                RaycastHit temp = result.Value;
                //射线和碰撞的地面
                HitPoint = temp.point;
                //绘制射线
                Debug.DrawLine(BeginPoint, HitPoint, rayHitColor);
                //判断是否为绘制状态
                if (brush != null)
                {
                    //绘制到球范围
                    if (multipleGround)
                    {
                        // Sweeps a sphere of the given radius from the hit point onward, along the
                        // direction from BeginPoint through the hit, with no distance limit.
                        Ray radiusRay = new Ray(HitPoint, HitPoint - BeginPoint);
                        RaycastHit[] radiusHits = Physics.SphereCastAll(radiusRay, radius);
                        if (radiusHits != null)
                        {
                            for (int index = 0; index < radiusHits.Length; index++)
                            {
                                RaycastHit hit = radiusHits[index];
                                // Each canvas found is painted at the original hit point, not at
                                // its own hit point, and must carry an InkCanvas component.
                                if (hit.transform.gameObject.layer == m_layerMaskIndex)
                                {
                                    //在2D纹理上绘画
                                    hit.transform.GetComponent<InkCanvas>().Paint(brush, temp.point, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        //在2D纹理上绘画
                        temp.transform.GetComponent<InkCanvas>().Paint(brush, temp.point, null);
                    }
                }
            }
        }
    }
}
