using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using System;
using System.Text;
using System.Text.RegularExpressions;

using Random = UnityEngine.Random;

using CydaRex;

public static class TPHelpers 
{
    // =========================================================================
    // ERROR VALUES
    // =========================================================================

    /// <summary>
    /// Value that we can expect from a Vector3 when an error occurs.
    /// </summary>
    public static readonly Vector3 __VECTOR3_ERROR = new Vector3(-666.0f, 666.0f, -666.0f);

    /// <summary>
    /// Value that we can expect from a Vector2 when an error occurs.
    /// </summary>
    public static readonly Vector2 __VECTOR2_ERROR = new Vector2(666.0f, -666.0f);

    /// <summary>
    /// Value that we can expect from a Color when an error occurs.
    /// </summary>
    public static readonly Color __COLOR_ERROR = new Color(0.0f, 1.0f, 0.0f, 0.0f);

    /// <summary>
    /// Value that we can expect from a Color as hexa when an error occurs.
    /// </summary>
    public static readonly string __COLOR_ERROR_AS_HEXA = "#" + ColorUtility.ToHtmlStringRGBA(__COLOR_ERROR);

    // =========================================================================
    // FLOAT
    // =========================================================================

    /// <summary>
    /// Clamp a float between the X and Y components of a Vector2.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    public static float Clamp(this float value, Vector2 range)
    {
        // The bounds are sorted first, so a range given as (max, min) still clamps correctly.
        range = EnsureVectorIsMinMax(range);
        return Mathf.Clamp(value, range.x, range.y);
    }

    /// <summary>
    /// Clamp an angle between -180 and 180 degrees, unless custom values are set.
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static float ClampAngle(float angle, float min = -180, float max = 180)
    {
        // Angles at or above max are brought down by whole turns. If the result then falls below a
        // custom min, it is pinned to max. Example: 370 with the defaults gives 10. With min -45
        // and max 45, an angle of 100 becomes -260 and is pinned to 45.
        if (angle >= max)
        {
            while (angle > max)
            {
                angle -= 360.0f;
            }

            if (angle < min)
            {
                angle = max;
            }
        }
        else
        if (angle <= min)
        {
            // This mirrors the branch above. Angles at or below min are raised by whole turns, and
            // if that overshoots max the result is pinned to min.
            while (angle < min)
            {
                angle += 360.0f;
            }

            if (angle > max)
            {
                angle = min;
            }
        }

        return angle;
    }

    /// <summary>
    /// Get the smallest angle (positive or negative) between 2 angles.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static float GetSmallestAngle(float a, float b)
    {
        // The raw difference is wrapped into -180..180, so the sign gives the direction. Example:
        // a = 350 and b = 10 gives -340, which wraps to 20.
        return ClampAngle(b - a);
    }

