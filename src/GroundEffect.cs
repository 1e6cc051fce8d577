using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The level's 10 x 10 grid of ground cells. Cell i lies at column i % 10 and row i / 10, centred on
/// x = column * 3.2 - 14.4 and z = row * 3.2 - 14.4, so the grid spans -16 to 16 on x and z.
/// Heights are whole half units: a cell of height h has its top at y = 0.5 + 0.5 * h, and a role
/// standing on it sits at y = 1 + 0.5 * h with Role.Height = h.
/// </summary>
public class GroundEffect : MonoBehaviour {

    /// <summary>
    /// What lies on a cell. NORMAL and LANDMINE ground can take flame and ice zones
    /// (BulletFlame, BulletIce); the others cannot.
    /// </summary>
    public enum EFFECT
    {
        NORMAL,
        LANDMINE,
        JUMP,
        DOOR,
        BUILDING
    }

    public class Info
    {
        public EFFECT Effect;
        public int Height;
        public GameObject Cube;
    }

    const int CellCount = 100;
    const float CellSize = 3.2f;
    const float CellStart = -14.4f;
    const float Border = 16f;
    // Half the width of a role: it stops this far from the grid's border and from higher cells.
    const float Edge = 0.5f;

    public GameObject GroundAll;
    public List<int> ListAbleToUse = new List<int>();
    public List<SpaceDoor> ListOfDoors = new List<SpaceDoor>();
    public MeshRenderer Water;

    // Made at once, not in Init: roles ask for heights every physics step, also before the first level.
    Info[] Infos = NewInfos();

    static Info[] NewInfos()
    {
        Info[] infos = new Info[CellCount];
        for (int i = 0; i < CellCount; i++)
        {
            infos[i] = new Info();
        }
        return infos;
    }

    /// <summary>
    /// Starts an empty grid: every cell NORMAL at height 0. In the game the chapter (bigLevel)
    /// picks the cubes' art; here the cubes have none, so it is not used.
    /// </summary>
    public void Init(int bigLevel)
    {
        if (GroundAll == null)
        {
            GroundAll = new GameObject("GroundAll");
        }
        Infos = NewInfos();
        ListAbleToUse.Clear();
        ListOfDoors.Clear();
    }

    /// <summary>
    /// Makes the 100 cell cubes, and takes the level's "bricks": a list of cell indices, e.g.
    /// [11, 12, 38], where the monsters' bricks may appear (ListAbleToUse).
    /// </summary>
    public void InitCubes(JsonData jd)
    {
        for (int i = 0; i < CellCount; i++)
        {
            GameObject cube = new GameObject("Cube" + i);
            cube.transform.SetParent(GroundAll.transform);
            // Bullets that hit the ground burst on it (GroundCollider).
            cube.AddComponent<BoxCollider>().isTrigger = true;
            cube.AddComponent<GroundCollider>();
            Infos[i].Cube = cube;
        }
        for (int i = 0; i < jd.Count; i++)
        {
            ListAbleToUse.Add(int.Parse(jd[i].ToString()));
        }
    }

