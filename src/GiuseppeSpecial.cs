/*
 * The special spawns the GangsterCar prefab from Resources at an offset from
 * RightCharacterSpawnPoint, by default 20 units right and 0.5 up.
 */
using UnityEngine;

public class GiuseppeSpecial : CharacterSpecial
{
    [SerializeField]
    private Vector3 offset = new Vector3(20, 0.5f, 0);

    public override void startSpecial()
    {
        Object.Instantiate(Resources.Load("GangsterCar"), GameObject.Find("RightCharacterSpawnPoint").transform.position + offset, new Quaternion());
    }
}
