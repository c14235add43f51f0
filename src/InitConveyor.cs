/*
 * Builds the conveyor at load by cloning G_ConveyorPrefabs count times under this object, 3.5
 * units apart starting at F_OriginPosX, at y -4.81 and z 1.5.
 */
using UnityEngine;

public class InitConveyor : MonoBehaviour
{
    public float F_OriginPosX;//原始X点 传送带最左边的X坐标
    public GameObject G_ConveyorPrefabs;
    public int count = 12;//初始化生成传送带个数
    void Awake()
    {
        for (int i = 0; i < count; i++)
        {
            GameObject tempObject=GameObject.Instantiate(G_ConveyorPrefabs, new Vector3(F_OriginPosX + i * 3.5f, -4.81f, 1.5f),Quaternion.identity);
            tempObject.transform.parent = transform;
        }
    }
}
