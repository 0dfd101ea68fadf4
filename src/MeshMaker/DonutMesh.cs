/*
 * Builds a flat ring, or a segment of one, in the local XY plane at runtime and draws it with the
 * serialized material. Awake adds a MeshFilter, a MeshRenderer and an empty Mesh. SetInfomation
 * changes the division count and radii, and MakeMesh rebuilds the geometry up to a given angle.
 * MakeVertexes places an inner and an outer vertex at each step, and MakeSurface joins
 * neighbouring pairs into two triangles each.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.MeshMaker {
    public class DonutMesh : MonoBehaviour {

        /// <summary>
        /// Sweep angle in degrees from the last MakeMesh call; its sign picks the direction of the
        /// sweep.
        /// </summary>
        private float _angle;

        [SerializeField] private Material _myMaterial;



        /// <summary> 分割数 </summary>
        public int Division {
            get { return _division; }
            private set {
                // Clamped to 0..255, with a default of 32.
                if (value < 0) { _division = 0; }
                else if (value > 255) { _division = 255; }
                else { _division = value; }
            }
        }
        private int _division = 32;

        /// <summary> 円筒の角度 </summary>
        public float Angle {
            get { return _angle; }
            private set {
                // Clamped to -360..360, so at most one full turn in either direction.
                if (value < -360) { _angle = -360; }
                else if (value > 360) { _angle = 360; }
                else { _angle = value; }
            }
        }

        /// <summary> 内側の直径 </summary>
        public float InsideDiameter {
            get { return _insideDiameter; }
            private set {
                if (value < 0f) { _insideDiameter = 0f; }
                else { _insideDiameter = value; }
            }
        }
        private float _insideDiameter = 1.8f;

        /// <summary> 太さ </summary>
        public float Width {
            get { return _width; }
            private set {
                if (value < 0f) { _width = 0f; }
                else { _width = value; }
            }
        }
        private float _width = 0.3f;

        /// <summary> 分割分の角度 </summary>
        public float DivAngle { get; private set; }
        public int DivNum { get; private set; }
        public int VertNum { get; private set; }
        /// <summary> メッシュ </summary>
        public Mesh MyMesh { get; private set; }
        /// <summary> メッシュフィルター </summary>
        public MeshFilter MyMeshFilter { get; private set; }
        /// <summary> レンダラー </summary>
        public MeshRenderer MyMeshRenderer { get; private set; }
        /// <summary> マテリアル </summary>
        public Material MyMaterial { get { return _myMaterial; } private set { _myMaterial = value; } }

        /// <summary>
        /// Buffer reused by MakeVertexes and cleared at each build; even indices hold inner
        /// vertices and odd indices hold outer ones.
        /// </summary>
        public List<Vector3> Vertices { get; private set; }
        public List<int> SurfaceVerticesNumber { get; private set; }



        void Awake() {
            MyMeshFilter = gameObject.AddComponent<MeshFilter>();
            MyMeshRenderer = gameObject.AddComponent<MeshRenderer>();

            MyMesh = new Mesh();
            // MyMesh is the object handed to the filter, so rebuilding it in MakeMesh changes what
            // is drawn.
            MyMeshFilter.mesh = MyMesh;

            MyMeshRenderer.sharedMaterial = MyMaterial;

            Vertices = new List<Vector3>();
            SurfaceVerticesNumber = new List<int>();

            // Integer division: 360 / 32 gives 11, not 11.25, so the steps are whole degrees and
            // the closing step up to Angle takes the remainder.
            DivAngle = 360 / Division;
        }

        /// <summary>
        /// 頂点の情報をセットする
        /// </summary>
        /// <param name="div">分割数</param>
        /// <param name="inside">内側の円の直径</param>
        /// <param name="width">幅</param>
        public void SetInfomation(int div, float inside, float width) {
            Division = div;
            InsideDiameter = inside;
            Width = width;

            // DivAngle is not updated by the Division setter, so it is recomputed here before the
            // next MakeMesh uses it.
            DivAngle = 360 / Division;
        }

        public void SetColor(Color color) {
            // Alpha is forced to 0.5, and the color is written to the shared material, so every
            // renderer using that material changes too.
            color.a = 0.5f;
            MyMeshRenderer.sharedMaterial.color = color;
        }


        /// <summary>
        /// 指定した角度までのメッシュを作成する
        /// </summary>
        /// <param name="angle">円筒の角度</param>
        public void MakeMesh(float angle) {
            Angle = angle;
            // Number of full DivAngle steps: e.g. angle 90 with DivAngle 11 gives 8 steps and
            // VertNum 18.
            DivNum = (int)(Mathf.Abs(Angle) / DivAngle);
            VertNum = (DivNum + 1) * 2;

            // Clearing first drops the old triangle indices, so a shorter vertex array from a
            // smaller angle cannot clash with them; vertices are set before triangles for the same
            // reason.
            MyMesh.Clear(false);
            MyMesh.vertices = MakeVertexes();
            MyMesh.triangles = MakeSurface();
            MyMesh.RecalculateNormals();
        }



        /// <summary>
        /// 頂点の位置を計算
        /// </summary>
        /// <returns></returns>
        Vector3[] MakeVertexes() {
            Vertices.Clear();

            float angle = 0;
            // Mathf.Sign returns 1 for zero, so angle 0 takes this branch, which gives DivNum 0,
            // one vertex pair and no triangles.
            if (Mathf.Sign(Angle) == 1) {
                for (int i = 0; i < DivNum; i++) {
                    PointVertex(angle);

                    angle += DivAngle;
                }
            }
            else {
                for (int i = 0; i < DivNum; i++) {
                    PointVertex(angle);

                    angle -= DivAngle;
                }
            }
            // The closing pair lands exactly on Angle: for 90 the pairs sit at 0, 11, ..., 77 and
            // then 90, which makes 9 pairs and 18 vertices, matching VertNum.
            PointVertex(Angle);

            return Vertices.ToArray();
        }

        void PointVertex(float ang) {
            // Unit direction in the XY plane; the inner vertex is scaled by InsideDiameter and the
            // outer one by InsideDiameter plus Width.
            Vector3 pos = new Vector3(Mathf.Cos(ang * Mathf.Deg2Rad), Mathf.Sin(ang * Mathf.Deg2Rad), 0);
            Vertices.Add(pos * InsideDiameter);
            Vertices.Add(pos * (InsideDiameter + Width));
        }


        /// <summary>
        /// 面の作成
        /// </summary>
        /// <returns></returns>
        int[] MakeSurface() {
            SurfaceVerticesNumber.Clear();

            if (Mathf.Sign(Angle) == 1) {
                // Each odd i is the outer vertex of a pair: i-3 and i-2 are the previous inner and
                // outer vertices, and i-1 the current inner one, forming one quad as two
                // triangles.
                for (int i = 3; i < VertNum; i += 2) {
                    SurfaceVerticesNumber.AddRange(new List<int>() { i - 1, i - 2, i - 3, i - 1, i, i - 2 });
                }
            }
            else {
                for (int i = 3; i < VertNum; i += 2) {
                    // The winding is reversed because the vertices run clockwise here, which keeps
                    // the triangles facing the same side as in the positive case.
                    SurfaceVerticesNumber.AddRange(new List<int>() { i - 3, i - 2, i - 1, i - 2, i, i - 1 });
                }
            }

            return SurfaceVerticesNumber.ToArray();
        }


    }
}
