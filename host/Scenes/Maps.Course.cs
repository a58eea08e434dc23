using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The places to take cover, climb and vault, each faced from the south (+z):
    /// - cover (the wall layer): a low wall, a post too narrow to take cover at, and a wall with a
    ///   barrel (a prop, the cover's block layer) in front of it;
    /// - climbing: a wall with two ledges side by side, one round its east corner and a top ledge
    ///   above the west one; a wall with an air ledge, grabbed only from a jump. The ledges are on
    ///   their own layer (Prefabs.LedgeLayer; the climb's mask takes the walls too), and their
    ///   neighbours and corners are found as the editor's FindLedge and FindConers buttons found them;
    /// - vaulting (the wall layer): a low, a medium and a high obstacle, thin enough to land past,
    ///   and a platform deep enough to climb onto.
    /// </summary>
    static partial void MapCourse()
    {
        Transform course = Build.Obj("Course").transform;

        Block(course, "Low Cover", Prefabs.WallLayer, new Vector3(-30, 0.55f, 4), new Vector3(4, 1.1f, 0.5f), "Concrete");
        Block(course, "Narrow Post", Prefabs.WallLayer, new Vector3(-24, 1.25f, 4), new Vector3(0.3f, 2.5f, 0.3f), "Concrete");
        Block(course, "Blocked Cover", Prefabs.WallLayer, new Vector3(-18, 0.55f, 4), new Vector3(3, 1.1f, 0.5f), "Concrete");
        Block(course, "Barrel", Prefabs.PropLayer, new Vector3(-18, 0.5f, 2.8f), new Vector3(0.6f, 1, 0.6f), "Metal");

        Block(course, "Climb Wall", Prefabs.WallLayer, new Vector3(-33, 1.9f, 17), new Vector3(6, 3.8f, 2), "Concrete");
        List<LedgeObject> ledges = new List<LedgeObject>
        {
            Ledge(course, "Ledge West", new Vector3(-33.7f, 2.3f, 16), 0, 2),
            Ledge(course, "Ledge East", new Vector3(-31, 2.3f, 16), 0, 2),
            Ledge(course, "Ledge Corner", new Vector3(-30, 2.3f, 17.1f), -90, 1.8f),
            Ledge(course, "Ledge Top", new Vector3(-33.7f, 3.8f, 16), 0, 2, l => l.isTopLedge = true),
        };
        Block(course, "Air Wall", Prefabs.WallLayer, new Vector3(-24, 1.6f, 16.5f), new Vector3(4, 3.2f, 1), "Concrete");
        ledges.Add(Ledge(course, "Air Ledge", new Vector3(-24, 2.6f, 16), 0, 3, l => l.ledgeType = LedgeObject.LedgeType.AirLedge));
        foreach (LedgeObject ledge in ledges)
        {
            ledge.FindLedge();
            ledge.FindConers();
        }

        Block(course, "Low Obstacle", Prefabs.WallLayer, new Vector3(-6, 0.3f, 22), new Vector3(2, 0.6f, 0.4f), "Concrete");
        Block(course, "Medium Obstacle", Prefabs.WallLayer, new Vector3(-2, 0.75f, 22), new Vector3(2, 1.5f, 0.4f), "Concrete");
        Block(course, "High Obstacle", Prefabs.WallLayer, new Vector3(2, 1, 22), new Vector3(2, 2, 0.4f), "Concrete");
        Block(course, "Platform", Prefabs.WallLayer, new Vector3(6, 0.5f, 23), new Vector3(2, 1, 2), "Concrete");
    }

    /// <summary>
    /// A ledge on a wall's face: its forward goes into the wall, its length is its x scale (the
    /// code keeps the body within its local -0.5..0.5) and its collider is a thin bar along the
    /// edge, standing a little out of the face.
    /// </summary>
    static LedgeObject Ledge(Transform parent, string name, Vector3 position, float yaw, float length, System.Action<LedgeObject> set = null)
    {
        GameObject go = Build.Obj(name, parent, position);
        go.layer = Prefabs.LedgeLayer;
        go.transform.localEulerAngles = new Vector3(0, yaw, 0);
        go.transform.localScale = new Vector3(length, 1, 1);
        Build.Add<BoxCollider>(go, c => { c.size = new Vector3(1, 0.2f, 0.3f); c.material = new PhysicMaterial("Concrete"); });
        return Build.Add<LedgeObject>(go, set);
    }
}