    /// <summary>
    /// The level's "grounds": a list of strings "index_height_effect", one for each cell that is not
    /// plain, e.g. "45_2_0" raises cell 45 by 2 half units; effect 0 NORMAL, 1 LANDMINE, 2 JUMP.
    /// Cells not listed stay NORMAL at height 0.
    /// </summary>
    public void SetCroundInfo(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            string[] strs = jd[i].ToString().Split('_');
            Info info = Infos[int.Parse(strs[0])];
            info.Height = int.Parse(strs[1]);
            info.Effect = (EFFECT)int.Parse(strs[2]);
        }
    }

    /// <summary>
    /// The level's "buildings": a list of strings "index_height", e.g. "66_20": a block of that
    /// many half units on top of the cell's ground. The cell's cube rises with it.
    /// </summary>
    public void CreateBuilding(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            string[] strs = jd[i].ToString().Split('_');
            Info info = Infos[int.Parse(strs[0])];
            info.Height += int.Parse(strs[1]);
            info.Effect = EFFECT.BUILDING;
        }
    }

    /// <summary>
    /// Places each cube from y = -0.5 up to its top at 0.5 + 0.5 * height, and puts a jump pad on
    /// each JUMP cell.
    /// </summary>
    public void CreateGround()
    {
        for (int i = 0; i < CellCount; i++)
        {
            Info info = Infos[i];
            info.Cube.transform.position = new Vector3(GetCellX(i), info.Height * 0.25f, GetCellZ(i));
            info.Cube.transform.localScale = new Vector3(CellSize, 1 + info.Height * 0.5f, CellSize);
            if (info.Effect == EFFECT.JUMP)
            {
                GameObject pad = new GameObject("JumpBrick" + i);
                pad.transform.SetParent(GroundAll.transform);
                pad.transform.position = new Vector3(GetCellX(i), GetTop(i), GetCellZ(i));
                pad.transform.localScale = new Vector3(3f, 0.2f, 3f);
                pad.AddComponent<BoxCollider>().isTrigger = true;
                pad.AddComponent<GroundJumpBrick>();
            }
        }
    }

    /// <summary>
    /// The level's "door": a list of cell indices, e.g. [20, 79], each holding a space door that
    /// leads to one of the others; none, or at least two.
    /// </summary>
    public void SetSpaceDoor(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            int index = int.Parse(jd[i].ToString());
            GameObject door = new GameObject("SpaceDoor" + index);
            door.transform.SetParent(GroundAll.transform);
            door.transform.position = new Vector3(GetCellX(index), GetTop(index), GetCellZ(index));
            ListOfDoors.Add(door.AddComponent<SpaceDoor>());
            Infos[index].Effect = EFFECT.DOOR;
        }
        for (int i = 0; i < ListOfDoors.Count; i++)
        {
            ListOfDoors[i].SetNextDoors(i, ListOfDoors);
        }
    }

    public void SetWaterColor(Color color)
    {
        Water.material.color = color;
    }

    /// <summary>
    /// Removes every cube, pad and door and leaves an empty grid until the next Init.
    /// </summary>
    public void Clear()
    {
        Destroy(GroundAll);
        GroundAll = null;
        Infos = NewInfos();
        ListAbleToUse.Clear();
        ListOfDoors.Clear();
    }

    /// <summary>
    /// The four values are the column and row of one corner cell and of the opposite corner;
    /// gives every cell of that rectangle, e.g. {1, 1, 3, 2} gives 11, 12, 13, 21, 22, 23.
    /// </summary>
    public static List<int> GetAreaNums(int[] area)
    {
        List<int> nums = new List<int>();
        int minX = System.Math.Min(area[0], area[2]);
        int maxX = System.Math.Max(area[0], area[2]);
        int minZ = System.Math.Min(area[1], area[3]);
        int maxZ = System.Math.Max(area[1], area[3]);
        for (int z = minZ; z <= maxZ; z++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                nums.Add(z * 10 + x);
            }
        }
        return nums;
    }

    /// <summary>
    /// The column of x, from 0 to 9; points off the grid give the nearest column.
    /// </summary>
    public int GetBrickAreaX(float x)
    {
        return System.Math.Clamp((int)System.Math.Floor((x + Border) / CellSize), 0, 9);
    }

    /// <summary>
    /// The cell under (x, z); points off the grid give the nearest cell.
    /// </summary>
    public int GetGroundIndex(float x, float z)
    {
        return GetBrickAreaX(z) * 10 + GetBrickAreaX(x);
    }

    public Info GetInfo(Vector3 position)
    {
        return Infos[GetGroundIndex(position.x, position.z)];
    }

    public int GetPositionHeight(Vector3 position)
    {
        return GetInfo(position).Height;
    }

    /// <summary>
    /// How far the cell's top is raised above a cell of height 0.
    /// </summary>
    public float GetHeight(int index)
    {
        return Infos[index].Height * 0.5f;
    }

    /// <summary>
    /// The y at which a role stands on the cell.
    /// </summary>
    public float GetNowBrickHeight(int index)
    {
        return 1f + GetHeight(index);
    }

    /// <summary>
    /// Where a monster's brick appears on the cell: its centre, at a role's height.
    /// </summary>
    public Vector3 GetBrickPosition(int index)
    {
        return new Vector3(GetCellX(index), GetNowBrickHeight(index), GetCellZ(index));
    }

    /// <summary>
    /// The part of the role's step that the ground allows (see CheckAllowAreaToMove), and the cell
    /// the role then stands on, kept in role.OnBrickIndexNow.
    /// </summary>
    public Vector3 CheckRoleAreaToMove(Role role, Vector3 dir)
    {
        Vector3 position = role.transform.position;
        Vector3 move = CheckAllowAreaToMove(position, dir, role.Height);
        role.OnBrickIndexNow = GetGroundIndex(position.x + move.x, position.z + move.z);
        return move;
    }

    /// <summary>
    /// The part of the step dir from position that the ground allows to something at the given
    /// height: it is kept Edge inside the grid's border, and each of x and z is dropped when it
    /// would bring the front edge into another cell higher than height (a wall: it must jump up).
    /// Moving down onto lower cells is always allowed; the mover then falls.
    /// </summary>
    public Vector3 CheckAllowAreaToMove(Vector3 position, Vector3 dir, int height)
    {
        int now = GetGroundIndex(position.x, position.z);
        float x = System.Math.Clamp(position.x + dir.x, Edge - Border, Border - Edge) - position.x;
        if (x != 0 && IsHigher(GetGroundIndex(position.x + x + System.Math.Sign(x) * Edge, position.z), now, height))
        {
            x = 0;
        }
        float z = System.Math.Clamp(position.z + dir.z, Edge - Border, Border - Edge) - position.z;
        if (z != 0 && IsHigher(GetGroundIndex(position.x + x, position.z + z + System.Math.Sign(z) * Edge), now, height))
        {
            z = 0;
        }
        return new Vector3(x, dir.y, z);
    }

    bool IsHigher(int index, int now, int height)
    {
        return index != now && Infos[index].Height > height;
    }

    float GetCellX(int index)
    {
        return index % 10 * CellSize + CellStart;
    }

    float GetCellZ(int index)
    {
        return index / 10 * CellSize + CellStart;
    }

    float GetTop(int index)
    {
        return 0.5f + GetHeight(index);
    }
}
