/*
 * Offsets on the XZ plane, with y always 0: a point on a random square frame, in a ring, or on a
 * circle.
 */
using UnityEngine;

//在 XZ 平面上取随机点（y = 0），结果加到中心点上使用
public static class MyRandom
{
    //两个正方形之间的随机点：到中心的 x、z 距离中较大的那个在 minHalfSize ~ maxHalfSize 之间
    //两者相等时点落在正方形的边上
    public static Vector3 BetweenTwoCubesRandomPoint2D(float minHalfSize, float maxHalfSize)
    {
        //按面积均匀：边长越大的正方形框周长越长
        float halfSize = Mathf.Sqrt(Random.Range(minHalfSize * minHalfSize, maxHalfSize * maxHalfSize));
        //在这个正方形的四条边上均匀取一点
        float t = Random.Range(-halfSize, halfSize);
        // Each edge is chosen with equal chance and has length 2*halfSize, so points are even
        // along the perimeter.
        switch (Random.Range(0, 4))
        {
            case 0:
                return new Vector3(t, 0, halfSize);
            case 1:
                return new Vector3(t, 0, -halfSize);
            case 2:
                return new Vector3(halfSize, 0, t);
            default:
                return new Vector3(-halfSize, 0, t);
        }
    }

    //两个圆之间（圆环）的随机点：到中心的距离在 minRadius ~ maxRadius 之间
    public static Vector3 BetweenTwoSpheresRandomPoint2D(float minRadius, float maxRadius)
    {
        //按面积均匀
        float radius = Mathf.Sqrt(Random.Range(minRadius * minRadius, maxRadius * maxRadius));
        // For radius 1 to 3, the squared radius is uniform in 1 to 9, so half the points lie
        // beyond the square root of 5, about 2.24.
        return RandomDirection2D() * radius;
    }

    //圆周上的随机点：到中心的距离正好是 radius
    public static Vector3 SpheresSideRandomPoint2D(float radius)
    {
        return RandomDirection2D() * radius;
    }

    private static Vector3 RandomDirection2D()
    {
        float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
        // The angle in radians turns into a unit vector on the XZ plane.
        return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }
}
