/*
 * Holds a mapWidth by mapHeight grid of blocked cells and draws and edits it in the scene. blocks
 * is a flat row-major byte array with one byte per cell at z * mapWidth + x, where 1 means
 * blocked. The mode set through changeWorkingMode decides what OnRenderObject draws with GL lines
 * and quads: nothing, the grid with its blocked cells, a brush preview, or the current A* path.
 * Entering a drawing mode loads the line material those draws need. In Edit mode LButtonDown is
 * attached to WindowEvent and paints or clears a square of cells around the cursor's grid cell,
 * and fixed-point helpers convert between grid and world coordinates using mapGridSize.
 */
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockerBehavior : MonoBehaviour
{
    /// <summary>
    /// 地图宽
    /// </summary>
    public int mapWidth;

    /// <summary>
    /// 地图高
    /// </summary>
    public int mapHeight;

    /// <summary>
    /// gizoms 一个格子的大小
    /// </summary>
    public float mapGridSize;

    /// <summary>
    /// 标记障碍物
    /// </summary>
    public byte[] blocks;

    /// <summary>
    /// 场景名称
    /// </summary>
    public string mSceneName;

    /// <summary>
    /// 场景路径
    /// </summary>
    public string mScenePath;

    /// <summary>
    /// 线条材质
    /// </summary>
    [NonSerialized]
    public Material LineMaterial;


    /// <summary>
    /// 当前光标屏幕X坐标
    /// </summary>
    [NonSerialized]
    private float currentScreenX;

    /// <summary>
    /// 当前光标屏幕Z坐标
    /// </summary>
    [NonSerialized]
    private float currentScreenZ;

    /// <summary>
    /// 窗体事件处理
    /// </summary>
    [NonSerialized]
    private Action WindowEvent = null;

    /// <summary>
    /// 当前笔刷状态
    /// </summary>
    [NonSerialized]
    private BrushState mCurrentBrushState = BrushState.Set;

    /// <summary>
    /// 当前工作模式
    /// </summary>
    [NonSerialized]
    public WorkingMode mCurrentWorkingMode = WorkingMode.DataOnly;

    /// <summary>
    /// 笔刷大小
    /// </summary>
    [NonSerialized]
    private int mBrushSize = 3;

    /// <summary>
    /// 当前相机类型
    /// </summary>
    [NonSerialized]
    public CameraType mCameraType = CameraType.Ortho;



    /// <summary>
    /// AStart 计算当前结果
    /// </summary>
    [NonSerialized]
    public List<FixVec2> mCurrentAstarPath = new List<FixVec2>();





    #region Public Interface
    /// <summary>
    /// 检测某位置的障碍物状况
    /// </summary>
    public bool isBlock(int x, int z)
    {
        // Only the flat index is range-checked. Example: with mapWidth 10, cell (3,2) gives index
        // 23; negative or past-the-end indices report the cell as open rather than throw.
        int index = GetIndex(x, z);
        if (index >= 0 && index < blocks.Length)
        {
            // Any byte other than 1 counts as open.
            return blocks[index] == 1;
        }
        return false;
    }

    /// <summary>
    /// 检测某位置的障碍物状况
    /// </summary>
    public bool isBlock(FixVec2 grid)
    {
        // grid.y serves as the z coordinate; each component goes through the Fix-to-int conversion
        // before the lookup.
        var x = (int)grid.x;
        var y = (int)grid.y;
        return isBlock(x, y);
    }

    /// <summary>
    /// 标记某坐标的阻挡值
    /// </summary>
    public void setBlock(int x, int z, byte blocked)
    {
        int index = GetIndex(x, z);
        // Out-of-range indices are ignored without error. The byte is stored as given, and isBlock
        // treats only 1 as blocked.
        if (index >= 0 && index < blocks.Length)
        {
            blocks[index] = blocked;
        }
    }

    /// <summary>
    /// 取阻挡索引
    /// </summary>
    public int GetIndex(int x, int z)
    {
        // Row-major: z selects the row of mapWidth cells and x the column within it.
        return z * mapWidth + x;
    }

    /// <summary>
    /// 转换逻辑坐标系到屏幕坐标
    /// </summary>
    public Vector3 grid2Screen(float x, float z)
    {
        // 使用y进行偏移是为了让线靠上了画，不然会被下边的地面遮住
        float offsetY = 0.1f;
        // Scales grid units by mapGridSize. With a size of 0.5, cell (3, 4) maps to (1.5, 0.1, 2),
        // and fractional inputs give points inside a cell.
        return new Vector3()
        {
            x = x * mapGridSize,
            y = offsetY,
            z = z * mapGridSize,
        };
    }

    /// <summary>
    /// 转换逻辑坐标系到屏幕坐标 - BY Fix定点支持
    /// </summary>
    public FixVec2 grid2GlobalFix(FixVec2 grid)
    {
        // mapGridSize is first cut to whole hundredths, so 1.257 enters as 125 over 100. grid.y
        // maps to the world z axis, held in the result's y.
        FixVec2 vTarget = new FixVec2();

        // 方格尺寸统一处理
        Fix fGridSize = Fix.Ratio((int)(mapGridSize * 100), 100);

        // 转换坐标
        vTarget.x = grid.x * fGridSize;
        vTarget.y = grid.y * fGridSize;
        return vTarget;
    }

    /// <summary>
    /// 转换屏幕坐标到网格 - BY Fix定点支持
    /// </summary>
    public FixVec2 global2GridFix(FixVec2 global)
    {
        // Inverse of grid2GlobalFix, using the same size cut to hundredths; a mapGridSize below
        // 0.01 gives a zero divisor.
        FixVec2 vTarget = new FixVec2();

        // 方格尺寸统一处理
        Fix fGridSize = Fix.Ratio((int)(mapGridSize * 100), 100);

        // 转换坐标
        vTarget.x = global.x / fGridSize;
        vTarget.y = global.y / fGridSize;
        return vTarget;
    }

    #endregion

    private void Start()
    {

    }

    /// <summary>
    /// 绘图事件调用 - 先Update后OnRenderObject 会更快
    /// </summary>
    private void OnRenderObject()
    {
        // Runs after the camera renders. Each drawing branch calls SetPass(0) so that GL vertices
        // use LineMaterial, which must already be loaded; changeWorkingMode loads it when entering
        // Edit, View or AstarPath.
        switch (mCurrentWorkingMode)
        {
            case WorkingMode.DataOnly:
                break;

            // The grid is drawn before the brush, so the brush quads overlay the grid lines.
            case WorkingMode.Edit:
                {
                    LineMaterial.SetPass(0);
                    RenderGrid();
                    RenderBrush();
                }
                break;

            case WorkingMode.View:
                {
                    LineMaterial.SetPass(0);
                    RenderGrid();        // 渲染 网格
                }
                break;

            case WorkingMode.AstarPath:
                {
                    LineMaterial.SetPass(0);
                    RenderGrid();        // 渲染 网格
                    RenderCurrentAstarPath();  // 渲染 当前计算的路线
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 每帧刷新
    /// </summary>
    private void Update()
    {
        switch (mCurrentWorkingMode)
        {
            case WorkingMode.DataOnly:
                break;

            case WorkingMode.Edit:
                {
                }
                break;

            case WorkingMode.View:
                {
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 帧后处理
    /// </summary>
    private void LateUpdate()
    {
        switch (mCurrentWorkingMode)
        {
            case WorkingMode.DataOnly:
                break;

            case WorkingMode.Edit:
                {
                }
                break;

            case WorkingMode.View:
                {
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 物体销毁！
    /// </summary>
    void OnDestroy()
    {
        // Clears the field after Destroy so the component no longer holds the material.
        if (LineMaterial != null)
        {
            UnityEngine.Object.Destroy(LineMaterial);
            LineMaterial = null;
        }
    }

    /// <summary>
    /// EditMode  - 左键按下！
    /// </summary>
    private void LButtonDown()
    {
        // GetMouseButton is true in every frame the button is held, so a drag keeps painting each
        // time this runs.
        if (Input.GetMouseButton(0))
        {
            OnLButtonDown();
        }
    }

    /// <summary>
    /// 编辑器模式下 左键按下 后刷新BOX图
    /// </summary>
    protected void OnLButtonDown()
    {
        // 获取 坐标信息
        FixVec2 v = new FixVec2(FixHelper.Float2Fix(currentScreenX), FixHelper.Float2Fix(currentScreenZ));
        // The cursor position is treated as world X/Z and turned into a grid cell; y holds the
        // grid x and z the grid z.
        FixVec2 g = global2GridFix(v);

        int y = (int)g.x;
        int z = (int)g.y;

        // Set paints cells blocked and Clean clears them.
        Brush(y, z, mCurrentBrushState == BrushState.Set);
    }



    /// <summary>
    /// 变更工作模式
    /// </summary>
    public void changeWorkingMode(WorkingMode mode)
    {
        // Returning early keeps the camera and light setup from rerunning, and stops LButtonDown
        // from being added to WindowEvent a second time.
        if (mCurrentWorkingMode == mode)
        {
            return;
        }

        switch (mCurrentWorkingMode)
        {
            case WorkingMode.DataOnly:
                break;

            case WorkingMode.Edit:
                {
                    // Leaving Edit clears the event, so re-entering Edit subscribes LButtonDown
                    // exactly once.
                    WindowEvent = null;
                }
                break;

            case WorkingMode.View:
                break;

            default:
                break;
        }

        mCurrentWorkingMode = mode;

        switch (mCurrentWorkingMode)
        {
            case WorkingMode.DataOnly:
                break;

            case WorkingMode.Edit:
                {
                    // The field is set directly rather than through changeCameraType, which keeps
                    // it in step with the orthographic camera set below.
                    mCameraType = BlockerBehavior.CameraType.Ortho;

                    // 设置相机坐标
                    var cameraPos = new Vector3(0, 30f, 0);

                    Camera.main.transform.position = cameraPos;

                    // 设置相机角度
                    var cameraRot = new Vector3(90, 0, 0);
                    // A pitch of 90 points the camera straight down onto the XZ grid from 30 units
                    // up.
                    Camera.main.transform.eulerAngles = cameraRot;

                    // 设置相机类型
                    Camera.main.orthographic = true;

                    // 设置光源
                    GameObject go = GameObject.Find("Directional Light");

                    // The light tweaks are skipped when no object of that name exists.
                    if (go != null)
                    {
                        var light = go.GetComponent<Light>();
                        light.intensity = 3f;
                        light.shadows = LightShadows.None;
                    }

                    // 设置相关事件
                    WindowEvent += LButtonDown;

                    // 视界显示为线条
                    if (LineMaterial == null)
                    {
                        // Loaded only once; later mode changes reuse the same material.
                        LineMaterial = Resources.Load<Material>("EditorLine");
                    }
                }
                break;

            case WorkingMode.View:
                {
                    // 视界显示为线条
                    if (LineMaterial == null)
                    {
                        LineMaterial = Resources.Load<Material>("EditorLine");
                    }
                }
                break;

            case WorkingMode.AstarPath:
                {
                    // 视界显示为线条
                    if (LineMaterial == null)
                    {
                        LineMaterial = Resources.Load<Material>("EditorLine");
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 切换视角模式 - 透视图 / 正交图
    /// 
    /// 正交图的 pos.y = 30 , Camera.Orth = true
    /// 透视图的 pos.y = 8 , Camera.Orth = false
    /// </summary>
    public void changeCameraType(CameraType type)
    {
        // Only the projection flag and the camera height change. x, z and rotation stay as they
        // are, so the view stays over the same spot.
        if (mCameraType == type)
        {
            return;
        }

        mCameraType = type;

        switch (type)
        {
            case CameraType.Perspective:
                {
                    // 设置相机类型 - 参数粗略设置
                    Camera.main.orthographic = false;
                    var cameraPos = Camera.main.transform.position;
                    cameraPos.y = 8f;
                    Camera.main.transform.position = cameraPos;

                }
                break;

            case CameraType.Ortho:
                {
                    // 设置相机类型 - 参数粗略设置
                    Camera.main.orthographic = true;
                    var cameraPos = Camera.main.transform.position;
                    cameraPos.y = 30f;
                    Camera.main.transform.position = cameraPos;
                }
                break;

            default:
                break;
        }
    }




    #region Utilty
    /// <param name="point">射线起点</param>
    /// <param name="forward">射线向量</param>
    /// <param name="origin">平面点</param>
    /// <param name="normal">平面法向量</param>
    public static Vector3 Intersection(Vector3 point, Vector3 forward, Vector3 origin, Vector3 normal)
    {
        // Ray-plane intersection: the ray p + t·f meets the plane where n·(p + t·f) = n·o, so t =
        // (n·o − n·p) / (n·f). Example: p (0,10,0), f (0,−1,0) and a plane through the origin with
        // n (0,1,0) give t = 10 and the point (0,0,0). A ray parallel to the plane divides by
        // zero.
        return point + forward * (Vector3.Dot(normal, origin) - Vector3.Dot(normal, point)) / Vector3.Dot(normal, forward);
    }

    private void Brush(int x, int z, bool isBrush)
    {
        int minX, maxX, minZ, maxZ;
        // Clamping to mapWidth − 1 and mapHeight − 1 keeps every index in the loop inside blocks,
        // so no range check is needed here.
        GetBoundary(x, z, mBrushSize, mBrushSize, mapWidth - 1, mapHeight - 1, out minX, out maxX, out minZ, out maxZ);

        // row walks x and col walks z, matching the argument order of GetIndex.
        for (int row = minX; row <= maxX; row++)
        {
            for (int col = minZ; col <= maxZ; col++)
            {
                int index = GetIndex(row, col);
                blocks[index] = (byte)(isBrush ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// 渲染当前计算的Astar路径
    /// </summary>
    public void RenderCurrentAstarPath()
    {
        // GL.LINES joins vertices in pairs, so the four vertices per point draw two diagonals: an
        // X inset by 0.2 of a cell on each side.
        GL.Begin(GL.LINES);

        // 渲染路径点
        for (int i = 0; i < mCurrentAstarPath.Count; i++)
        {
            GL.Color(Color.blue);

            // 计算当前路径点坐标
            FixVec2 fx = mCurrentAstarPath[i];
            // Path points are grid cells, not world positions; they go through grid2Screen like
            // the blocked-cell markers.
            int x = (int)fx.x;
            int y = (int)fx.y;

            var lp1 = grid2Screen(x + 0.2f, y + 0.2f);
            GL.Vertex3(lp1.x, lp1.y, lp1.z);

            var lp2 = grid2Screen(x + 0.8f, y + 0.8f);
            GL.Vertex3(lp2.x, lp2.y, lp2.z);

            var lp3 = grid2Screen(x + 0.8f, y + 0.2f);
            GL.Vertex3(lp3.x, lp3.y, lp3.z);

            var lp4 = grid2Screen(x + 0.2f, y + 0.8f);
            GL.Vertex3(lp4.x, lp4.y, lp4.z);
        }

        GL.End();
    }

    /// <summary>
    /// 渲染掩码构成的网格
    /// </summary>
    private void RenderGrid()
    {
        // mapWidth + 1 lines along z and mapHeight + 1 lines along x outline every cell, so a 10
        // by 8 map draws 11 and 9 lines.
        GL.Begin(GL.LINES);

        // 渲染网格 - 列
        for (int row = 0; row <= this.mapWidth; row++)
        {
            GL.Color(Color.green);
            var p1 = grid2Screen(row, 0);
            GL.Vertex3(p1.x, p1.y, p1.z);
            var p2 = grid2Screen(row, mapHeight);
            GL.Vertex3(p2.x, p2.y, p2.z);
        }

        // 渲染网格 - 行
        for (int col = 0; col <= this.mapHeight; col++)
        {
            GL.Color(Color.green);
            var p1 = grid2Screen(0, col);
            GL.Vertex3(p1.x, p1.y, p1.z);
            var p2 = grid2Screen(mapWidth, col);
            GL.Vertex3(p2.x, p2.y, p2.z);
        }

        // 渲染 - 阻挡度
        GL.Color(Color.red);

        for (int x = 0; x < mapWidth; x++)
        {
            for (int z = 0; z < mapHeight; z++)
            {
                // Blocked cells get the same inset X used for path points, drawn in red.
                var blocked = this.isBlock(x, z);
                if (blocked)
                {
                    // 计算当前阻挡大小坐标
                    var lp1 = grid2Screen(x + 0.2f, z + 0.2f);
                    GL.Vertex3(lp1.x, lp1.y, lp1.z);

                    var lp2 = grid2Screen(x + 0.8f, z + 0.8f);
                    GL.Vertex3(lp2.x, lp2.y, lp2.z);

                    var lp3 = grid2Screen(x + 0.8f, z + 0.2f);
                    GL.Vertex3(lp3.x, lp3.y, lp3.z);

                    var lp4 = grid2Screen(x + 0.2f, z + 0.8f);
                    GL.Vertex3(lp4.x, lp4.y, lp4.z);
                }
            }
        }

        GL.End();
    }


    /// <summary>
    /// 渲染笔刷
    /// </summary>
    private void RenderBrush()
    {
        // 获取 坐标信息
        FixVec2 v = new FixVec2(FixHelper.Float2Fix(currentScreenX), FixHelper.Float2Fix(currentScreenZ));
        FixVec2 g = global2GridFix(v);

        int x = (int)g.x;
        int z = (int)g.y;

        int minX, maxX;
        int minZ, maxZ;
        // Uses the same boundary as Brush, so the highlighted square matches the cells a click
        // would change.
        GetBoundary(x, z, mBrushSize, mBrushSize, mapWidth - 1, mapHeight - 1, out minX, out maxX, out minZ, out maxZ);

        // GL.QUADS takes four vertices per quad, and DrawPane emits four for each cell.
        GL.Begin(GL.QUADS);
        var color = mCurrentBrushState == BrushState.Set ? Color.red : Color.green;
        GL.Color(color);

        // 渲染 - 阻挡度
        for (int row = minX; row <= maxX; row++)
        {
            for (int col = minZ; col <= maxZ; col++)
            {
                // 计算当前阻挡大小坐标
                var lp1 = grid2Screen(row, col);
                // grid2Screen gives the cell's lower corner, and the pane spans one full cell from
                // there.
                DrawPane(lp1.x, lp1.y, lp1.z, mapGridSize, mapGridSize);
            }
        }

        GL.End();
    }

    /// <summary>
    /// 计算笔刷边界检测
    /// </summary>
    protected void GetBoundary(int x, int z, int width, int height, int maxWidth, int maxHeight, out int minX, out int maxX, out int minZ, out int maxZ)
    {
        // The half extents come from a right shift. Odd sizes give a centred square, and even
        // sizes grow to the next odd size. Example: size 3 gives half 1 and a 3 by 3 square, while
        // size 4 gives half 2 and a 5 by 5 square.
        int hwidth = width >> 1;
        int hheight = height >> 1;

        // Each bound is clamped on its own, so near an edge the square shrinks instead of
        // shifting; a centre off the map collapses onto the nearest edge column or row.
        minX = Mathf.Clamp(x - hwidth, 0, maxWidth);
        maxX = Mathf.Clamp(x + hwidth, 0, maxWidth);
        minZ = Mathf.Clamp(z - hheight, 0, maxHeight);
        maxZ = Mathf.Clamp(z + hheight, 0, maxHeight);
    }

    /// <summary>
    /// 绘制面板
    /// </summary>
    protected void DrawPane(float x, float y, float z, float width, float height)
    {
        float leftWidth = 0 * width;
        float righWidth = 1 * width;
        float upHeight = 0 * height;
        float downHeight = 1 * height;

        // The corners go around the rectangle in order, as GL.QUADS needs.
        GL.Vertex3(x + leftWidth, y, z + upHeight);
        GL.Vertex3(x + leftWidth, y, z + downHeight);
        GL.Vertex3(x + righWidth, y, z + downHeight);
        GL.Vertex3(x + righWidth, y, z + upHeight);
    }
    #endregion


    #region Enum Type
    /// <summary>
    /// 笔刷状态
    /// </summary>
    public enum BrushState
    {
        /// <summary>
        /// Set makes Brush write 1 into blocks; Clean makes it write 0.
        /// </summary>
        Set, Clean
    }

    /// <summary>
    /// 相机工作状态
    /// </summary>
    public enum CameraType
    {
        Perspective,        // 透视图
        Ortho,              // 正交视图模式 
    }

    /// <summary>
    /// 编辑器视图
    /// </summary>
    public enum WorkingMode
    {
        DataOnly,           // 只显示数据（挂载到其他模块上）
        Edit,               // 开启编辑功能
        View,               // 查看编辑结果
        AstarPath,          // 查看Astar路径
        kShowResult = AstarPath, // the name Pathfinder records its route under
    }
    #endregion
}
