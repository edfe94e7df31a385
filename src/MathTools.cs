/*
 * Evaluates a point on a Bezier curve with any number of control points by interpolating
 * neighbouring points pass after pass until one remains, working on a copy of the array.
 */
using System;
using UnityEngine;
/// <summary>
/// 数学工具类
/// </summary>
public static class MathTools
{

    #region 贝塞尔曲线
    public static Vector3 BezierValue(float t, Vector3[] points)
    {
        // An empty array throws, while a single point skips both loops and is returned unchanged.
        if (points.Length < 1)
        {
            throw new ArgumentOutOfRangeException();
        }
        //声明n阶贝塞尔
        int n = points.Length;
        //存储是临时value
        Vector3[] point_lerps = (Vector3[])points.Clone();
        //贝塞尔递归只需计算n-1阶
        for (int i = 1; i < n; i++)
        {
            //每一阶需要(n-i次运算)
            for (int j = 0; j < n - i; j++)
            {
                // Overwriting point_lerps[j] in place works because each pass reads j+1 before
                // that slot is rewritten; with t=0.5 and x values 0, 2, 4, the first pass gives 1,
                // 3 and the second gives 2.
                if (i == 1)
                {
                    //1阶先用points计算线性插值
                    point_lerps[j].x = points[j].x * (1 - t) + points[j + 1].x * t;
                    point_lerps[j].y = points[j].y * (1 - t) + points[j + 1].y * t;
                    point_lerps[j].z = points[j].z * (1 - t) + points[j + 1].z * t;
                }
                else//其余每一阶都是根据上次结果(被存储在point_lerps)中插值运算。
                {
                    point_lerps[j].x = point_lerps[j].x * (1 - t) + point_lerps[j + 1].x * t;
                    point_lerps[j].y = point_lerps[j].y * (1 - t) + point_lerps[j + 1].y * t;
                    point_lerps[j].z = point_lerps[j].z * (1 - t) + point_lerps[j + 1].z * t;
                }
            }//end 每一阶进行运算。
        }//end 所有运算结束
        return point_lerps[0];
    }
    #endregion
}
