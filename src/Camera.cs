/*
 * A camera entity whose Transform is the source of its view: SetView inverts the
 * rotation-then-translation world matrix to get View, and LookAt does the reverse, building View
 * from a target and writing the resulting rotation and position back into Transform. Projection is
 * rebuilt only by UpdateProjection, so it must be called after changing the field of view, aspect
 * ratio or planes.
 */
using Microsoft.Xna.Framework;
using NRDataLibrary;

namespace ZenreZo
{
    public class Camera : Entity
    {
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public Transform Transform { get; set; }
        public float Fov { get; set; }
        public float AspectRatio { get; set; }
        public float NearPlane { get; set; }
        public float FarPlane { get; set; }

        public BoundingFrustum BoundingFrustum
        {
            get
            {
                // A new frustum is built on every read from the current View and Projection.
                return new BoundingFrustum(View*Projection);
            }
        }

        public Camera()
        {
            this.Transform = new Transform();
            this.Fov = MathHelper.ToRadians(60f);
            this.AspectRatio = 1.778f;
            this.NearPlane = 0.1f;
            this.FarPlane = 20f;

            SetView();
            UpdateProjection();
        }

        public void UpdateProjection()
        {
            Projection = Matrix.CreatePerspectiveFieldOfView(Fov, AspectRatio, NearPlane, FarPlane);
        }

        public void Update()
        {
            SetView();
        }

        public void LookAt(Vector3 target)
        {
            View = Matrix.CreateLookAt(Transform.Position, target, Vector3.Up);
            Vector3 s;
            Matrix.Invert(View).Decompose(out s, out Transform.Rotation, out Transform.Position);
        }

        private void SetView()
        {
            View = Matrix.Invert(Matrix.CreateFromQuaternion(Transform.Rotation)*Matrix.CreateTranslation(Transform.Position));
        }
    }
}
