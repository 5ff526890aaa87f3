using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The world map: the course NewGlobalMap plots over the navigation mesh that MapLoader builds from Map_0.bytes.
public class MapTests
{
    [Fact]
    public void CourseAcrossAnIslandGoesAroundItsCells()
    {
        Program.Start(new Options { DataFolder = Directory.CreateTempSubdirectory().FullName, User = "Tester", Seed = 1 });
        MapLoader.singletone.LOAD_MAP(0);
        // Map_0_ColisStrt: the island fills cells x 20-27, y 40-47; the course runs from its west side to its east side.
        Assert.Equal(1, NewGlobalMap.grid[23, 44]);

        List<Vector3> course = NewGlobalMap.singletone.FindPath(15, 44, 33, 44);

        Assert.NotEmpty(course);
        Vector3 previous = course[0];
        foreach (Vector3 point in course)
        {
            int x = NewGlobalMap.RealWrldToGridX(point.x), y = NewGlobalMap.RealWrldToGridY(point.z);
            Assert.NotEqual(1, NewGlobalMap.grid[x, y]);
            // points under two cells apart: no stretch of the course can hop over the 8-cell island unseen
            Assert.True(Mathf.Abs(point.x - previous.x) < 0.064f && Mathf.Abs(point.z - previous.z) < 0.062f);
            previous = point;
        }
        Vector3 end = course[course.Count - 1];
        Assert.Equal((33, 44), (NewGlobalMap.RealWrldToGridX(end.x), NewGlobalMap.RealWrldToGridY(end.z)));
    }
}
