/*
 * Static vector and angle helpers. PolarTheta uses Theta to get a signed degree angle measured
 * from (0, -1), Polar turns a degree angle and a speed back into a move vector, and ReturnMatrix
 * builds a world matrix from degree rotations.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace AltaZa
{
    class MyMath
    {
        const float pi = 3.1415927f;

        /// <summary>
        /// Acos of the raw dot product, so the result is an angle only for unit-length inputs; a
        /// dot outside -1 to 1 gives NaN. The sign follows the Y of the cross product, giving a
        /// signed turn about the Y axis.
        /// </summary>
        public static float Theta(Vector3 a, Vector3 b)
        {
            float d = Vector3.Dot(a, b);
            float t;
            // Math.Acos already returns radians, so the result is used as is.
            t = (float)Math.Acos(d);
            if (Vector3.Cross(a, b).Y < 0)
            {
                t *= -1;
            }
            return t;
        }
        /// <summary>
        /// Unsigned angle in degrees, 0 to 180, from the normalised dot; a zero-length vector gives
        /// 0/0 and so NaN.
        /// </summary>
        public static float Theta(Vector2 a, Vector2 b)
        {
            float d = Vector2.Dot(a, b);
            float n = a.Length() * b.Length();
            float t;

            t = (float)Math.Acos(d / n);
            t = MyMath.Degree(t);
            return t;
        }
        public static float Hypotenuse(Vector3 a, Vector3 b)
        {
            float d = (float)Math.Sqrt(Pow((a.X - b.X), 2) +
                                        Pow((a.Y - b.Y), 2) +
                                        Pow((a.Z - b.Z), 2));
            return d;
        }
        public static float Hypotenuse(Vector2 a, Vector2 b)
        {
            float d = (float)Math.Sqrt(Pow((a.X - b.X), 2) +
                                        Pow((a.Y - b.Y), 2));
            return d;
        }

        public static float Abs(float a)
        {
            if (a < 0)
            {
                a *= -1;
            }
            return a;
        }

        /// <summary>
        /// Repeated multiplication, so a b of 0 or below returns 1; Pow(3, 2) is 9.
        /// </summary>
        public static float Pow(float a, int b)
        {
            float num = 1;
            for (int i = 0; i < b; i++)
            {
                num *= a;
            }
            return num;
        }

        public static float Rad(float a)
        {
            return a * (pi / 180);
        }
        public static float Degree(float a)
        {
            return a * (180 / pi);
        }

        /// <summary>
        /// Angle in degrees from (0, -1) to b - center, negated when b is left of center. With
        /// center (0, 0), b (10, 0) gives 90 and b (-10, 0) gives -90. When b equals center there
        /// is no direction, so a random whole degree from 0 to 359 is returned.
        /// </summary>
        public static float PolarTheta(Vector2 center, Vector2 b)
        {

            Vector2 randVector = (b - center);

            if (randVector.X == 0 && randVector.Y == 0)
            {
                Random r = new Random(Environment.TickCount);
                return r.Next(0, 360);
            }
            Vector2 up = new Vector2(0, -1);
            float theta = MyMath.Theta(up, randVector);
            if (center.X > b.X)
            {
                theta *= -1;
            }
            return theta;
        }

        /// <summary>
        /// Zero counts as positive and returns 1; only NaN, which fails both tests, reaches return
        /// 0.
        /// </summary>
        public static int Sign(float a)
        {
            if (a < 0)
            {
                return -1;
            }
            else if (a >= 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Scaling applies only when non-zero, then Y, X and Z rotations in that order, each
        /// converted from degrees. The translation is written straight into the fourth row, which
        /// scale and rotation leave zero, so this equals multiplying by a translation last.
        /// </summary>
        public static Matrix ReturnMatrix(Vector3 scaling, Vector3 rotate, Vector3 position)
        {
            Matrix me = Matrix.Identity;
            if (scaling != Vector3.Empty)
                me = Matrix.Scaling(scaling);

            if (rotate.Y != 0)
            {
                me *= Matrix.RotationY(Geometry.DegreeToRadian(rotate.Y));
            }
            if (rotate.X != 0)
            {
                me *= Matrix.RotationX(Geometry.DegreeToRadian(rotate.X));
            }
            if (rotate.Z != 0)
            {
                me *= Matrix.RotationZ(Geometry.DegreeToRadian(rotate.Z));
            }

            me.M41 = position.X;
            me.M42 = position.Y;
            me.M43 = position.Z;

            return me;
        }

        /// <summary>
        /// Wraps theta into 0 to 360 first, so -90 becomes 270 and 720 becomes 0. Both components
        /// are then negated: theta 0 with speed 2 gives (-2, 0).
        /// </summary>
        public static Vector2 Polar(float theta, float speed)
        {
            if (theta < 0)
            {
                while (theta < 0)
                {
                    theta += 360;
                }
            }
            else if (theta >= 360)
            {
                while (theta >= 360)
                {
                    theta -= 360;
                }
            }
            // The wrap above is in degrees, and Math.Cos and Math.Sin take radians, so theta is
            // converted first.
            Vector2 moveVector = new Vector2((float)Math.Cos(MyMath.Rad(theta)) * speed, (float)Math.Sin(MyMath.Rad(theta)) * speed);
            moveVector.X *= -1;
            moveVector.Y *= -1;
            return moveVector;
        }
    }
}