    /// <summary>
    /// Get the currently signed angle between 2 vectors.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="up"></param>
    /// <param name="only0To360"></param>
    /// <returns></returns>
    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 up, bool only0To360 = false)
    {
        var angle = Vector3.Angle(a, b);
        // The sign comes from which side of the plane normal to up the cross product points.
        // Vector3.Angle alone only returns 0..180.
        var sign = Mathf.Sign(Vector3.Dot(up, Vector3.Cross(a, b)));

        var signedAngle = angle * sign;

        if (only0To360)
        {
            // This maps -180..180 onto 0..360. Example: -90 becomes 270.
            return (signedAngle + 360) % 360;
        }

        return signedAngle;
    }

    /// <summary>
    /// Check if 2 floats are equal within a tolerance.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public static bool IsApproxEqual(float a, float b, float tolerance = 0.00005f)
    {
        // The comparison is strict, so a tolerance of 0 never matches.
        return Mathf.Abs(a - b) < tolerance;
    }

    /// <summary>
    /// Check if 2 vectors are equal within a tolerance.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public static bool IsApproxEqualVect3(this Vector3 a, Vector3 b, float tolerance = 0.00005f)
    {
        // Closeness is measured as Euclidean distance, so all three axes share one tolerance.
        return Vector3.Magnitude(a - b) < tolerance;
    }

    /// <summary>
    /// Check if 2 quaternions are equal within a tolerance.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public static bool IsApproxEqualQuaternion(this Quaternion a, Quaternion b, float tolerance = 0.01f)
    {
        // The tolerance is in degrees.
        return Quaternion.Angle(a, b) < tolerance;
    }

    /// <summary>
    /// Rotate around the X axis.
    /// </summary>
    /// <param name="v"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static Vector3 RotateX(Vector3 v, float angle)
    {
        // The angle is in radians, as Mathf.Sin and Mathf.Cos require.
        var sin = Mathf.Sin(angle);
        var cos = Mathf.Cos(angle);
        var ty = v.y;
        var tz = v.z;

        return new Vector3(v.x, cos * ty - sin * tz, cos * tz + sin * ty);
    }

    /// <summary>
    /// Rotate around the Y axis.
    /// </summary>
    /// <param name="v"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static Vector3 RotateY(Vector3 v, float angle)
    {
        var sin = Mathf.Sin(angle);
        var cos = Mathf.Cos(angle);
        var tx = v.x;
        var tz = v.z;

        // This is a right-handed rotation about Y, so positive angles turn X toward -Z.
        return new Vector3(cos * tx + sin * tz, v.y, cos * tz - sin * tx);
    }

    /// <summary>
    /// Rotate around the Z axis.
    /// </summary>
    /// <param name="v"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static Vector3 RotateZ(Vector3 v, float angle)
    {
        var sin = Mathf.Sin(angle);
        var cos = Mathf.Cos(angle);
        var tx = v.x;
        var ty = v.y;

        return new Vector3(cos * tx - sin * ty, cos * ty + sin * tx, v.z);
    }

    /// <summary>
    /// Check if position (target) is inside a sphere positioned at (center) with a (radius).
    /// </summary>
    /// <param name="target"></param>
    /// <param name="center"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static bool IsInsideSphere(Vector3 target, Vector3 center, float radius, bool strictly = false)
    {
        if (strictly)
        {
            // Strict mode excludes points exactly on the surface.
            return Vector3.Magnitude(target - center) < radius;
        }

        return Vector3.Magnitude(target - center) <= radius;
    }

    /// <summary>
    /// Check if point is inside a circle with a (radius), positioned at (0,0).
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static bool IsInsideCircle(float x, float y, float radius, bool strictly = false)
    {
        return IsInsideCircle(x, y, radius, 0, 0, strictly);
    }

    /// <summary>
    /// Check if point is inside a circle with a (radius) and a center point, both values are relative to the 2D space.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radius"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <returns></returns>
    public static bool IsInsideCircle(float x, float y, float radius, float centerX, float centerY, bool strictly = false)
    {
        // Squared values are compared to avoid a square root. Squaring also makes the sign of the
        // radius irrelevant.
        var sqrdDist = Mathf.Pow(centerX - x, 2.0f) + Mathf.Pow(centerY - y, 2.0f);

        if (strictly)
        {
            return sqrdDist < Mathf.Pow(radius, 2.0f);
        }

        return sqrdDist <= Mathf.Pow(radius, 2.0f);
    }

    /// <summary>
    /// Check if point is outside a circle with a (radius), positioned at (0,0).
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static bool IsOutsideCircle(float x, float y, float radius, bool strictly = false)
    {
        return IsOutsideCircle(x, y, radius, 0, 0, strictly);
    }

    /// <summary>
    /// Check if point is outside a circle with a (radius) and a center point, both values are relative to the 2D space.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radius"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <returns></returns>
    public static bool IsOutsideCircle(float x, float y, float radius, float centerX, float centerY, bool strictly = false)
    {
        var sqrdDist = Mathf.Pow(centerX - x, 2.0f) + Mathf.Pow(centerY - y, 2.0f);

        if (strictly)
        {
            return sqrdDist > Mathf.Pow(radius, 2.0f);
        }

        return sqrdDist >= Mathf.Pow(radius, 2.0f);
    }

    /// <summary>
    /// Check if point is inside a ring with a (radiusMin) and a (radiusMax), positioned at (0,0).
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radiusMin"></param>
    /// <param name="radiusMax"></param>
    /// <returns></returns>
    public static bool IsInsideRing(float x, float y, float radiusMin, float radiusMax, bool strictly = false)
    {
        return IsInsideRing(x, y, radiusMin, radiusMax, 0, 0, strictly);
    }

    /// <summary>
    /// Check if point is inside a ring with a (radiusMin) and a (radiusMax) and a center point, all values are relative to the 2D space.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radiusMin"></param>
    /// <param name="radiusMax"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <returns></returns>
    public static bool IsInsideRing(float x, float y, float radiusMin, float radiusMax, float centerX, float centerY, bool strictly = false)
    {
        var sqrdDist = Mathf.Pow(centerX - x, 2.0f) + Mathf.Pow(centerY - y, 2.0f);

        if (strictly)
        {
            // Strict mode excludes both boundary circles.
            return sqrdDist > Mathf.Pow(radiusMin, 2.0f) && sqrdDist < Mathf.Pow(radiusMax, 2.0f);
        }

        return sqrdDist >= Mathf.Pow(radiusMin, 2.0f) && sqrdDist <= Mathf.Pow(radiusMax, 2.0f);
    }

    /// <summary>
    /// Check if point is inside a ring with a (radiusMin) and a (radiusMax), positioned at (0,0). Value (distAsPercentage) returns the position of the specified point in the ring as a value between 0 and 1.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radiusMin"></param>
    /// <param name="radiusMax"></param>
    /// <returns></returns>
    public static bool IsInsideRing(float x, float y, float radiusMin, float radiusMax, out float distAsPercentage, bool strictly = false)
    {
        return IsInsideRing(x, y, radiusMin, radiusMax, 0, 0, out distAsPercentage, strictly);
    }

    /// <summary>
    /// Check if point is inside a ring with a (radiusMin) and a (radiusMax) and a center point, all values are relative to the 2D space. Value (distAsPercentage) returns the position of the specified point in the ring as a value between 0 and 1.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="radiusMin"></param>
    /// <param name="radiusMax"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <returns></returns>
    public static bool IsInsideRing(float x, float y, float radiusMin, float radiusMax, float centerX, float centerY, out float distAsPercentage, bool strictly = false)
    {
        var sqrdDist = Mathf.Pow(centerX - x, 2.0f) + Mathf.Pow(centerY - y, 2.0f);
        var sqrdDistMin = Mathf.Pow(radiusMin, 2.0f);
        var sqrdDistMax = Mathf.Pow(radiusMax, 2.0f);
        // The ratio uses squared distances, so it is not linear in the radius. Example: min 1, max
        // 3 and a point at distance 2 gives (4 - 1) / (9 - 1) = 0.375. It is computed before the
        // inside test, so it goes below 0 or above 1 for points outside the ring. Equal radii make
        // the divisor zero.
        distAsPercentage = (sqrdDist - sqrdDistMin) / (sqrdDistMax - sqrdDistMin);

        if (strictly)
        {
            return sqrdDist > sqrdDistMin && sqrdDist < sqrdDistMax;
        }

        return sqrdDist >= sqrdDistMin && sqrdDist <= sqrdDistMax;
    }

    /// <summary>
    /// Get a collection of positions at (distFromPos) of (center), following a circle with (nbSteps) between each position, at (startAngle) and with a (totalAngle). Returns an array of Vector3. 
    /// </summary>
    /// <param name="center"></param>
    /// <param name="nbSteps"></param>
    /// <param name="startAngle"></param>
    /// <param name="totalAngle"></param>
    /// <param name="distFromPos"></param>
    /// <returns></returns>
    public static Vector3[] GetHorizontalCircleAroundPositionSteps(Vector3 center, int nbSteps, float startAngle = 0.0f, float totalAngle = 360.0f, float distFromPos = 1.0f)
    {
        //Verify the amount of steps chosen is higher than 0 to prevent division by 0
        if (nbSteps <= 0)
        {
            // Returning an empty array rather than null lets callers loop over the result without
            // a null check.
            TPDebug.LogError("Steps cannot be 0 or less...");
            return new Vector3[0];
        }

        // There are nbSteps + 1 points, so both ends of the arc are included. With nbSteps 4 and
        // totalAngle 360 the points sit at 0, 90, 180, 270 and 360 degrees, and the first and last
        // coincide.
        var circlePositions = new Vector3[nbSteps + 1];
        // This is the angle between two consecutive points, in radians. Example: 360 degrees over
        // 4 steps gives about 1.5708 (90 degrees).
        var tau = ((Mathf.Deg2Rad * totalAngle) / nbSteps);
        startAngle *= Mathf.Deg2Rad;

        for (int i = 0; i < circlePositions.Length; i++)
        {
            // The circle lies in the XZ plane with cosine on X and sine on Z. Every point keeps
            // the center's Y.
            circlePositions[i] = new Vector3(center.x + distFromPos * Mathf.Cos((tau * i) + startAngle), center.y, center.z + distFromPos * Mathf.Sin((tau * i) + startAngle));
        }

        return circlePositions;
    }

    /// <summary>
    /// Round a float to the nearest quarter.
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static float RoundToQuarter(float val)
    {
        // Scaling by 4 makes quarters whole numbers, then the result is divided back. Ties go to
        // the even neighbour: 1.125 gives 4.5, which rounds to 4, so 1.0. Meanwhile 1.375 gives
        // 5.5, which rounds to 6, so 1.5.
        return Convert.ToSingle(Math.Round(Convert.ToDouble(val) * 4.0, MidpointRounding.ToEven) / 4.0);
    }

    /// <summary>
    /// Convert a float into a percentage.
    /// </summary>
    /// <param name="val"></param>
    /// <param name="max"></param>
    /// <param name="min"></param>
    /// <returns></returns>
    public static float GetValueAsPercentage(float val, float max = 100.0f, float min = 0.0f)
    {
       return GetValueAsPercentage01(val, max, min) * 100.0f;
    }

    /// <summary>
    /// Convert a float into a percentage as a value between 0 and 1.
    /// </summary>
    /// <param name="val"></param>
    /// <param name="max"></param>
    /// <param name="min"></param>
    /// <returns></returns>
    public static float GetValueAsPercentage01(float val, float max = 100.0f, float min = 0.0f)
    {
        // The result is clamped to 0..1. Example: 50 with min 0 and max 200 gives 0.25. Equal min
        // and max make the divisor zero.
        return Mathf.Clamp01((val - min) / (max - min));
    }

    /// <summary>
    /// Remap a float value.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="from1"></param>
    /// <param name="to1"></param>
    /// <param name="from2"></param>
    /// <param name="to2"></param>
    /// <returns></returns>
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // The result is not clamped, so values outside from1..to1 extrapolate. Example: 5 from
        // 0..10 into 100..200 gives 150.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Only get the value after decimal.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static float Frac(this float value)
    {
        // Floor rounds toward negative infinity, so negative inputs give the distance up from the
        // floor. Example: -1.25 gives 0.75.
        return value - Mathf.Floor(value);
    }

    // =========================================================================
    // STRING
    // =========================================================================

    /// <summary>
    /// Find all children recursively until we find a transform that holds a name provided as an argument.
    /// </summary>
    /// <param name="root"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Transform RecursiveFind(Transform root, string name)
    {
        // Go through each children of root
        foreach (Transform child in root)
        {
            // If name is valid, return child
            if (child.name == name)
            {
                // The search is depth-first: each child is tested before its descendants, and root
                // itself is never tested.
                return child;
            }

            // Save result in child
            var result = RecursiveFind(child, name);

            // If result is valid, return it
            if (result != null)
            {
                return result;
            }
        }

        // Return null if all fails
        return null;
    }

    /// <summary>
    /// Find all children recursively, adding them as an element to an array if they instantiate the Component provided.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="root"></param>
    /// <param name="components"></param>
    public static void RecursiveGetComponents<T>(Transform root, ref T[] components) where T : Component
    {
        // Go through each children of root
        foreach (Transform child in root)
        {
            // Get component from child
            var tmpComponent = child.GetComponent<T>();

            // If child has valid component we save it in our results array after changing it's size
            if (tmpComponent)
            {
                // The array grows by one for every match. Matches are appended in depth-first
                // order and root itself is never included.
                var tmpArray = new T[components.Length + 1];
                components.CopyTo(tmpArray, 0);
                tmpArray[tmpArray.Length - 1] = tmpComponent;
                components = tmpArray;
            }

            // We recursively get all components in the transform of the child
            RecursiveGetComponents(child, ref components);
        }
    }

    /// <summary>
    /// Find the component of type T in one of the parents of this GO.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T FindInParents<T>(this GameObject go) where T : Component
    {
        // Verify GO is not null
        if (!go)
        {
            return null;
        }

        // Verify first parent in transform is valid and get the T component
        var comp = go.GetComponent<T>();

        // If parent component is invalid
        if (!comp)
        {
            // We go through parents until parent is not valid or we find T component
            for (Transform t = go.transform.parent; t != null && !comp; t = t.parent)
            {
                comp = t.gameObject.GetComponent<T>();
            }
        }

        return comp;
    }

    /// <summary>
    /// Set the layer on all children of a transform that match the new Layer.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newLayer"></param>
    /// <param name="exludeLayers"></param>
    public static void SetLayerRecursively(GameObject obj, int newLayer, List<int> excludeLayers = null)
    {
        // Verify GO is not null, else return
        if (obj == null)
        {
            return;
        }

        // Update obj layer if exludeLayers is invalid or it does not contain GO layer
        if (excludeLayers == null || !excludeLayers.Contains(obj.layer))
        {
            // The exclusion applies per object. Children of an excluded object are still visited
            // and changed.
            obj.layer = newLayer;
        }

        // Go through each transform of the obj's transform
        foreach (Transform child in obj.transform)
        {
            // GO to next iteration if transform not valid
            if (child == null)
            {
                continue;
            }

            // Update recursively the transform of the child so all his children gets affected by the layer change
            SetLayerRecursively(child.gameObject, newLayer, excludeLayers);
        }
    }

    /// <summary>
    /// Set the layer on all children of a transform that match the new Layer.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newLayer"></param>
    /// <param name="exludeLayer"></param>
    public static void SetLayerRecursively(GameObject obj, int newLayer, int excludeLayer)
    {
        // This wraps the single layer in a list to reuse the list overload.
        SetLayerRecursively(obj, newLayer, new List<int> { excludeLayer });
    }

    /// <summary>
    /// Delete all whitespace in a string.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string RemoveWhitespace(this string input)
    {
        return Regex.Replace(input, @"\s+", "");
    }

    /// <summary>
    /// Put the first char of string in upper case.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string UppercaseFirst(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            // Null and empty input both give an empty string.
            return string.Empty;
        }

        return char.ToUpper(input[0]) + input.Substring(1);
    }

    /// <summary>
    /// Delete the first occurrence of a string within a string.
    /// </summary>
    /// <param name="input"></param>
    /// <param name="toBeRemoved"></param>
    /// <returns></returns>
    public static string RemoveFirstOccurrence(this string input, string toBeRemoved)
    {
        var index = input.IndexOf(toBeRemoved);

        if (index >= 0)
        {
            // An empty toBeRemoved is found at 0, and removing 0 characters leaves input
            // unchanged.
            return input.Remove(index, toBeRemoved.Length);
        }

        return input;
    }

    /// <summary>
    /// Get all characters in a string that are in upper case or are punctuators.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string GetInitials(this string input)
    {
        var result = string.Empty;

        for (int i = 0; i < input.Length; i++)
        {
            // Example: "Hello World!" gives "HW!".
            if (char.IsUpper(input[i]) || char.IsPunctuation(input[i]))
            {
                result += input[i];
            }
        }

        return result;
    }

    // =========================================================================
    // COLORS
    // =========================================================================

    /// <summary>
    /// Convert a color value in its HSV alternative.
    /// </summary>
    /// <param name="H"></param>
    /// <param name="S"></param>
    /// <param name="V"></param>
    /// <returns></returns>
    public static Color HSVToRGB(float H, float S, float V)
    {
        if (S == 0.0f)
        {
            return new Color(V, V, V);
        }

        if (V == 0.0f)
        {
            return Color.black;
        }

        Color color = Color.black;

        // H is expected in 0..1. Times 6 it gives the sextant index and the fraction within it.
        float t = H * 6.0f;
        int sectorNumber = Mathf.FloorToInt(t);
        float fsectorNumber = t - sectorNumber;

        float m1 = V * (1.0f - S);
        float m2 = V * (1.0f - S * fsectorNumber);
        float m3 = V * (1.0f - S * (1.0f - fsectorNumber));

        switch (sectorNumber + 1)
        {
            case 0:
                {
                    color.r = V;
                    color.g = m1;
                    color.b = m2;
                    break;
                }
            case 1:
                {
                    color.r = V;
                    color.g = m3;
                    color.b = m1;
                    break;
                }
            case 2:
                {
                    color.r = m2;
                    color.g = V;
                    color.b = m1;
                    break;
                }
            case 3:
                {
                    color.r = m1;
                    color.g = V;
                    color.b = m3;
                    break;
                }
            case 4:
                {
                    color.r = m1;
                    color.g = m2;
                    color.b = V;
                    break;
                }
            case 5:
                {
                    color.r = m3;
                    color.g = m1;
                    color.b = V;
                    break;
                }
            case 6:
                {
                    color.r = V;
                    color.g = m1;
                    color.b = m2;
                    break;
                }
            case 7:
                {
                    color.r = V;
                    color.g = m3;
                    color.b = m1;
                    break;
                }
        }

        // Each channel is clamped so out-of-range inputs still yield a displayable color.
        color.r = Mathf.Clamp(color.r, 0.0f, 1.0f);
        color.g = Mathf.Clamp(color.g, 0.0f, 1.0f);
        color.b = Mathf.Clamp(color.b, 0.0f, 1.0f);

        return color;
    }

    /// <summary>
    /// Convert a color into its HSV values.
    /// </summary>
    /// <param name="rgbColor"></param>
    /// <param name="H"></param>
    /// <param name="S"></param>
    /// <param name="V"></param>
    public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
    {
        // This picks the dominant channel. Blue wins only when strictly larger than both others.
        // Ties otherwise fall to green when it exceeds red, and to red in every other case.
        if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r)
        {
            RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
        }
        else if (rgbColor.g > rgbColor.r)
        {
            RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
        }
        else
        {
            RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
        }
    }

    /// <summary>
    /// Convert specified color components into their HSV values.
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="dominantcolor"></param>
    /// <param name="colorone"></param>
    /// <param name="colortwo"></param>
    /// <param name="H"></param>
    /// <param name="S"></param>
    /// <param name="V"></param>
    private static void RGBToHSVHelper(float offset, float dominantcolor, float colorone, float colortwo, out float H, out float S, out float V)
    {
        // The dominant channel is the value. The offset 0, 2 or 4 selects the sextant of the hue
        // wheel before the division by 6 maps it to 0..1. Example: pure blue gives (4 + 0) / 6,
        // about 0.667.
        V = dominantcolor;
        if (V != 0f)
        {
            float min = 0f;
            if (colorone > colortwo)
            {
                min = colortwo;
            }
            else
            {
                min = colorone;
            }
            float delta = V - min;
            if (delta != 0f)
            {
                S = delta / V;
                H = offset + (colorone - colortwo) / delta;
            }
            else
            {
                S = 0f;
                H = offset + (colorone - colortwo);
            }
            H /= 6f;
            // A negative hue, which can occur in the red sextant, is wrapped into 0..1.
            if (H < 0f)
            {
                H += 1f;
            }
        }
        else
        {
            // Black has no defined hue or saturation, so both are reported as 0.
            S = 0f;
            H = 0f;
        }
    }

    /// <summary>
    /// Offset the RGB colors by the specified value.
    /// </summary>
    /// <param name="col"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public static Color OffsetValue(this Color col, float offset)
    {
        // This relies on Unity's own converters, not the ones above. Only the value channel is
        // shifted, so hue and saturation stay unchanged.
        Color.RGBToHSV(col, out float hue, out float sat, out float val);
        val += offset;
        return Color.HSVToRGB(hue, sat, val);
    }

    // =========================================================================
    // RANDOM
    // =========================================================================

    /// <summary>
    /// Generate a new random seed based on CurrentTICK.
    /// </summary>
    public static void NewRandomSeed()
    {
        // TickCount has millisecond resolution, so two calls within the same millisecond produce
        // the same seed.
        UnityEngine.Random.InitState(Environment.TickCount);
    }

    /// <summary>
    /// Random Range with a special case.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static float RandomIfNotEqual(float a, float b)
    {
        // If there's a chance the Random could come to modify the vector3 itself, it's better if it's separated
        if (a != b)
        {
            // The float overload of Random.Range includes both bounds and accepts a greater than
            // b.
            return Random.Range(a, b);
        }
        else
        {
            return a;
        }
    }

    /// <summary>
    /// Get a random element in array of T elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="output"></param>
    /// <returns></returns>
    public static bool RandomElement<T>(this T[] array, ref T output)
    {
        // Verify array is valid
        if (array == null || array.Length == 0)
        {
            TPDebug.LogError("RandomElement() => Can't work with a null or empty array! Aborting...");
            // The array is empty or null, so output is reset and false tells the caller not to use
            // it.
            output = (T)GetDefault<T>(output);
            return false;
        }

        // The int overload of Random.Range excludes the upper bound, so the index is always valid.
        output = array[Random.Range(0, array.Length)];
        return true;
    }

    /// <summary>
    /// Get a random element in array of T elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <returns></returns>
    public static T RandomElement<T>(this T[] array)
    {
        // Verify array is valid
        if (array == null || array.Length == 0)
        {
            TPDebug.LogError("RandomElement() => Can't work with a null or empty array! Aborting...");
            return default(T);
        }

        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Get a random element in a list of T elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool RandomElement<T>(this List<T> list, ref T output)
    {
        // Verify array is valid
        if (list == null || list.Count == 0)
        {
            TPDebug.LogError("RandomElement() => Can't work with a null or empty list! Aborting...");
            output = (T)GetDefault<T>(output);
            return false;
        }

        output = list[Random.Range(0, list.Count)];
        return true;
    }

    /// <summary>
    /// Get a random element in a list of T elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <returns></returns>
    public static T RandomElement<T>(this List<T> list)
    {
        // Verify array is valid
        if (list == null || list.Count == 0)
        {
            TPDebug.LogError("RandomElement() => Can't work with a null or empty list! Aborting...");
            return default(T);
        }

        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Returns a random float between a Vector2 x and y.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public static float RandomFloatInRange(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    /// <summary>
    /// Returns a random int between a Vector2 x and y (excluding y).
    /// </summary>
    /// <param name="range"></param>
    /// <param name="excludeY"></param>
    /// <returns></returns>
    public static int RandomIntInRange(this Vector2 range, bool excludeY = false)
    {
        if (excludeY)
        {
            // The casts truncate toward zero. Example: (1.7, 4.9) becomes 1..4, with 4 excluded
            // here.
            return Random.Range((int)range.x, (int)range.y);
        }

        // The + 1 makes y reachable. Example: (1.7, 4.9) picks from 1, 2, 3 or 4.
        return Random.Range((int)range.x, (int)range.y + 1);
    }

    /// <summary>
    /// Returns a random int between a Vector2Int x and y (excluding y).
    /// </summary>
    /// <param name="range"></param>
    /// <param name="excludeY"></param>
    /// <returns></returns>
    public static int RandomIntInRange(this Vector2Int range, bool excludeY = false)
    {
        if (excludeY)
        {
            return Random.Range(range.x, range.y);
        }

        return Random.Range(range.x, range.y + 1);
    }

    /// <summary>
    /// Return randomly true or false.
    /// </summary>
    /// <returns></returns>
    public static bool RandomBool()
    {
        // Exactly 0.5 counts as false.
        return Random.value > 0.5f;
    }

    // =========================================================================
    // RECTTRANSFORM
    // =========================================================================

    /// <summary>
    /// Clamp the localPosition of the RectTransform inside the bounds of another RectTransform.
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="otherRectTransform"></param>
    public static void ClampTo(this RectTransform rectTransform, RectTransform otherRectTransform)
    {
        var bounds = rectTransform.localPosition;
        // These are the allowed local positions: how far this rect's edges may move before leaving
        // the other rect. Example: another rect spanning -100..100 and this rect spanning -10..10
        // allow positions -90..90. Positions and rects are treated as sharing one coordinate
        // space.
        var min = otherRectTransform.rect.min - rectTransform.rect.min;
        var max = otherRectTransform.rect.max - rectTransform.rect.max;
        bounds.x = Mathf.Clamp(rectTransform.localPosition.x, min.x, max.x);
        bounds.y = Mathf.Clamp(rectTransform.localPosition.y, min.y, max.y);
        rectTransform.localPosition = bounds;
    }

    /// <summary>
    /// Clamp the localPosition of the RectTransform inside the bounds of its parent.
    /// </summary>
    /// <param name="rectTransform"></param>
    public static void ClampToParent(this RectTransform rectTransform)
    {
        if (!rectTransform.parent)
        {
            Debug.LogError("The RectTransform has no parent!");
            return;
        }

        // This is the only way to reach the parent's RectTransform, since Transform.parent is
        // typed as Transform.
        var parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        if (!parentRectTransform)
        {
            Debug.LogError("The parent of the RectTransform has no RectTransform!");
            return;
        }

        ClampTo(rectTransform, parentRectTransform);
    }

    /// <summary>
    /// Change the pivot point of a RectTransform without changing its positioning.
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="newPivot"></param>
    public static void ChangePivot(this RectTransform rectTransform, Vector2 newPivot)
    {
        var pivotOffset = newPivot - rectTransform.pivot;
        
        rectTransform.pivot = newPivot;
        // The anchored position is moved by the pivot shift in scaled size, so the rect keeps its
        // place. Example: width 100, scale 1, pivot x from 0.5 to 0 gives an offset of -0.5,
        // moving x by -50.
        rectTransform.anchoredPosition += rectTransform.sizeDelta * (Vector2)rectTransform.localScale * pivotOffset;
    }

    // =========================================================================
    // MATH
    // =========================================================================

    /// <summary>
    /// Round up a vector.
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector3 Round(this Vector3 vector)
    {
        vector =
            new Vector3(Mathf.Round(vector.x), Mathf.Round(vector.y), Mathf.Round(vector.z));

        return vector;
    }

    /// <summary>
    /// Adds a float to each element of the vector and return its value.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static Vector3 Add(this Vector3 vector, float value)
    {
        vector.x += value;
        vector.y += value;
        vector.z += value;

        return vector;
    }

    /// <summary>
    /// Verify that the X component of a Vector2 is lower than its Y component. If it's not, X and Y are swapped.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public static Vector2 EnsureVectorIsMinMax(this Vector2 range)
    {
        if (range.x > range.y)
        {
            // Example: (5, 2) becomes (2, 5).
            range = new Vector2(range.y, range.x);
        }

        return range;
    }

    /// <summary>
    /// Verify that the X and Y components of a Vector2 is higher than 0 and that its X component is lower than its Y component. If X component is lower than 0, it will be its inverse. If X and Y component are not in order, they are swapped.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public static Vector2 EnsureVectorIsPositiveAndMinMax(this Vector2 range)
    {
        if (range.x < 0.0f)
        {
            // Signs are dropped before ordering. Example: (-5, 2) becomes (5, 2), then (2, 5).
            range.x = Mathf.Abs(range.x);
        }

        if (range.y < 0.0f)
        {
            range.y = Mathf.Abs(range.y);
        }

        return range.EnsureVectorIsMinMax();
    }

    /// <summary>
    /// Get a collection of positions that are properly around the horizontal axis (around the Y axis) at (distFromPos) of (center), with a fixed step size.
    /// </summary>
    /// <param name="center"></param>
    /// <param name="startAngle"></param>
    /// <param name="totalAngle"></param>
    /// <param name="distFromPos"></param>
    /// <returns></returns>
    public static Vector3[] GetHorizontalCircleAroundPositionFixedSteps(Vector3 center, float startAngle = 0.0f, float totalAngle = 360.0f, float distFromPos = 1.0f)
    {
        // The int cast truncates, so 360 gives 16 steps of 22.5 degrees, and 100 gives 4 steps of
        // 25 degrees each. Abs keeps the count positive for negative arcs.
        var nbSteps = Mathf.Abs((int)(totalAngle / 22.5f)); // STEPS FOR 360 DEGREES => Steps / 360 = 22.5

        //Verify the amount of steps chosen is higher than 0 to prevent division by 0
        if (nbSteps < 1)
        {
            // This branch is taken for arcs under 22.5 degrees. The arc is widened by a full turn
            // in its own direction and split into 17 steps. Example: 10 degrees becomes 370 over
            // 17 steps. An arc of exactly 0 is not greater than 0, so it becomes -360.
            nbSteps = 17;
            totalAngle += totalAngle > 0 ? 360 : -360;
        }

        return GetHorizontalCircleAroundPositionSteps(center, nbSteps, startAngle, totalAngle, distFromPos);
    }

    // =========================================================================
    // MISC.
    // =========================================================================

    /// <summary>
    /// Get a string of all date values without the '/'.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="full"></param>
    /// <returns></returns>
    public static string GetTimestamp(this DateTime value, bool full = true)
    {
        if (!full)
        {
            return value.ToString("yyyyMMdd");
        }

        // The fields run from largest to smallest, so these strings sort chronologically. The full
        // form has 18 digits.
        return value.ToString("yyyyMMddHHmmssffff");
    }

    /// <summary>
    /// Multiplies and divides a value by the height of the screen and a reference DPI. Shouldn't be used with systems that depends on the size on the whole screen (such as 9:16 games).
    /// </summary>
    /// <param name="val"></param>
    /// <param name="referenceDpi"></param>
    /// <returns></returns>
    public static float ScaleToDPI(float val, float referenceDpi = 443.0f)
    {
        // Example: a value of 100 on a 221 dpi screen gives about 49.9. Screen.dpi is 0 when the
        // device does not report it, and then the result is 0.
        return val * Screen.dpi / referenceDpi;
    }

    /// <summary>
    /// Add the component of type T to GO if it was not already added.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T AddComponentIfMissing<T>(this GameObject go) where T : Component
    {
        var comp = go.GetComponent<T>();
        if (!comp)
        {
            // AddComponent runs only when no existing component is found, so an object never gets
            // a second one.
            comp = go.AddComponent<T>();
        }

        return comp;
    }

    /// <summary>
    /// Destroy all children of the object with a transform attached.
    /// </summary>
    /// <param name="transform"></param>
    public static void DestroyChildren(this Transform transform)
    {
        // The loop runs backwards by index. Destroy only takes effect at the end of the frame, so
        // childCount does not shrink during the loop.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }

        // Detaching makes childCount 0 right away. Code running later in the same frame then no
        // longer sees the children that are pending destruction.
        transform.DetachChildren();
    }

    /// <summary>
    /// Remove the first "(Clone)" from the object's name.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <returns></returns>
    public static GameObject RemoveCloneStringFromName(this GameObject gameObject)
    {
        if (!gameObject)
        {
            return null;
        }

        // Instantiate appends "(Clone)" to copies. Only the first occurrence is removed, so nested
        // clones keep the rest.
        gameObject.name = gameObject.name.RemoveFirstOccurrence("(Clone)");
        return gameObject;
    }

    /// <summary>
    /// Get the Collider that is the closest to a target position.
    /// </summary>
    /// <param name="searchRoot"></param>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public static Collider GetClosestCollider(GameObject searchRoot, Vector3 targetPos)
    {
        // Verify searchRoot is not null
        if (!searchRoot)
        {
            TPDebug.LogError("GetClosestCollider() => searchRoot is null! Aborting...");
            return null;
        }

        // Get all colliders of searchRoot
        Collider[] colliders = searchRoot.GetComponentsInChildren<Collider>();

        // If no colliders found
        if (colliders == null || colliders.Length == 0)
        {
            TPDebug.LogError("GetClosestCollider() => no colliders found! Aborting...");
            return null;
        }

        // Save first collider of array
        Collider closestColl = colliders[0];
        // Get distance to collider bounds
        float closestCollDist = Vector3.Distance(closestColl.ClosestPointOnBounds(targetPos), targetPos);

        // Go through each collider
        foreach (Collider collider in colliders)
        {
            // Get collider bounds's distance to target position
            float dist = Vector3.Distance(collider.ClosestPointOnBounds(targetPos), targetPos);

            // If current collider's bounds is closer
            if (dist < closestCollDist)
            {
                // The current Collider is now the closest to our target position
                closestColl = collider;
                closestCollDist = dist;
            }
        }

        return closestColl;
    }

    /// <summary>
    /// Get the Collider2D that is the closest to a target position.
    /// </summary>
    /// <param name="searchRoot"></param>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public static Collider2D GetClosestCollider2D(GameObject searchRoot, Vector3 targetPos, bool ignoreTriggers = false)
    {
        // Verify searchRoot is not null
        if (!searchRoot)
        {
            TPDebug.LogError("GetClosestCollider2D() => searchRoot is null! Aborting...");
            return null;
        }

        // Get all colliders 2D of searchRoot
        var colliders = searchRoot.GetComponentsInChildren<Collider2D>();

        // If no colliders found
        if (colliders == null || colliders.Length == 0)
        {
            TPDebug.LogError("GetClosestCollider2D() => no colliders found! Aborting...");
            return null;
        }

        if (ignoreTriggers)
        {
            // Triggers are filtered out before picking the first candidate, so the starting value
            // is always a solid collider.
            colliders = Array.FindAll(colliders, coll => !coll.isTrigger);

            if (colliders == null || colliders.Length == 0)
            {
                TPDebug.LogError("GetClosestCollider2D() => no colliders found after removing triggers! Aborting...");
                return null;
            }
        }

        // Save first collider of array
        Collider2D closestColl = colliders[0];
        // Get distance to collider bounds
        float closestCollDist = Vector2.Distance(closestColl.bounds.ClosestPoint(targetPos), targetPos);

        // Go through each collider
        foreach (var collider in colliders)
        {
            // Get collider bounds's distance to target position
            float dist = Vector2.Distance(collider.bounds.ClosestPoint(targetPos), targetPos);

            // If current collider's bounds is closer
            if (dist < closestCollDist)
            {
                // The current Collider is now the closest to our target position
                closestColl = collider;
                closestCollDist = dist;
            }
        }

        return closestColl;
    }

    // =========================================================================
    // GENERICS
    // =========================================================================

    /// <summary>
    /// Swap between two items of a collection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="indexA"></param>
    /// <param name="indexB"></param>
    /// <returns></returns>
    public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB)
    {
        T tmp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = tmp;
        return list;
    }

    /// <summary>
    /// Shuffle a collection in random order.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // This is a Fisher-Yates shuffle. Each position n takes a random element from 0..n
            // inclusive, because Range excludes n + 1.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Create a string of what's in a collection using a comma as the separator.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="printMethod"></param>
    /// <returns></returns>
    public static string PrintableCSV<T>(this IList<T> list, Func<T, string> printMethod)
    {
        var sb = new StringBuilder();

        foreach (var t in list)
        {
            // Values are not escaped, so text containing commas will split wrongly when the output
            // is read back.
            sb.Append(printMethod(t) + ",");
        }
        var csv = sb.ToString();

        if (string.IsNullOrEmpty(csv))
        {
            return string.Empty;
        }

        // This removes the trailing comma. Example: items a and b give "a,b".
        return csv.Substring(0, csv.Length - 1);
    }

    /// <summary>
    /// Find the first occurence of a searched term within a 2D array of objects.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="searchTerm"></param>
    /// <returns></returns>
    public static object Find(this object[,] target, object searchTerm)
    {
        // Get boundaries of the 2D array
        int rowMin = target.GetLowerBound(0);
        int rowMax = target.GetUpperBound(0);
        int colMin = target.GetLowerBound(1);
        int colMax = target.GetUpperBound(1);

        // Search for searched term within the array
        for (int row = rowMin; row <= rowMax; ++row)
        {
            for (int col = colMin; col <= colMax; ++col)
            {
                // If searched term is found, return it
                if (Equals(target[row, col], searchTerm))
                {
                    return target[row, col];
                }
            }
        }

        // Return null if nothing was found
        return null;
    }

    /// <summary>
    /// Act on each element inside of a dictionary.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="dict"></param>
    /// <param name="action"></param>
    public static void ForEach<TKey, TValue>(this IDictionary<TKey, TValue> dict, Action<TKey, TValue> action)
    {
        foreach (KeyValuePair<TKey, TValue> entry in dict)
        {
            // Changing dict inside action invalidates this enumeration.
            action(entry.Key, entry.Value);
        }
    }

    /// <summary>
    /// Print the lowercase name of a type.
    /// eg: "System.Int32" to "int32"
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static string TypeName<T>()
    {
        // This keeps the text after the last dot. Example: System.Int32 gives int32. Nested types
        // use '+', so the outer type name stays attached.
        var terms = typeof(T).ToString().ToLowerInvariant().Split('.');
        return terms[terms.Length - 1];
    }

    /// <summary>
    /// Print the exact name of a type.
    /// eg: "System.Int32" to "Int32"
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static string TypeNameExact<T>()
    {
        var terms = typeof(T).ToString().Split('.');
        return terms[terms.Length - 1];
    }

    /// <summary>
    /// Get the default value of a type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static object GetDefault(this Type type)
    {
        if (type.IsValueType)
        {
            // For value types, Activator gives the zeroed instance, the same as default.
            return Activator.CreateInstance(type);
        }

        return null;
    }

    /// <summary>
    /// Get the default value of a type of a variable.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="var"></param>
    /// <returns></returns>
    public static object GetDefault<T>(this T var)
    {
        // The runtime type of the value is used, or T when the value is null.
        var type = var == null ? typeof(T) : var.GetType();
        if (type.IsValueType)
        {
            return Activator.CreateInstance(type);
        }

        return null;
    }

    /// <summary>
    /// The available comparison values for generic value T.
    /// </summary>
    public enum E_GenericComparison
    {
        /// <summary>
        /// Error is -1 so the operators start at 0 and their order matches the switch cases.
        /// </summary>
        Error   = -1,   // ERROR

        Less    = 0,    // <
        LessEqual,      // <=
        Equal,          // ==
        MoreEqual,      // >=
        More,           // >
        NotEqual,       // !=
    }

    /// <summary>
    /// Get the E_GenericComparison enum value as a string.
    /// </summary>
    /// <param name="comparison"></param>
    /// <returns></returns>
    public static string ToText(this E_GenericComparison comparison)
    {
        switch (comparison)
        {
            case E_GenericComparison.Error:         return "#ERROR";

            case E_GenericComparison.Less:          return "<";
            case E_GenericComparison.LessEqual:     return "<=";
            case E_GenericComparison.Equal:         return "==";
            case E_GenericComparison.MoreEqual:     return ">=";
            case E_GenericComparison.More:          return ">";
            case E_GenericComparison.NotEqual:      return "!=";

            // This catches values cast from ints outside the declared members.
            default:                                return "#UNKNWN";
        }
    }

    /// <summary>
    /// Comparing a value with another using the specified comparison as a function (based on C++ templates).
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <param name="comparer"></param>
    /// <returns></returns>
    public static bool GenericComparison<T>(this T value1, T value2, E_GenericComparison comparer) where T : IComparable
    {
        switch (comparer)
        {
            // Unknown comparisons fall through to Error and always give false.
            default:
            case E_GenericComparison.Error:         return false;

            case E_GenericComparison.Less:          return value1.CompareTo(value2) < 0;
            case E_GenericComparison.LessEqual:     return value1.CompareTo(value2) <= 0;
            case E_GenericComparison.Equal:         return value1.CompareTo(value2) == 0;
            case E_GenericComparison.MoreEqual:     return value1.CompareTo(value2) >= 0;
            case E_GenericComparison.More:          return value1.CompareTo(value2) > 0;
            case E_GenericComparison.NotEqual:      return value1.CompareTo(value2) != 0;
        }
    }

    /// <summary>
    /// Get the highest value in an enum.
    /// </summary>
    /// <typeparam name="EnumType"></typeparam>
    /// <returns></returns>
    public static EnumType HighestValueInEnum<EnumType>() where EnumType : IComparable
    {
        // Get all values from enum
        EnumType[] values = (EnumType[])Enum.GetValues(typeof(EnumType));

        // Save first element of values array in the value resulting of our work
        EnumType highest = values[0];

        // Go through all values in the array
        for (int i = 0; i < values.Length; i++)
        {
            // If the current value is higher than the highest, overwrite it
            if( (values[i]).CompareTo(highest) > 0)
            { 
                highest = values[i]; 
            }
        }

        return highest;
    }

    /// <summary>
    /// Get the index that an enum value is associated to.
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static int EnumAsIndex(IComparable val)
    {
        // This returns the underlying numeric value, which equals a position only for enums
        // numbered 0, 1, 2 and so on.
        return Convert.ToInt32(val);
    }

    /// <summary>
    /// Get the highest enum value as an index.
    /// </summary>
    /// <typeparam name="EnumType"></typeparam>
    /// <returns></returns>
    public static int HighestValueInEnumAsIndex<EnumType>() where EnumType : IComparable
    {
        return EnumAsIndex(HighestValueInEnum<EnumType>());
    }

    // =========================================================================
    // === MISC. ===============================================================
    // =========================================================================

    /// <summary>
    /// Crossfade an animation in the Animation component provided as input with the id (id) if it's not currently played and (fadeLenght) is valid.
    /// </summary>
    public static void CrossFadeAnim(Animation animComponent, string id, float fadeLength = -1.0f)
    {
        // If the animation is not already played
        if (!animComponent.IsPlaying(id))
        {
            // If fade length is valid
            if (fadeLength != -1.0f)
            {
                // Crossfade animation with specified fadeLength
                animComponent.CrossFade(id, fadeLength);
            }
            else
            {
                // Crossfade animation with fade lenght set in the Animation component
                animComponent.CrossFade(id);
            }
        }
    }

    /// <summary>
    /// Create a new texture with the specified dimensions and filled with a specified color in full.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="defaultColor"></param>
    /// <param name="applyChanges"></param>
    /// <returns></returns>
    public static Texture2D CreateTexture(int width, int height, Color defaultColor, TextureFormat format, bool enableMipmaps = true, bool applyChanges = true)
    {
        // If width or height is invalid, return null
        if (width <= 0 || height <= 0)
        {
            TPDebug.LogError("Can't create texture with negative size...");
            return null;
        }

        // Create texture
        Texture2D texture = new Texture2D(width, height, format, enableMipmaps);

        // Create colors array with textures width * height as the size
        Color[] colors = new Color[texture.width * texture.height];

        // Set all colors to the defaultColor provided
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = defaultColor;
        }

        // Apply colors to texture, resulting in a fully filled texture with the defaultColor
        texture.SetPixels(colors);

        // If we need to apply changes to texture, call Apply() function
        if (applyChanges)
        {
            texture.Apply();
        }      

        // Return the texture
        return texture;
    }

    /// <summary>
    /// Create a new texture with the specified dimensions and filled with a specified color in full.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="defaultColor"></param>
    /// <param name="applyChanges"></param>
    /// <returns></returns>
    public static Texture2D CreateTexture(int width, int height, Color defaultColor, bool applyChanges = true)
    {
        // A named argument is needed because enableMipmaps sits between format and applyChanges.
        return CreateTexture(width, height, defaultColor, TextureFormat.ARGB32, applyChanges: applyChanges);
    }

    /// <summary>
    /// Create a new texture with the specified dimensions and filled with black pixels in full.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="applyChanges"></param>
    /// <returns></returns>
    public static Texture2D CreateTexture(int width, int height, bool applyChanges = true)
    {
        return CreateTexture(width, height, Color.black, applyChanges);
    }

    /// <summary>
    /// Get a sprite's official pivot.
    /// </summary>
    /// <param name="sprite"></param>
    /// <returns></returns>
    public static Vector2 GetSpritePivot(Sprite sprite)
    {
        // This converts the bounds center to a normalized pivot. A sprite centered on its origin
        // gives 0.5 on both axes. Zero-size bounds make the divisor zero.
        return new Vector2(
            (-sprite.bounds.center.x) / sprite.bounds.extents.x * 0.5f + 0.5f,
            (-sprite.bounds.center.y) / sprite.bounds.extents.y * 0.5f + 0.5f
        );
    }

    /// <summary>
    /// Offset the sortingOrder value in every children Renderer of a target.
    /// </summary>
    /// <param name="root"></param>
    /// <param name="offset"></param>
    public static void OffsetAllChildrenRenderersSortingOrder(this GameObject root, int offset)
    {
        // The true argument includes inactive children.
        var renderers = root.GetComponentsInChildren<Renderer>(true);

        if (renderers == null)
        {
            return;
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            if (!renderers[i])
            {
                continue;
            }

            // The offset is added to each current value, so repeated calls accumulate.
            renderers[i].sortingOrder += offset;
        }
    }

    /// <summary>
    /// Returns true if return or numpad enter was pressed.
    /// </summary>
    /// <returns></returns>
    public static bool AnyEnterKeyPressed()
    {
        return (Input.GetKeyDown(KeyCode.Return) ||
                Input.GetKeyDown(KeyCode.KeypadEnter));
    }

    /// <summary>
    /// Returns true if the up key has been pressed. The 'z' key will be registered if the app language is french.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedUpKeyDown(bool useLocalization = true)
    {
        // On a French AZERTY keyboard Z sits where W is on QWERTY. The system language is used to
        // choose between them.
        return (Input.GetKeyDown(KeyCode.UpArrow) ||
                (useLocalization && ((Application.systemLanguage == SystemLanguage.French && Input.GetKeyDown(KeyCode.Z)) ||
                                     (Application.systemLanguage != SystemLanguage.French && Input.GetKeyDown(KeyCode.W)))));
    }

    /// <summary>
    /// Returns true if the down key has been pressed. The 's' key will be registered as well.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedDownKeyDown(bool useLocalization = true)
    {
        // S is in the same place on both layouts, so no language check is needed.
        return (Input.GetKeyDown(KeyCode.DownArrow) ||
                (useLocalization && Input.GetKeyDown(KeyCode.S)));
    }

    /// <summary>
    /// Returns true if the left key has been pressed. The 'a' key will be registered if the app language is NOT french. 'Q' otherwise.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedLeftKeyPressed(bool useLocalization = true)
    {
        // Q on AZERTY replaces A on QWERTY. GetKey reports the key held, unlike the KeyDown checks
        // for up and down.
        return (Input.GetKey(KeyCode.LeftArrow) ||
                (useLocalization && ((Application.systemLanguage == SystemLanguage.French && Input.GetKey(KeyCode.Q)) ||
                                     (Application.systemLanguage != SystemLanguage.French && Input.GetKey(KeyCode.A)))));
    }

    /// <summary>
    /// Returns true if the right key has been pressed. The 'd' key will be registered as well.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedRightKeyPressed(bool useLocalization = true)
    {
        // D is in the same place on both layouts.
        return (Input.GetKey(KeyCode.RightArrow) ||
                (useLocalization && Input.GetKey(KeyCode.D)));
    }

    /// <summary>
    /// Returns true if the left key has been released. The 'a' key will be registered if the app language is NOT french. 'Q' otherwise.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedLeftKeyUp(bool useLocalization = true)
    {
        // This uses the same layout rule as the left held check, but reports the release frame.
        return (Input.GetKeyUp(KeyCode.LeftArrow) ||
                (useLocalization && ((Application.systemLanguage == SystemLanguage.French && Input.GetKeyUp(KeyCode.Q)) ||
                                     (Application.systemLanguage != SystemLanguage.French && Input.GetKeyUp(KeyCode.A)))));
    }

    /// <summary>
    /// Returns true if the right key has been released. The 'd' key will be registered as well.
    /// </summary>
    /// <param name="useLocalization"></param>
    /// <returns></returns>
    public static bool IsLocalizedRightKeyUp(bool useLocalization = true)
    {
        return (Input.GetKeyUp(KeyCode.RightArrow) ||
                (useLocalization && Input.GetKeyUp(KeyCode.D)));
    }

    /// <summary>
    /// Execute an action once (delay) has completed.
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    static public IEnumerator DelayAction(IEnumerator delay, Action action)
    {
        // Yielding an IEnumerator inside a coroutine waits until it finishes. This only works when
        // the method is run with StartCoroutine.
        yield return delay;
        // The action runs once, after delay completes.
        action();
    }    

    // =========================================================================
    // === WEBGL ===============================================================
    // =========================================================================

    /// <summary>
    /// Open a URL address.
    /// </summary>
    /// <param name="url"></param>
    public static void OpenUrlInNewTabIfWeb(string url)
    {
        // This only calls Application.OpenURL, so it follows Unity's behaviour on each platform.
        Application.OpenURL(url);
    }
}
